/*
 * Base popup that keeps a visible flag and sends the Escape key to OnBackPressed while IsActived.
 * IsActived is set true in Awake, and the subclass decides what the back press does.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.UI
{
    public class Popup : SceneObject, IPopup
    {
        public bool IsActived { set; get; }
        public bool IsVisible { private set; get; }

        public override void Awake()
        {
            base.Awake();
            IsActived = true;
        }

        public virtual void Show()
        {
            IsVisible = true;
        }

        public virtual void Hide()
        {
            IsVisible = false;
        }

        public virtual void StartAnimation()
        {

        }

        public virtual void FinishAnimation()
        {

        }

        public void Update()
        {
            if (IsActived && Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackPressed();
            }
        }

        /// <summary>
        /// Android's back button event
        /// </summary>
        public virtual void OnBackPressed()
        {

        }
    }
}
