// Stand-in for the Unity engine: finding and calling message methods (Awake, Update, SendMessage ...) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Finds message methods by reflection (any visibility, most-derived declaration wins) and calls them.</summary>
    internal static class Messages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, bool), MethodInfo> _cache = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The method of that name, taking one argument when withArgument is set (falling back to none), or none.</summary>
        internal static MethodInfo Find(Type type, string name, bool withArgument)
        {
            (Type, string, bool) key = (type, name, withArgument);
            MethodInfo found;
            if (_cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                MethodInfo none = null;
                MethodInfo one = null;
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == 0)
                    {
                        none = m;
                    }
                    else if (count == 1)
                    {
                        one = m;
                    }
                }
                found = withArgument ? one ?? none : none ?? one;
                if (found != null)
                {
                    break;
                }
            }
            _cache[key] = found;
            return found;
        }

        internal static bool Has(Type type, string name)
        {
            return Find(type, name, false) != null;
        }

        /// <summary>Calls the method if the object has it; an exception is logged, as the engine does.</summary>
        internal static bool Invoke(object target, string name, object argument = null)
        {
            MethodInfo method = Find(target.GetType(), name, argument != null);
            if (method == null)
            {
                return false;
            }
            Call(target, method, argument);
            return true;
        }

        internal static object Call(object target, MethodInfo method, object argument)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] args;
            if (parameters.Length == 0)
            {
                args = null;
            }
            else
            {
                object value = argument;
                if (value == null && parameters[0].ParameterType.IsValueType)
                {
                    value = Activator.CreateInstance(parameters[0].ParameterType);
                }
                args = new[] { value };
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>SendMessage: every MonoBehaviour of an active object that has the method gets it.</summary>
        internal static bool Send(GameObject go, string name, object argument)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.Components.ToArray())
            {
                if (c.IsDestroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                received |= Invoke(c, name, argument);
            }
            return received;
        }

        internal static void Reset()
        {
            _cache.Clear();
        }
    }
}
