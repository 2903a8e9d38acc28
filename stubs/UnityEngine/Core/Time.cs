// Stand-in for the Unity engine: Time.
namespace UnityEngine
{
    /// <summary>Frame time, advanced by the host's frame steps.</summary>
    public static class Time
    {
        private static float _timeScale = 1f;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }

        /// <summary>Scaled seconds of this frame (FixedUpdate runs once a frame with the same step).</summary>
        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * _timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            _timeScale = 1f;
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
