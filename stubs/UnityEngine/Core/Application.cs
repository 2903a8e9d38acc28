// Stand-in for the Unity engine: Application, NetworkReachability, SystemLanguage.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>The running application: folders set by the host, reachability, URLs, quitting.</summary>
    public static class Application
    {
        internal static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static string SavedDataFolder = Path.Combine(AppContext.BaseDirectory, "SavedData");
        internal static NetworkReachability Reachability = NetworkReachability.NotReachable;
        internal static string Identifier = "";
        internal static bool QuitRequested;

        internal static void Reset()
        {
            ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            SavedDataFolder = Path.Combine(AppContext.BaseDirectory, "SavedData");
            Reachability = NetworkReachability.NotReachable;
            Identifier = "";
            QuitRequested = false;
        }

        public static string persistentDataPath
        {
            get { return SavedDataFolder; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(ResourcesFolder, "StreamingAssets"); }
        }

        public static NetworkReachability internetReachability
        {
            // Returns whatever the host last set, NotReachable by default; Unity asks the device
            // instead.
            get { return Reachability; }
        }

        public static bool isEditor
        {
            // Always false here, whereas Unity returns true when running inside the editor.
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string identifier
        {
            get { return Identifier; }
        }

        /// <summary>The language of the machine's user interface culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !Equals(culture.Parent, CultureInfo.InvariantCulture) && !Equals(culture, CultureInfo.InvariantCulture))
                {
                    culture = culture.Parent;
                }
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL; Unity hands it to the system to open.
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour, saves PlayerPrefs and marks the run as ended.</summary>
        public static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            // The process keeps running after this, unlike a Unity player, which closes; hosts
            // here see QuitRequested instead, as EngineHost.Run does.
            EngineLoop.BroadcastToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            QuitRequested = true;
        }
    }

    /// <summary>How the device reaches the internet.</summary>
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    /// <summary>Languages the engine names.</summary>
    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }
}
