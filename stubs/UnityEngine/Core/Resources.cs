// Stand-in for the Unity engine: Resources, loading assets by path from the resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path (without extension) from the host's resources folder: a prefab from
    /// path.prefab.json, a ScriptableObject from path.asset.json, a picture, sound or other asset from its
    /// placeholder file (through AssetLoaders), a TextAsset from any other file. Loaded assets are cached.
    /// </summary>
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
            Type type = systemTypeInstance ?? typeof(Object);
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                GameObject prefab = Load(path, typeof(GameObject)) as GameObject;
                return prefab == null ? null : prefab.GetComponent(type);
            }
            string key = path + "\n" + type.FullName;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }
            Object asset = LoadFromFiles(path, type);
            if (asset != null)
            {
                if (string.IsNullOrEmpty(asset.name))
                {
                    asset.name = Path.GetFileName(path);
                }
                _cache[key] = asset;
            }
            return asset;
        }

        private static Object LoadFromFiles(string path, Type type)
        {
            string[] files = FilesOf(path);
            if (files.Length == 0)
            {
                return null;
            }
            string prefabFile = Array.Find(files, f => f.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase));
            if (prefabFile != null && (type == typeof(Object) || type == typeof(GameObject)))
            {
                if (type == typeof(Object))
                {
                    return Load(path, typeof(GameObject));
                }
                GameObject prefab = PrefabLoader.Build(File.ReadAllText(prefabFile), 0);
                prefab.name = Path.GetFileName(path);
                return prefab;
            }
            string assetFile = Array.Find(files, f => f.EndsWith(".asset.json", StringComparison.OrdinalIgnoreCase));
            if (assetFile != null && (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                ScriptableObject asset = PrefabLoader.BuildAsset(File.ReadAllText(assetFile));
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            if (type == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return null;
            }
            Object other = AssetLoaders.Load(path, files, type);
            if (other != null)
            {
                return type.IsInstanceOfType(other) ? other : null;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string textFile = Array.Find(files, f => !f.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase)
                    && !f.EndsWith(".asset.json", StringComparison.OrdinalIgnoreCase));
                return textFile == null ? null : new TextAsset(File.ReadAllBytes(textFile));
            }
            return null;
        }

        /// <summary>Files named path.anything in the resources folder (the name compared without case, .meta left out).</summary>
        private static string[] FilesOf(string path)
        {
            string normalized = path.Replace('\\', '/').Trim('/');
            string directory = Path.Combine(Application.ResourcesFolder, Path.GetDirectoryName(normalized) ?? "");
            string name = Path.GetFileName(normalized);
            if (!Directory.Exists(directory))
            {
                return new string[0];
            }
            List<string> found = new List<string>();
            foreach (string file in Directory.GetFiles(directory))
            {
                string fileName = Path.GetFileName(file);
                if (fileName.Length > name.Length && fileName[name.Length] == '.'
                    && fileName.StartsWith(name, StringComparison.OrdinalIgnoreCase)
                    && !fileName.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    found.Add(file);
                }
            }
            found.Sort(StringComparer.Ordinal);
            return found.ToArray();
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

    /// <summary>
    /// Loaders of the placeholder asset types (Sprite, Texture2D, AudioClip ...), whose hook is in
    /// AssetLoaders.Placeholders.cs: given the resource path, its files and the requested type, it
    /// sets <c>asset</c> when it can build one, and leaves it null otherwise.
    /// </summary>
    internal static partial class AssetLoaders
    {
        static partial void LoadPlaceholderAsset(string path, string[] files, Type type, ref Object asset);

        internal static Object Load(string path, string[] files, Type type)
        {
            Object asset = null;
            LoadPlaceholderAsset(path, files, type, ref asset);
            return asset;
        }
    }
}
