// Stand-in for the Unity engine: Resources, loading assets by path from the resources folder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Loads assets by path (without extension) from the host's resources folder; loaded assets are cached.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        internal static void ClearCache()
        {
            _cache.Clear();
        }
    }
}
