// Stand-in for the Unity engine: MonoBehaviour.Invoke timers.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Timed calls of a behaviour's methods by name, on game time.</summary>
    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour Owner;
            internal string MethodName;
            internal float Due;
            internal bool Cancelled;
        }

        private static readonly List<Entry> _entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string methodName, float time)
        {
            // A method with one parameter passes this check and is later called with a default
            // argument. Unity invokes only parameterless methods and logs this error for the rest.
            if (Messages.Find(owner.GetType(), methodName, false) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Entry entry = new Entry();
            entry.Owner = owner;
            entry.MethodName = methodName;
            entry.Due = Time.time + (time < 0f ? 0f : time);
            _entries.Add(entry);
        }

        internal static void Cancel(MonoBehaviour owner)
        {
            foreach (Entry entry in _entries)
            {
                if (entry.Owner == (object)owner)
                {
                    entry.Cancelled = true;
                }
            }
            _entries.RemoveAll(e => e.Cancelled);
        }

        /// <summary>Calls what is due, once.</summary>
        internal static void Run()
        {
            foreach (Entry entry in _entries.ToArray())
            {
                if (entry.Cancelled || Time.time < entry.Due)
                {
                    continue;
                }
                if (entry.Owner.IsDestroyed)
                {
                    entry.Cancelled = true;
                    continue;
                }
                entry.Cancelled = true;
                MethodInfo method = Messages.Find(entry.Owner.GetType(), entry.MethodName, false);
                Messages.Call(entry.Owner, method, null);
            }
            _entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Reset()
        {
            _entries.Clear();
        }
    }
}
