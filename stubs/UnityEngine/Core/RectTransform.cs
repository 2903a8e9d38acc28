// Stand-in for the Unity engine: RectTransform.
namespace UnityEngine
{
    /// <summary>A transform for UI: a rectangle placed by anchors in its parent's rectangle.</summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _anchoredPosition = Vector2.zero;
        private float _localZ;

        internal RectTransform()
        {
        }

        internal override void CopyLocalFrom(Transform source)
        {
            base.CopyLocalFrom(source);
            RectTransform rect = source as RectTransform;
            if (rect != null)
            {
                _anchorMin = rect._anchorMin;
                _anchorMax = rect._anchorMax;
                _pivot = rect._pivot;
                _sizeDelta = rect._sizeDelta;
                _anchoredPosition = rect._anchoredPosition;
                _localZ = rect._localZ;
            }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return _anchoredPosition; }
            set { _anchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                _sizeDelta -= offset;
                _anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                _sizeDelta += offset;
                _anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        /// <summary>The rectangle in local space: the parent's rect between the anchors, grown by sizeDelta, placed by the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        private Rect ParentRect()
        {
            RectTransform parentRect = ParentTransform as RectTransform;
            return parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
        }

        private Vector2 Size()
        {
            Rect parentRect = ParentRect();
            return new Vector2(parentRect.width * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x,
                parentRect.height * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
        }

        /// <summary>Sets sizeDelta so that the rect has the given size in the parent's rect.</summary>
        internal void SetSize(Vector2 size)
        {
            _sizeDelta += size - Size();
        }

        /// <summary>The point in the parent's space from which anchoredPosition is measured.</summary>
        private Vector2 AnchorReference()
        {
            Rect parentRect = ParentRect();
            float ax = _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x;
            float ay = _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y;
            return new Vector2(parentRect.x + parentRect.width * ax, parentRect.y + parentRect.height * ay);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 reference = AnchorReference();
            return new Vector3(reference.x + _anchoredPosition.x, reference.y + _anchoredPosition.y, _localZ);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 reference = AnchorReference();
            _anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
            _localZ = value.z;
        }

        /// <summary>
        /// GetLocalCorners is private in this stub, while Unity's RectTransform exposes it as a
        /// public method.
        /// </summary>
        private void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        /// <summary>
        /// This stub doesn't check the array, so a null array or one with fewer than four elements
        /// throws here; Unity logs an error instead and returns without filling anything.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }
    }
}
