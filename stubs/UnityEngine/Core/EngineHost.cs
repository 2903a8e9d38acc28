// Stand-in for the Unity engine: the host API that plays the engine's part (folders, device, scenes, frames).
using System;
using System.Reflection;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What a host (the start, a test) calls to drive the engine stand-in.</summary>
    public static partial class EngineHost
    {
        /// <summary>Resources.Load reads <paramref name="resources"/>; Application.persistentDataPath is <paramref name="savedData"/>.</summary>
        public static void SetFolders(string resources, string savedData)
        {
            Application.ResourcesFolder = resources;
            Application.SavedDataFolder = savedData;
            PlayerPrefs.Unload();
            Resources.ClearCache();
        }

        public static void SetScreen(int width, int height)
        {
            SetScreen(width, height, Screen.Dpi);
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.Width = width;
            Screen.Height = height;
            Screen.Dpi = dpi;
        }

        /// <summary>The safe area in pixels; by default the whole screen.</summary>
        public static void SetSafeArea(Rect safeArea)
        {
            Screen.SafeArea = safeArea;
        }

        /// <summary>Application.internetReachability; NotReachable until set (a WWW to a web address then fails at once).</summary>
        public static void SetReachability(NetworkReachability reachability)
        {
            Application.Reachability = reachability;
        }

        /// <summary>Application.identifier (the bundle id).</summary>
        public static void SetApplicationIdentifier(string identifier)
        {
            Application.Identifier = identifier;
        }

        /// <summary>A WWW to http(s)://<paramref name="host"/>/path reads that path under <paramref name="folder"/>, a missing file as a 404.</summary>
        public static void ServeHostFromFolder(string host, string folder)
        {
            WebFetch.HostFolders[host] = folder;
        }

        /// <summary>Registers the content of a scene: LoadScene runs <paramref name="build"/> after clearing the old scene.</summary>
        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        /// <summary>Runs one frame of <paramref name="dt"/> seconds.</summary>
        public static void Step(float dt)
        {
            EngineLoop.Step(dt);
        }

        /// <summary>Runs frames of <paramref name="dt"/> seconds until <paramref name="seconds"/> have passed or the application quit.</summary>
        public static void Run(float seconds, float dt)
        {
            float elapsed = 0f;
            while (elapsed < seconds - dt * 0.5f && !Application.QuitRequested)
            {
                EngineLoop.Step(dt);
                elapsed += dt;
            }
        }

        /// <summary>Set once Application.Quit has sent OnApplicationQuit.</summary>
        public static bool IsQuitRequested
        {
            get { return Application.QuitRequested; }
        }

        /// <summary>Destroys everything and clears all static engine state (folders, screen, scenes, time, prefs in memory).</summary>
        public static void Reset()
        {
            EngineLoop.Reset();
            SceneManager.Reset();
            Time.Reset();
            Screen.Reset();
            Resources.ClearCache();
            PlayerPrefs.Unload();
            Messages.Reset();
            Application.Reset();
            WebFetch.HostFolders.Clear();
        }

        /// <summary>
        /// Builds a GameObject tree from prefab JSON straight into the active scene (or the scene being built),
        /// under its own names, with Awake/OnEnable as for objects created there.
        /// </summary>
        public static GameObject CreateFromJson(string json)
        {
            GameObject go = PrefabLoader.Build(json, SceneManager.ActiveHandle);
            EngineLoop.ActivateTree(go.transform);
            return go;
        }

        /// <summary>Sets a field (any visibility, on the type or its bases) as the engine's loader does.</summary>
        public static void SetSerializedField(Component component, string fieldName, object value)
        {
            FieldInfo field = SerializedFields.FindField(component.GetType(), fieldName);
            if (field == null)
            {
                throw new ArgumentException(component.GetType().FullName + " has no field " + fieldName);
            }
            field.SetValue(component, SerializedFields.Convert(value, field.FieldType));
        }
    }
}
