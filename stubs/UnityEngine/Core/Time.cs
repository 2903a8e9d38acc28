// Stand-in for the Unity engine: Time.
namespace UnityEngine
{
    /// <summary>Frame time, advanced by the host's frame steps.</summary>
    public static class Time
    {
        private static float _timeScale = 1f;
        private static float _fixedDeltaTime = 0.02f;
        private static bool _inFixedStep;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }

        /// <summary>Scaled seconds of this frame (of the fixed step inside FixedUpdate).</summary>
        public static float deltaTime
        {
            get { return _inFixedStep ? _fixedDeltaTime : FrameDelta; }
        }

        internal static float FrameDelta { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - LevelLoadTime; }
        }

        internal static float LevelLoadTime { get; set; }

        public static float fixedTime { get; private set; }

        /// <summary>The fixed step; the stand-in runs one fixed step per frame of the frame's scaled length.</summary>
        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }

        public static float smoothDeltaTime
        {
            get { return FrameDelta; }
        }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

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
            unscaledTime += dt;
            FrameDelta = dt * _timeScale;
            time += FrameDelta;
        }

        internal static void BeginFixedStep()
        {
            _fixedDeltaTime = FrameDelta;
            fixedTime = time;
            _inFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            _inFixedStep = false;
        }

        internal static void Reset()
        {
            _timeScale = 1f;
            _fixedDeltaTime = 0.02f;
            _inFixedStep = false;
            time = 0f;
            FrameDelta = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            LevelLoadTime = 0f;
            fixedTime = 0f;
            maximumDeltaTime = 0.3333333f;
            frameCount = 0;
        }
    }
}
