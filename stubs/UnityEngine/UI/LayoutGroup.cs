// Stand-in for the Unity engine: LayoutGroup.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Places its active children (each at its own size). The layout is done every frame after the
    /// updates (in LateUpdate), before the end of the frame, as the engine lays out canvases before
    /// drawing.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        /// <summary>
        /// Width (axis 0) or height (axis 1) the children need.
        /// </summary>
        internal abstract float GetPreferredSize(int axis);

        protected abstract void SetChildren();

        protected virtual void LateUpdate()
        {
            SetChildren();
        }

        protected List<RectTransform> GetLayoutChildren()
        {
            var children = new List<RectTransform>();
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeSelf)
                {
                    children.Add(child);
                }
            }

            return children;
        }
    }
}
