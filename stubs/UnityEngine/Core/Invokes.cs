// Stand-in for the Unity engine: MonoBehaviour.Invoke and InvokeRepeating timers.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Timed calls of a behaviour's methods by name, on scaled time.</summary>
    internal static class Invokes
    {
        private sealed class Entry
        {
            internal MonoBehaviour Owner;
            internal string MethodName;
            internal float Due;
            internal float RepeatRate;
            internal bool Cancelled;
        }

        private static readonly List<Entry> _entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            if (Messages.Find(owner.GetType(), methodName, false) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            if (repeatRate == 0f)
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            Entry entry = new Entry();
            entry.Owner = owner;
            entry.MethodName = methodName;
            entry.Due = Time.time + (time < 0f ? 0f : time);
            entry.RepeatRate = repeatRate;
            _entries.Add(entry);
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (Entry entry in _entries)
            {
                if (entry.Owner == (object)owner && (methodName == null || entry.MethodName == methodName))
                {
                    entry.Cancelled = true;
                }
            }
            _entries.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (Entry entry in _entries)
            {
                if (!entry.Cancelled && entry.Owner == (object)owner && (methodName == null || entry.MethodName == methodName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Calls what is due; a repeating call is rescheduled, a single one removed.</summary>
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
                if (entry.RepeatRate > 0f)
                {
                    entry.Due += entry.RepeatRate;
                }
                else
                {
                    entry.Cancelled = true;
                }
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
