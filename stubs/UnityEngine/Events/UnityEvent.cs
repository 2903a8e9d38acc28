// Stand-in for the Unity engine: UnityEvent and UnityEvent<T0>.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// An event without arguments: persistent calls first, then the listeners added in code, in
    /// the order they were added. A listener added while the event runs is first called next time.
    /// As in the engine, a listener whose target is a destroyed Object is skipped.
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public override void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistentCalls(new object[0], Type.EmptyTypes);
            foreach (var listener in _listeners.ToArray())
            {
                if (AllowInvoke(listener))
                {
                    listener();
                }
            }
        }
    }

    /// <summary>
    /// An event with one argument; a persistent call in mode EventDefined gets the argument.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public override void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(new object[] { arg0 }, new[] { typeof(T0) });
            foreach (var listener in _listeners.ToArray())
            {
                if (AllowInvoke(listener))
                {
                    listener(arg0);
                }
            }
        }
    }
}
