// Stand-in for the Unity engine: Button.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Raises onClick when clicked (pointer down and up on it) while active and interactable.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        /// <summary>
        /// The click event; a view sets its persistent calls in "_onClick".
        /// </summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }

            _onClick.Invoke();
        }
    }
}
