// Stand-in for the Unity engine: PlayerPrefs, kept in a file under the saved-data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>Small typed key-value store, read from the saved-data folder and written on Save and on quit.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, object> _values;

        private static string FilePath
        {
            get { return Path.Combine(Application.SavedDataFolder, FileName); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = Read();
                }
                return _values;
            }
        }

        private static Dictionary<string, object> Read()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return values;
            }
            JObject stored = JObject.Parse(File.ReadAllText(FilePath));
            foreach (KeyValuePair<string, JToken> pair in stored)
            {
                switch (pair.Value.Type)
                {
                    case JTokenType.Integer:
                        values[pair.Key] = pair.Value.Value<int>();
                        break;
                    case JTokenType.Float:
                        values[pair.Key] = pair.Value.Value<float>();
                        break;
                    default:
                        values[pair.Key] = pair.Value.Value<string>();
                        break;
                }
            }
            return values;
        }

        /// <summary>Forgets the values in memory; the next access reads the file again.</summary>
        internal static void Unload()
        {
            _values = null;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        /// <summary>The stored int, or the default when the key is missing or holds another type.</summary>
        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int i ? i : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        /// <summary>The stored string, or the default when the key is missing or holds another type.</summary>
        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        /// <summary>Writes every value to the file.</summary>
        public static void Save()
        {
            if (_values == null)
            {
                return;
            }
            JObject stored = new JObject();
            foreach (KeyValuePair<string, object> pair in _values)
            {
                stored[pair.Key] = JToken.FromObject(pair.Value);
            }
            Directory.CreateDirectory(Application.SavedDataFolder);
            File.WriteAllText(FilePath, stored.ToString(Formatting.Indented));
        }
    }
}
