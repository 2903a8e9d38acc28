// Stand-in for the Unity engine: Screen.
namespace UnityEngine
{
    /// <summary>The device screen as the host set it.</summary>
    public static class Screen
    {
        internal static int Width = 1280;
        internal static int Height = 720;
        internal static float Dpi = 96f;
        internal static Rect? SafeArea;

        public static int width
        {
            get { return Width; }
        }

        public static int height
        {
            get { return Height; }
        }

        /// <summary>The safe area the host set, or the whole screen.</summary>
        public static Rect safeArea
        {
            get { return SafeArea ?? new Rect(0f, 0f, Width, Height); }
        }

        internal static void Reset()
        {
            Width = 1280;
            Height = 720;
            Dpi = 96f;
            SafeArea = null;
        }
    }
}
