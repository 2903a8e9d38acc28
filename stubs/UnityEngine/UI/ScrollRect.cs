// Stand-in for the Unity engine: ScrollRect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scrolls its content by dragging: the content follows the pointer, horizontally and/or
    /// vertically, kept within the viewport unless the movement is unrestricted (an elastic
    /// scroll is kept within at once, without the spring). No inertia.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Unity's MovementType also has Clamped. This stub offers only Unrestricted and Elastic.
        /// </summary>
        public enum MovementType
        {
            Unrestricted,
            Elastic
        }

        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private RectTransform _viewport;

        [SerializeField]
        private bool _horizontal = true;

        [SerializeField]
        private bool _vertical = true;

        [SerializeField]
        private MovementType _movementType = MovementType.Elastic;

        private Vector2 _pointerStartLocalCursor;
        private Vector2 _contentStartPosition;
        private bool _dragging;

        private RectTransform ViewRect
        {
            get { return _viewport != null ? _viewport : transform as RectTransform; }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Unlike Unity's ScrollRect, which ignores every button but the left one, this starts
            // a drag for any button.
            if (!IsActive() || _content == null)
            {
                return;
            }

            _pointerStartLocalCursor = Vector2.zero;
            // The camera is always null here, so points map as on an overlay canvas. Unity passes
            // the event's pressEventCamera, and so does its OnDrag.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, null, out _pointerStartLocalCursor);
            _contentStartPosition = _content.anchoredPosition;
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive() || _content == null)
            {
                return;
            }

            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, null, out localCursor))
            {
                return;
            }

            var position = _contentStartPosition + (localCursor - _pointerStartLocalCursor);
            if (!_horizontal)
            {
                position.x = _content.anchoredPosition.x;
            }

            if (!_vertical)
            {
                position.y = _content.anchoredPosition.y;
            }

            if (_movementType != MovementType.Unrestricted)
            {
                // Elastic content is pushed back in full at once. Unity lets it overshoot and
                // springs it back over time.
                position += Offset(position - _content.anchoredPosition);
            }

            _content.anchoredPosition = position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }

        /// <summary>
        /// How far the content, moved by delta, must shift back to stay within the viewport: an edge
        /// may not come inside the viewport; content smaller than the viewport stays at its pivot's
        /// side.
        /// </summary>
        private Vector2 Offset(Vector2 delta)
        {
            var view = ViewRect.rect;
            var corners = new Vector3[4];
            _content.GetWorldCorners(corners);
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            foreach (var corner in corners)
            {
                var local = ViewRect.InverseTransformPoint(corner);
                min = Vector2.Min(min, local);
                max = Vector2.Max(max, local);
            }

            var offset = Vector2.zero;
            for (var axis = 0; axis < 2; axis++)
            {
                var viewMin = axis == 0 ? view.xMin : view.yMin;
                var viewMax = axis == 0 ? view.xMax : view.yMax;
                var contentMin = min[axis];
                var contentMax = max[axis];
                var excess = (viewMax - viewMin) - (contentMax - contentMin);
                if (excess > 0f)
                {
                    var pivot = _content.pivot[axis];
                    contentMin -= excess * pivot;
                    contentMax += excess * (1f - pivot);
                }

                contentMin += delta[axis];
                contentMax += delta[axis];
                if (contentMin > viewMin)
                {
                    offset[axis] = viewMin - contentMin;
                }
                else if (contentMax < viewMax)
                {
                    offset[axis] = viewMax - contentMax;
                }
            }

            return offset;
        }
    }
}
