// Stand-in for the Unity engine: ContentSizeFitter.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Sizes its RectTransform to what the layout group beside it needs (PreferredSize), every
    /// frame after the updates.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            PreferredSize
        }

        [SerializeField]
        private FitMode _horizontalFit = FitMode.Unconstrained;

        [SerializeField]
        private FitMode _verticalFit = FitMode.Unconstrained;

        protected virtual void LateUpdate()
        {
            var rectTransform = transform as RectTransform;
            // Only a LayoutGroup on the same object gives the size here; Unity's fitter also sizes
            // to other layout elements, such as text.
            var group = GetComponent<LayoutGroup>();
            if (rectTransform == null || group == null)
            {
                return;
            }

            var parent = rectTransform.parent as RectTransform;
            var parentSize = parent != null ? parent.rect.size : Vector2.zero;
            var sizeDelta = rectTransform.sizeDelta;
            if (_horizontalFit != FitMode.Unconstrained)
            {
                sizeDelta.x = group.GetPreferredSize(0) - parentSize.x * (rectTransform.anchorMax.x - rectTransform.anchorMin.x);
            }

            if (_verticalFit != FitMode.Unconstrained)
            {
                sizeDelta.y = group.GetPreferredSize(1) - parentSize.y * (rectTransform.anchorMax.y - rectTransform.anchorMin.y);
            }

            rectTransform.sizeDelta = sizeDelta;
        }
    }
}
