// Stand-in for the Unity engine: Touch.
namespace UnityEngine
{
    /// <summary>
    /// One finger on the screen in the current frame (positions in pixels, origin bottom left).
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        /// <summary>
        /// How far the finger moved since the last frame.
        /// </summary>
        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }
}
