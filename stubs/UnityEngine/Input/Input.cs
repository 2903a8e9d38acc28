// Stand-in for the Unity engine: Input (touches, keys and acceleration fed by the host).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The touches, mouse, keys and acceleration as they stand in the current frame. The host feeds
    /// them through EngineHost; each frame's input step turns what was fed since the last frame into
    /// the frame's state. A finger changes phase (Began, Ended) at most once per frame, so a touch
    /// put down and lifted between two frames still shows Began in one frame and Ended in the next.
    /// As on a phone, the first touch also drives the mouse (position and button 0).
    /// </summary>
    public static class Input
    {
        private enum FeedKind
        {
            Down,
            Move,
            Up
        }

        private struct TouchFeed
        {
            public FeedKind Kind;
            public Vector2 Position;
        }

        /// <summary>
        /// A button or key: what the host fed since the last frame (true = down) and its state now.
        /// </summary>
        private class ButtonState
        {
            public readonly Queue<bool> Fed = new Queue<bool>();
            public bool Held;
            public bool Down;
            public bool Up;
        }

        private static readonly List<Touch> _touches = new List<Touch>();
        private static readonly Dictionary<int, Queue<TouchFeed>> _touchFeeds = new Dictionary<int, Queue<TouchFeed>>();
        private static readonly List<int> _fedFingers = new List<int>();
        private static readonly Dictionary<int, Vector2> _lastFedPositions = new Dictionary<int, Vector2>();
        private static readonly Dictionary<KeyCode, ButtonState> _keys = new Dictionary<KeyCode, ButtonState>();
        private static Vector3 _mousePosition;
        private static bool _touchMouseDown;
        private static bool _touchMouseUp;
        private static Vector3 _acceleration;

        public static Touch[] touches
        {
            get { return _touches.ToArray(); }
        }

        public static int touchCount
        {
            get { return _touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static Vector3 mousePosition
        {
            get { return _mousePosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _touchMouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _touchMouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetButton(_keys, key).Down;
        }

        /// <summary>
        /// The device's acceleration in g, as the host last set it.
        /// </summary>
        public static Vector3 acceleration
        {
            get { return _acceleration; }
        }

        internal static void FeedTouchDown(int fingerId, Vector2 position)
        {
            FeedTouch(fingerId, FeedKind.Down, position);
        }

        internal static void FeedTouchMove(int fingerId, Vector2 position)
        {
            FeedTouch(fingerId, FeedKind.Move, position);
        }

        internal static void FeedTouchUp(int fingerId)
        {
            Vector2 position;
            _lastFedPositions.TryGetValue(fingerId, out position);
            FeedTouch(fingerId, FeedKind.Up, position);
        }

        internal static void FeedKey(KeyCode key, bool down)
        {
            GetButton(_keys, key).Fed.Enqueue(down);
        }

        internal static void FeedAcceleration(Vector3 acceleration)
        {
            _acceleration = acceleration;
        }

        /// <summary>
        /// Turns what was fed since the last frame into this frame's touches, buttons and keys.
        /// </summary>
        internal static void Advance()
        {
            AdvanceTouches();

            _touchMouseDown = false;
            _touchMouseUp = false;
            if (_touches.Count > 0)
            {
                var first = _touches[0];
                _mousePosition = new Vector3(first.position.x, first.position.y, 0f);
                _touchMouseDown = first.phase == TouchPhase.Began;
                _touchMouseUp = first.phase == TouchPhase.Ended;
            }

            foreach (var state in _keys.Values)
            {
                AdvanceButton(state);
            }
        }

        internal static void Clear()
        {
            _touches.Clear();
            _touchFeeds.Clear();
            _fedFingers.Clear();
            _lastFedPositions.Clear();
            _keys.Clear();
            _mousePosition = Vector3.zero;
            _touchMouseDown = false;
            _touchMouseUp = false;
            _acceleration = Vector3.zero;
        }

        private static void FeedTouch(int fingerId, FeedKind kind, Vector2 position)
        {
            Queue<TouchFeed> feeds;
            if (!_touchFeeds.TryGetValue(fingerId, out feeds))
            {
                feeds = new Queue<TouchFeed>();
                _touchFeeds.Add(fingerId, feeds);
                _fedFingers.Add(fingerId);
            }

            feeds.Enqueue(new TouchFeed { Kind = kind, Position = position });
            _lastFedPositions[fingerId] = position;
        }

        private static void AdvanceTouches()
        {
            _touches.RemoveAll(t => t.phase == TouchPhase.Ended);

            for (var i = 0; i < _touches.Count; i++)
            {
                var touch = _touches[i];
                touch.phase = TouchPhase.Stationary;
                touch.deltaPosition = Vector2.zero;
                _touches[i] = touch;
            }

            foreach (var fingerId in _fedFingers.ToArray())
            {
                var feeds = _touchFeeds[fingerId];
                var index = _touches.FindIndex(t => t.fingerId == fingerId);
                if (index < 0)
                {
                    BeginTouch(fingerId, feeds);
                }
                else
                {
                    MoveTouch(index, feeds);
                }

                if (feeds.Count == 0)
                {
                    _touchFeeds.Remove(fingerId);
                    _fedFingers.Remove(fingerId);
                }
            }
        }

        /// <summary>
        /// A finger not on the screen starts with its next Down; moves and lifts before it are
        /// dropped, and what follows the Down waits for the next frame.
        /// </summary>
        private static void BeginTouch(int fingerId, Queue<TouchFeed> feeds)
        {
            while (feeds.Count > 0 && feeds.Peek().Kind != FeedKind.Down)
            {
                feeds.Dequeue();
            }

            if (feeds.Count == 0)
            {
                return;
            }

            var down = feeds.Dequeue();
            _touches.Add(new Touch
            {
                fingerId = fingerId,
                position = down.Position,
                deltaPosition = Vector2.zero,
                phase = TouchPhase.Began
            });
        }

        /// <summary>
        /// A finger on the screen takes every move fed since the last frame, up to and including a
        /// lift, which ends it.
        /// </summary>
        private static void MoveTouch(int index, Queue<TouchFeed> feeds)
        {
            var touch = _touches[index];
            var start = touch.position;
            var phase = TouchPhase.Stationary;
            while (feeds.Count > 0)
            {
                var feed = feeds.Dequeue();
                touch.position = feed.Position;
                if (feed.Kind == FeedKind.Up)
                {
                    phase = TouchPhase.Ended;
                    break;
                }
            }

            if (phase == TouchPhase.Stationary && touch.position != start)
            {
                phase = TouchPhase.Moved;
            }

            touch.phase = phase;
            touch.deltaPosition = touch.position - start;
            _touches[index] = touch;
        }

        /// <summary>
        /// Takes fed presses and releases until one changes the state, so a press and a release fed
        /// between two frames give Down in one frame and Up in the next.
        /// </summary>
        private static void AdvanceButton(ButtonState state)
        {
            state.Down = false;
            state.Up = false;
            while (state.Fed.Count > 0)
            {
                var down = state.Fed.Dequeue();
                if (down == state.Held)
                {
                    continue;
                }

                state.Held = down;
                state.Down = down;
                state.Up = !down;
                break;
            }
        }

        private static ButtonState GetButton<TKey>(Dictionary<TKey, ButtonState> states, TKey key)
        {
            ButtonState state;
            if (!states.TryGetValue(key, out state))
            {
                state = new ButtonState();
                states.Add(key, state);
            }

            return state;
        }
    }
}
