// Stand-in for the Unity engine: UnityEventBase (persistent calls as serialized data).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// The part every UnityEvent shares: the persistent calls a view file sets (field
    /// "_persistentCalls", a list of calls, see PersistentCall), invoked before the listeners added
    /// in code.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        /// <summary>
        /// Removes the listeners added in code; the persistent calls stay.
        /// </summary>
        public abstract void RemoveAllListeners();

        /// <summary>
        /// False when the listener's target is an Object that has been destroyed.
        /// </summary>
        internal static bool AllowInvoke(Delegate listener)
        {
            return !(listener.Target is Object target) || target != null;
        }

        internal void InvokePersistentCalls(object[] eventArguments, Type[] eventTypes)
        {
            if (_persistentCalls == null)
            {
                return;
            }

            foreach (var call in _persistentCalls.ToArray())
            {
                if (call != null)
                {
                    call.Invoke(eventArguments, eventTypes);
                }
            }
        }
    }
}
