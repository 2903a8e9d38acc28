/*
 * A screen-space hint marker that follows a character and hides when its data reports
 * satisfaction, its lifetime elapses or its owner is gone. Data must be assigned before Owner,
 * because the Owner setter routes through Data so data subclasses can hook into the character.
 * Show starts a timer based on Data.Lifetime. ShowStaticHint shows the marker without a timer and
 * keeps it up even without an owner.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DRARITEC.Animation;
using DRARITEC.Manipulation.Controllers;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Hint
{
    public class Hint : SceneObject
    {
        private HintData _data;
        private string _id;

        [SerializeField]
        private Image _icon;

        public GameObject SpriteHint;
        public GameObject ActionHint;

        [SerializeField]
        private CharacterMovableObject _owner;
        private HandLessCharAnimationController _animationController;
        
        private bool _isStaticHint;
        private IEnumerator _waitAndHideCoroutine;

        public Image Icon
        {
            get
            {
                return _icon;
            }
        }

        public HintData Data
        {
            get
            {
                return _data;
            }
            set
            {
                // Swapping data unsubscribes from the previous instance, so an old hint's
                // satisfaction cannot hide this marker. The new value must not be null.
                if (_data != null)
                {
                    _data.Satisfied -= DataOnSatisfied;
                }

                _data = value;
                _data.Satisfied += DataOnSatisfied;
            }
        }

        private void DataOnSatisfied()
        {
            Hide();
        }

        public event System.Action HideHint;

        public bool IsVisible
        {
            get; 
            private set;
        }

        public bool DontDestroy
        {
            get;
            set;
        }

        public string GetId()
        {
            return _id;
        }
        
        public void SetId(string id, Sprite icon)
        {
            _id = id;
            _icon.overrideSprite = icon;
        }
        
        public CharacterMovableObject Owner
        {
            get { return _owner; }
            set
            {
                Data.Owner = value;
                // Read back from Data, so the marker uses whatever owner the data accepted.
                _owner = Data.Owner;
                if (_owner != null)
                {
                    _animationController = _owner.GetComponent<HandLessCharAnimationController>();
                }
            }
        }

        public void Show()
        {
            if (IsVisible || !Data.CanBeShown)
            {
                return;
            }

            // With no owner the marker stays hidden and no timer starts.
            if (Owner == null)
            {
                Hide();
                return;
            }

            IsVisible = true;

            gameObject.SetActive(true);
            transform.DOScale(Vector3.one, 0.5f);

            // The enumerator is kept so OnDisable can stop this exact timer when the marker is
            // hidden or disabled early.
            _waitAndHideCoroutine = WaitAndHide();
            StartCoroutine(_waitAndHideCoroutine);
        }

        public void ShowStaticHint()
        {
            if (IsVisible)
            {
                return;
            }

            // This flag keeps Update from hiding the marker when it has no owner.
            _isStaticHint = true;
            
            IsVisible = true;

            gameObject.SetActive(true);
            transform.DOScale(Vector3.one, 0.5f);
        }

        public void Hide()
        {
            if (!IsVisible)
            {
                return;
            }
            
            HideHint?.Invoke();

            transform.DOScale(Vector3.zero, 0.5f);

            IsVisible = false;
            gameObject.SetActive(false);
        }

        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(Data.Lifetime);
            Hide();
        }

        public override void Awake()
        {
            base.Awake();
            // Markers start inactive and appear only through Show or ShowStaticHint.
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            if (_waitAndHideCoroutine != null)
            {
                StopCoroutine(_waitAndHideCoroutine);
            }
        }

        public void Update()
        {
            if (Owner != null)
            {
                // Without a HintTarget the anchor sits two units above the owner. For example, an
                // owner at (1, 0, 3) gives (1, 2, 3), which is then projected to screen pixels
                // with the main camera.
                Vector3 point = Owner.HintTarget == null
                    ? Owner.transform.position + Vector3.up * 2f
                    : Owner.HintTarget.GetPosition(_animationController);

                transform.position = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, point);
            }
            else if (!_isStaticHint)
            {
                Hide();
            }
        }
    }
}
