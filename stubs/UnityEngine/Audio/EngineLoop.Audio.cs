// Stand-in for the Unity engine: the frame's audio step.
namespace UnityEngine
{
    internal static partial class EngineLoop
    {
        /// <summary>Playing audio sources advance by the frame's real time and stop at their clip's end.</summary>
        static partial void AudioStep()
        {
            AudioSource.StepAll(Time.unscaledDeltaTime);
        }

        static partial void AudioReset()
        {
            AudioSource.ResetAll();
        }
    }
}
