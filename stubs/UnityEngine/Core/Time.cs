// Stand-in for the Unity engine: Time.
namespace UnityEngine
{
    /// <summary>Frame time, advanced by the host's frame steps.</summary>
    public static class Time
    {
        /// <summary>Seconds since the start.</summary>
        public static float time { get; private set; }

        /// <summary>Seconds of this frame (FixedUpdate runs once a frame with the same step).</summary>
        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
