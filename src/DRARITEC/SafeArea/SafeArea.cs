/*
 * Keeps an assigned RectTransform's anchors matched to the device safe area: Awake and each Update
 * read Screen.safeArea and, only when it differs from the last applied rect, convert it from
 * pixels into 0–1 anchors.
 */
using UnityEngine;

namespace DRARITEC.SafeArea
{
    public class SafeArea : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _uiRoot;

        private Rect _lastSafeArea = new Rect(0f, 0f, 0f, 0f);

        public RectTransform UiRoot
        {
            get { return _uiRoot; }
        }

        public Rect GetSafeArea()
        {
            return _lastSafeArea;
        }

        public void Awake()
        {
            Update();
        }

        public void Update()
        {
            Rect safeArea = Screen.safeArea;

            if (safeArea != _lastSafeArea)
            {
                ApplySafeArea(safeArea);
            }
        }

        private Rect RequestSafeArea()
        {
            return new Rect(0, 0, Screen.width, Screen.height);
        }

        /// <summary>
        /// The pixel rect is divided by the screen size: on a 1125×2436 screen, a safe area at y
        /// 102 with height 2202 gives anchorMin.y 102/2436 ≈ 0.042 and anchorMax.y 2304/2436 ≈
        /// 0.946.
        /// </summary>
        private void ApplySafeArea(Rect area)
        {
            Vector2 anchorMin = area.position;
            Vector2 anchorMax = area.position + area.size;

            anchorMin.x /= Screen.width;
            anchorMin.y /= Screen.height;
            anchorMax.x /= Screen.width;
            anchorMax.y /= Screen.height;
            _uiRoot.anchorMin = anchorMin;
            _uiRoot.anchorMax = anchorMax;

            _lastSafeArea = area;
        }
    }
}
