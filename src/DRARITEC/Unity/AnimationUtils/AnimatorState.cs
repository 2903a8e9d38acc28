/*
 * Holds the callbacks for one animator state, identified by its full-path hash. The owner sets
 * AnimatorStateInfo and then calls Update. Update fires each timed handler whose normalized time
 * lies in the half-open span from the previous update's time to the current one, plus the handlers
 * registered to run on every tick. Enter and Leave run their own handler lists, and Leave resets
 * the span start to 0. Equality and hashing use FullPathHash alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Unity.AnimationUtils
{
    public class AnimatorState
    {
        /// <summary>
        /// Timed and every-tick handlers share this list; every-tick entries carry NormalizedTime
        /// -1.
        /// </summary>
        private readonly List<Entry> _entries = new List<Entry>();
        private readonly List<Action> _enterHandlers = new List<Action>();
        private readonly List<Action> _leaveHandlers = new List<Action>();

        public AnimatorState(string fullPath, AnimationCurve curve)
        {
            FullPath = fullPath;
            SpeedCurve = curve;
            FullPathHash = Animator.StringToHash(fullPath);
            // Stays -1 until set; AnimatorStateHandler overwrites it with the live tag hash each
            // time it looks the state up.
            TagHash = -1;
        }

        public AnimatorState(AnimatorStateInfo stateInfo)
        {
            // A state built from runtime info knows only its hashes, and with no curve its Speed
            // is 0.
            FullPath = "[UNKNOWN]";
            SpeedCurve = null;
            TagHash = stateInfo.tagHash;
            FullPathHash = stateInfo.fullPathHash;
        }

        public string FullPath { get; private set; }
        public int FullPathHash { get; private set; }
        public int TagHash { get; set; }
        public float LastUpdateTime { get; private set; }

        public AnimatorStateInfo AnimatorStateInfo { get; set; }
        public AnimationCurve SpeedCurve { get; private set; }

        public float Speed
        {
            get
            {
                // With no curve the speed is 0, which would halt the animator if the handler
                // applied it. A looping state reads its curve at the position within the cycle.
                return SpeedCurve != null ? SpeedCurve.Evaluate(AnimatorStateInfo.loop ? AnimatorStateInfo.normalizedTime % 1 : AnimatorStateInfo.normalizedTime) : 0;
            }
        }

        public void AddHandlerEveryTick(Action handler)
        {
            _entries.Add(new Entry(handler));
        }

        public void AddEnterHandler(Action handler)
        {
            _enterHandlers.Add(handler);
        }

        public void AddLeaveHandler(Action handler)
        {
            _leaveHandlers.Add(handler);
        }

        public void AddHandler(float time, Action handler)
        {
            _entries.Add(new Entry(handler, time));
        }

        public bool HasHandler(Action handler)
        {
            return _entries.Exists(e => e.Handler == handler);
        }

        public void RemoveHandler(Action handler)
        {
            _entries.RemoveAll(e => e.Handler == handler);
        }

        public void RemoveEnterHandler(Action handler)
        {
            _enterHandlers.RemoveAll(h => h == handler);
        }

        public void RemoveLeaveHandler(Action handler)
        {
            _leaveHandlers.RemoveAll(h => h == handler);
        }

        public void Enter()
        {
            // Iterating a copy lets a handler add or remove enter handlers without breaking the
            // loop.
            foreach (var handler in _enterHandlers.ToArray())
                handler();
        }

        public void Update()
        {
            if (AnimatorStateInfo.loop)
                FireStateEvents(LastUpdateTime, AnimatorStateInfo.normalizedTime);
            else
                FireStateEventsNoLoop(LastUpdateTime, AnimatorStateInfo.normalizedTime);
            
            // This update's end becomes the next update's start, so with the half-open span a
            // handler at exactly the current time fires on the following Update.
            LastUpdateTime = AnimatorStateInfo.normalizedTime;
        }

        public void Leave()
        {
            foreach (var handler in _leaveHandlers.ToArray())
                handler();

            // The time goes back to 0 so that on re-entry, handlers at early times fire again.
            LastUpdateTime = 0;
        }

        /// <summary>
        /// This splits a span that crosses a loop boundary. For (0.8, 1.3) it fires [0.8,1) and
        /// then [0,0.3). For (2.4, 2.9) it shifts the span to (0.4, 0.9). A span across more than
        /// one boundary fires only the first and last parts. Every-tick handlers run in the first
        /// part only.
        /// </summary>
        private void FireStateEvents(float startTime, float endTime)
        {
            if (endTime <= 1)
                FireStateEventsNoLoop(startTime, endTime);
            else if (startTime <= 1)
            {
                FireStateEventsNoLoop(startTime, 1);
                // (int)endTime drops the whole cycles, and passing false keeps every-tick handlers
                // from running twice in one Update.
                FireStateEventsNoLoop(0, endTime - (int)endTime, false);
            }
            else
            {
                // For (2.4, 3.2) this gives (0.4, 1.2), which the recursive call then splits into
                // [0.4,1) and [0,0.2).
                endTime -= (int)startTime;
                startTime -= (int)startTime;
                FireStateEvents(startTime, endTime);
            }
        }

        private void FireStateEventsNoLoop(float startTime, float endTime, bool everyTick = true)
        {
            // The entries are copied first, so handlers added or removed during this pass take
            // effect from the next tick.
            var entries = _entries.ToArray();
            for (int idx = 0, count = entries.Length; idx < count; idx++)
            {
                var entry = entries[idx];
                // Any negative time counts as every-tick, so AddHandler with a negative time
                // behaves like AddHandlerEveryTick.
                if (entry.NormalizedTime < 0) { if (everyTick) entry.Handler(); }
                else if (startTime <= entry.NormalizedTime && entry.NormalizedTime < endTime) entry.Handler();
            }
        }

        /// <summary>
        /// Only the hash is compared, so a state built from the path and one built from
        /// AnimatorStateInfo for the same state are equal.
        /// </summary>
        protected bool Equals(AnimatorState other)
        {
            return FullPathHash == other.FullPathHash;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((AnimatorState)obj);
        }

        public override int GetHashCode()
        {
            return FullPathHash;
        }

        /// <summary>
        /// The static object.Equals handles nulls and reference identity before calling the
        /// override.
        /// </summary>
        public static bool operator ==(AnimatorState left, AnimatorState right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(AnimatorState left, AnimatorState right)
        {
            return !Equals(left, right);
        }

        private class Entry
        {
            public Entry(Action handler)
            {
                NormalizedTime = -1;
                Handler = handler;
            }

            public Entry(Action handler, float time)
            {
                NormalizedTime = time;
                Handler = handler;
            }

            public Action Handler { get; private set; }
            public float NormalizedTime { get; private set; }
        }
    }
}
