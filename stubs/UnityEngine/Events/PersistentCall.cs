// Stand-in for the Unity engine: a UnityEvent's persistent call (set as serialized data by a view).
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// One call a view file wires to a UnityEvent: a method of a target object, found by name, and
    /// what it is given (see PersistentListenerMode). In a view file:
    /// { "_target": { "ref": "Panel", "component": "Some.Type" }, "_methodName": "Open",
    ///   "_mode": "Int", "_intArgument": 2 }.
    /// </summary>
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField]
        private Object _target;

        [SerializeField]
        private string _methodName;

        [SerializeField]
        private PersistentListenerMode _mode = PersistentListenerMode.Void;

        [SerializeField]
        private Object _objectArgument;

        [SerializeField]
        private int _intArgument;

        [SerializeField]
        private float _floatArgument;

        [SerializeField]
        private string _stringArgument;

        [SerializeField]
        private bool _boolArgument;

        /// <summary>
        /// Calls the method with the arguments its mode names; a call whose target is gone or
        /// whose method is not found does nothing, as in the engine.
        /// </summary>
        public void Invoke(object[] eventArguments, Type[] eventTypes)
        {
            // Every call in the list runs here, since this stub keeps no call state; in Unity a
            // persistent call whose state is Off is skipped, and one marked runtime only is
            // skipped outside play mode.
            if (_target == null || string.IsNullOrEmpty(_methodName))
            {
                return;
            }

            object[] arguments;
            switch (_mode)
            {
                case PersistentListenerMode.EventDefined:
                    arguments = eventArguments;
                    break;
                case PersistentListenerMode.Object:
                    arguments = new object[] { _objectArgument };
                    break;
                case PersistentListenerMode.Int:
                    arguments = new object[] { _intArgument };
                    break;
                case PersistentListenerMode.Float:
                    arguments = new object[] { _floatArgument };
                    break;
                case PersistentListenerMode.String:
                    arguments = new object[] { _stringArgument };
                    break;
                case PersistentListenerMode.Bool:
                    arguments = new object[] { _boolArgument };
                    break;
                default:
                    arguments = new object[0];
                    break;
            }

            // The method is found again by reflection on every Invoke; Unity resolves the
            // persistent calls once and reuses them until the list of calls changes.
            var method = FindMethod(_target.GetType(), eventTypes);
            if (method == null)
            {
                Debug.LogWarning("UnityEvent: no method " + _methodName + " on " + _target.GetType().FullName + " for mode " + _mode);
                return;
            }

            try
            {
                method.Invoke(method.IsStatic ? null : _target, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private MethodInfo FindMethod(Type type, Type[] eventTypes)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var method in t.GetMethods(flags))
                {
                    if (method.Name == _methodName && Accepts(method.GetParameters(), eventTypes))
                    {
                        return method;
                    }
                }
            }

            return null;
        }

        private bool Accepts(ParameterInfo[] parameters, Type[] eventTypes)
        {
            switch (_mode)
            {
                case PersistentListenerMode.EventDefined:
                    if (parameters.Length != eventTypes.Length)
                    {
                        return false;
                    }

                    for (var i = 0; i < parameters.Length; i++)
                    {
                        if (parameters[i].ParameterType != eventTypes[i])
                        {
                            return false;
                        }
                    }

                    return true;
                case PersistentListenerMode.Void:
                    return parameters.Length == 0;
                case PersistentListenerMode.Object:
                    return parameters.Length == 1
                        && typeof(Object).IsAssignableFrom(parameters[0].ParameterType)
                        && (_objectArgument == null || parameters[0].ParameterType.IsInstanceOfType(_objectArgument));
                case PersistentListenerMode.Int:
                    return parameters.Length == 1 && parameters[0].ParameterType == typeof(int);
                case PersistentListenerMode.Float:
                    return parameters.Length == 1 && parameters[0].ParameterType == typeof(float);
                case PersistentListenerMode.String:
                    return parameters.Length == 1 && parameters[0].ParameterType == typeof(string);
                case PersistentListenerMode.Bool:
                    return parameters.Length == 1 && parameters[0].ParameterType == typeof(bool);
                default:
                    return false;
            }
        }
    }
}
