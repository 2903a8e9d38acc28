// Stand-in for the Unity engine: finding types by name in the loaded assemblies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Looks a type up by full name (or, failing that, by short name) in every loaded assembly.</summary>
    internal static class TypeFinder
    {
        private static readonly Dictionary<string, Type> _cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            Type found;
            if (_cache.TryGetValue(name, out found))
            {
                return found;
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                found = assembly.GetType(name, false);
                if (found != null)
                {
                    break;
                }
            }
            if (found == null)
            {
                foreach (Assembly assembly in assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type type in types)
                    {
                        if (type != null && type.Name == name)
                        {
                            found = type;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            if (found != null)
            {
                _cache[name] = found;
            }
            return found;
        }
    }
}
