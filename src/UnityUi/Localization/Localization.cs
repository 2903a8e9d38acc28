using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace UnityUi.Localization
{
    /// <summary>
    /// The game's texts by key, from the string table of the current language: Resources
    /// "Localization/&lt;language&gt;", a JSON object of key -> text. The language is the system's when
    /// it has a table, English otherwise. A key without a text gives the key itself.
    /// </summary>
    public static class Localization
    {
        private const string TablesPath = "Localization/";
        private const string DefaultLanguage = "English";

        private static string _language;

        private static Dictionary<string, string> _texts;

        /// <summary>
        /// The name of the current language, e.g. "English" or "Russian".
        /// </summary>
        public static string language
        {
            get
            {
                Load();
                return _language;
            }
        }

        public static string Get(string key)
        {
            Load();
            string text;
            if (key != null && _texts.TryGetValue(key, out text))
            {
                return text;
            }
            Debug.LogWarning("No " + _language + " text for key " + key);
            return key;
        }

        /// <summary>
        /// The text of key with {0}, {1}... replaced by args.
        /// </summary>
        public static string Format(string key, params object[] args)
        {
            return string.Format(Get(key), args);
        }

        private static void Load()
        {
            if (_texts != null)
            {
                return;
            }

            _language = Application.systemLanguage.ToString();
            var table = Resources.Load<TextAsset>(TablesPath + _language);
            if (table == null)
            {
                _language = DefaultLanguage;
                table = Resources.Load<TextAsset>(TablesPath + _language);
            }
            _texts = table != null
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(table.text)
                : new Dictionary<string, string>();
        }
    }
}
