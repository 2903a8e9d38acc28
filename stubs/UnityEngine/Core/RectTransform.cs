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

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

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

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(_anchoredPosition.x, _anchoredPosition.y, _localZ); }
            set
            {
                _anchoredPosition = new Vector2(value.x, value.y);
                _localZ = value.z;
            }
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

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect parentRect = ParentRect();
            if (axis == Axis.Horizontal)
            {
                _sizeDelta.x = size - parentRect.width * (_anchorMax.x - _anchorMin.x);
            }
            else
            {
                _sizeDelta.y = size - parentRect.height * (_anchorMax.y - _anchorMin.y);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool horizontal = edge == Edge.Left || edge == Edge.Right;
            bool fromMax = edge == Edge.Right || edge == Edge.Top;
            float anchor = fromMax ? 1f : 0f;
            if (horizontal)
            {
                _anchorMin.x = anchor;
                _anchorMax.x = anchor;
                _sizeDelta.x = size;
                _anchoredPosition.x = fromMax ? -inset - size * (1f - _pivot.x) : inset + size * _pivot.x;
            }
            else
            {
                _anchorMin.y = anchor;
                _anchorMax.y = anchor;
                _sizeDelta.y = size;
                _anchoredPosition.y = fromMax ? -inset - size * (1f - _pivot.y) : inset + size * _pivot.y;
            }
        }

        public void ForceUpdateRectTransforms()
        {
        }
    }
}
