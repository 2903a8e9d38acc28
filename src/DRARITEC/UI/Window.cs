/*
 * Base window that slides an optional appearing part in on Open and back on Close, raising
 * Opening, Closing and Closed. Close runs the inspector closing action, starts the slide back,
 * plays the close sound and raises Closing right away. Only when the slide finishes does
 * ActualClose ask UIController to remove the window and raise Closed, so Closed fires after
 * Closing.
 */
using System;
using DG.Tweening;
using DRARITEC.Audio;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Events;

namespace DRARITEC.UI
{
    public class Window : SceneObject
    {
        private const float ShowHideDuration = 0.5f;

        [SerializeField]
        private GameObject _appearingPart;

        [SerializeField]
        private bool _overrideAppearingPosition;
        [SerializeField]
        private Vector2 _anchorPosition;


        [SerializeField]
        private UnityEvent _onClosingAction;

        public event Action Opening;
        public event Action Closing;
        public event Action<Window> Closed;

        private CanvasGroup _childFader;

        private Vector2 _initialAppearingPartPosition;

        [Dependency]
        public SceneController SceneController
        {
            get;
            set;
        }

        [Dependency]
        public UIController UIController { get; set; }

        public override void Awake()
        {
            base.Awake();
            _childFader = GetComponentInChildren<CanvasGroup>();
        }

        public virtual void Start()
        {
            // Start runs after UIController has called Open on the new instance, so the window is
            // re-centred on its parent after being placed.
            transform.localPosition = Vector3.zero;
        }

        public virtual void Open()
        {
            if (_appearingPart != null)
            {
                // The starting position is saved for Close. If Close runs without a prior Open,
                // the return target stays zero.
                _initialAppearingPartPosition = _appearingPart.transform.localPosition;
                if (_overrideAppearingPosition)
                {
                    // Slides either to the inspector anchor position or to local Y 0.
                    _appearingPart.GetComponent<RectTransform>().DOAnchorPos(_anchorPosition, ShowHideDuration);
                }
                else
                {
                    _appearingPart.transform.DOLocalMoveY(0, ShowHideDuration);
                }
            }
            if (Opening != null)
            {
                Opening();
            }
        }

        public void SetAppearingPartPosition(Vector3 position)
        {
            _appearingPart.transform.localPosition = position;
        }

        public virtual void Close()
        {
            _onClosingAction.Invoke();

            if (_appearingPart != null)
            {
                // Only the Y coordinate is restored, even when Open moved the part by anchor
                // position.
                _appearingPart.transform.DOLocalMoveY(_initialAppearingPartPosition.y, ShowHideDuration).OnComplete(() => ActualClose());
            }
            else
            {
                ActualClose();
            }

            Sound.Close.Play();

            if (Closing != null)
            {
                Closing();
            }
        }

        private void ActualClose()
        {
            UIController.CloseWindow(this);
            if (Closed != null)
            {
                Closed(this);
            }
        }
    }
}
