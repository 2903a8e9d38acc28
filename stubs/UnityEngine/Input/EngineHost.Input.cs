// Stand-in for the Unity engine: the host's input feed (touches, keys, acceleration) and the input
// and UI steps of the frame.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Puts a finger down at a screen position (pixels, origin bottom left). Input reports it
        /// from the next frame on, with phase Began.
        /// </summary>
        public static void TouchDown(int fingerId, Vector2 position)
        {
            Input.FeedTouchDown(fingerId, position);
        }

        /// <summary>
        /// Moves a finger that is down; the next frame reports it Moved, with the distance since
        /// the last frame.
        /// </summary>
        public static void TouchMove(int fingerId, Vector2 position)
        {
            Input.FeedTouchMove(fingerId, position);
        }

        /// <summary>
        /// Lifts a finger where it last was; the next frame reports it Ended.
        /// </summary>
        public static void TouchUp(int fingerId)
        {
            Input.FeedTouchUp(fingerId);
        }

        /// <summary>
        /// Presses a key (KeyCode.Escape is also the Android back key).
        /// </summary>
        public static void KeyDown(KeyCode key)
        {
            Input.FeedKey(key, true);
        }

        public static void KeyUp(KeyCode key)
        {
            Input.FeedKey(key, false);
        }

        /// <summary>
        /// Sets the device's acceleration in g (lying flat, face up: 0, 0, -1).
        /// </summary>
        public static void SetAcceleration(Vector3 acceleration)
        {
            Input.FeedAcceleration(acceleration);
        }
    }

    internal static partial class EngineLoop
    {
        static partial void InputStep()
        {
            Input.Advance();
            Canvas.UpdateRootCanvases();
        }

        static partial void InputReset()
        {
            Input.Clear();
        }

        static partial void UiReset()
        {
            EventSystem.ClearAll();
        }
    }
}
