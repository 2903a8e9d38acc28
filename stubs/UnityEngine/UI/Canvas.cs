// Stand-in for the Unity engine: Canvas.
namespace UnityEngine
{
    /// <summary>
    /// The root of a UI tree. Every canvas is laid out as a screen-space overlay: a root canvas
    /// keeps its RectTransform on the whole screen (size Screen.width x Screen.height, centred,
    /// scale 1), so a UI object's world position is its screen position in pixels. Nothing is drawn.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private int _sortingOrder;

        [SerializeField]
        private Camera _worldCamera;

        /// <summary>
        /// Canvases with a higher order lie on top (for raycasts).
        /// </summary>
        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        /// <summary>
        /// Kept as data; the canvas is laid out as an overlay whatever camera it names.
        /// </summary>
        public Camera worldCamera
        {
            get { return _worldCamera; }
            set { _worldCamera = value; }
        }

        /// <summary>
        /// True when no parent carries a Canvas.
        /// </summary>
        internal bool IsRoot
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
        }

        private void OnEnable()
        {
            UpdateRootRect();
        }

        /// <summary>
        /// Puts a root canvas's RectTransform on the screen.
        /// </summary>
        internal void UpdateRootRect()
        {
            var rectTransform = transform as RectTransform;
            if (rectTransform == null || !IsRoot)
            {
                return;
            }

            float width = Screen.width;
            float height = Screen.height;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.zero;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = new Vector2(width, height);
            rectTransform.rotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
            rectTransform.position = new Vector3(width / 2f, height / 2f, 0f);
        }

        /// <summary>
        /// Called every frame before the updates, so a change of screen size reaches the UI.
        /// </summary>
        internal static void UpdateRootCanvases()
        {
            foreach (var canvas in FindObjectsOfType<Canvas>())
            {
                canvas.UpdateRootRect();
            }
        }
    }
}
