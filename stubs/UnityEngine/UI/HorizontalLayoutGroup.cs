// Stand-in for the Unity engine: HorizontalLayoutGroup.
namespace UnityEngine.UI
{
    /// <summary>
    /// Lines its active children up from its top left corner, left to right, spacing apart.
    /// </summary>
    public class HorizontalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        private float _spacing;

        internal override float GetPreferredSize(int axis)
        {
            var children = GetLayoutChildren();
            var size = 0f;
            foreach (var child in children)
            {
                var childSize = axis == 0 ? child.rect.width : child.rect.height;
                size = axis == 0 ? size + childSize : Mathf.Max(size, childSize);
            }

            if (axis == 0 && children.Count > 1)
            {
                size += _spacing * (children.Count - 1);
            }

            return size;
        }

        /// <summary>
        /// Unlike Unity's group, this ignores padding, child alignment and force-expand: each child
        /// keeps its own size, placed from the top left.
        /// </summary>
        protected override void SetChildren()
        {
            var x = 0f;
            foreach (var child in GetLayoutChildren())
            {
                var size = child.rect.size;
                child.anchorMin = new Vector2(0f, 1f);
                child.anchorMax = new Vector2(0f, 1f);
                child.sizeDelta = size;
                child.anchoredPosition = new Vector2(x + size.x * child.pivot.x, -size.y * (1f - child.pivot.y));
                x += size.x + _spacing;
            }
        }
    }
}
