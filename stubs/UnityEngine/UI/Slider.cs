// Stand-in for the Unity engine: Slider.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A value between minValue and maxValue set by pressing or dragging along the slider, left to
    /// right across the parent rect of its handle (or of its fill when there is no handle); every
    /// change of value raises onValueChanged.
    /// </summary>
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        /// <summary>
        /// The change event; a view sets its persistent calls in "_onValueChanged".
        /// </summary>
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private RectTransform _fillRect;

        [SerializeField]
        private RectTransform _handleRect;

        [SerializeField]
        private float _minValue;

        [SerializeField]
        private float _maxValue = 1f;

        [SerializeField]
        private float _value;

        [SerializeField]
        private SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public virtual float value
        {
            get { return _value; }
            set
            {
                var clamped = Mathf.Clamp(value, _minValue, _maxValue);
                if (_value == clamped)
                {
                    return;
                }

                _value = clamped;
                _onValueChanged.Invoke(_value);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (MayDrag())
            {
                UpdateDrag(eventData);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (MayDrag())
            {
                UpdateDrag(eventData);
            }
        }

        /// <summary>
        /// A slider follows the pointer from the first pixel.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }

        private bool MayDrag()
        {
            return IsActive() && IsInteractable();
        }

        private void UpdateDrag(PointerEventData eventData)
        {
            var track = _handleRect != null ? _handleRect.parent as RectTransform
                : _fillRect != null ? _fillRect.parent as RectTransform : null;
            if (track == null)
            {
                return;
            }

            Vector2 localPoint;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(track, eventData.position, null, out localPoint))
            {
                return;
            }

            var width = track.rect.width;
            if (width <= 0f)
            {
                return;
            }

            var normalized = Mathf.Clamp01((localPoint.x - track.rect.xMin) / width);
            value = Mathf.Lerp(_minValue, _maxValue, normalized);
        }
    }
}
