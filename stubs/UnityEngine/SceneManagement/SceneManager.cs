// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>Loads the scenes the host registered: the old content goes (unless kept), the builder makes the new.</summary>
    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            internal int Handle;
            internal string Name;
            internal int BuildIndex;
            internal bool Loaded;
        }

        private sealed class PendingLoad
        {
            internal string Name;
            internal LoadSceneMode Mode;
            internal AsyncOperation Operation;
            internal int RequestFrame;
        }

        /// <summary>The scene that holds objects kept by DontDestroyOnLoad.</summary>
        internal const int DontDestroyOnLoadHandle = 1;
        private const int FirstSceneHandle = 2;

        private static readonly List<string> _registeredNames = new List<string>();
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly Dictionary<int, SceneInfo> _scenes = new Dictionary<int, SceneInfo>();
        private static readonly List<PendingLoad> _pending = new List<PendingLoad>();
        private static int _nextHandle;
        private static int _activeHandle;
        private static int _buildingHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>The scene new objects go into: the one being built, else the active one.</summary>
        internal static int ActiveHandle
        {
            get { return _buildingHandle != 0 ? _buildingHandle : _activeHandle; }
        }

        internal static SceneInfo Info(int handle)
        {
            SceneInfo info;
            return _scenes.TryGetValue(handle, out info) ? info : null;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_activeHandle);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Loads at the next frame (the engine's LoadScene does not load at once).</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode, null);
        }

        /// <summary>Loads on a later frame: progress reaches 0.9 a frame after the call, the load happens the frame after when allowed.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            Queue(sceneName, LoadSceneMode.Single, operation);
            return operation;
        }

        private static void Queue(string sceneName, LoadSceneMode mode, AsyncOperation operation)
        {
            PendingLoad pending = new PendingLoad();
            pending.Name = sceneName;
            pending.Mode = mode;
            pending.Operation = operation;
            pending.RequestFrame = Time.frameCount;
            _pending.Add(pending);
        }

        internal static void Register(string name, Action build)
        {
            if (!_builders.ContainsKey(name))
            {
                _registeredNames.Add(name);
            }
            _builders[name] = build;
        }

        /// <summary>Plain loads happen; an async load reaches 0.9 a frame later, then loads when allowed.</summary>
        internal static void ProcessPending()
        {
            foreach (PendingLoad pending in _pending.ToArray())
            {
                if (pending.RequestFrame >= Time.frameCount)
                {
                    continue;
                }
                if (pending.Operation != null)
                {
                    if (pending.Operation.progress < 0.9f)
                    {
                        pending.Operation.progress = 0.9f;
                        continue;
                    }
                    if (!pending.Operation.allowSceneActivation)
                    {
                        continue;
                    }
                }
                _pending.Remove(pending);
                Load(pending.Name, pending.Mode);
                pending.Operation?.Complete();
            }
        }

        /// <summary>Loads a scene now: unloads the others (Single), builds the new content, raises sceneLoaded.</summary>
        internal static Scene Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneInfo old in new List<SceneInfo>(_scenes.Values))
                {
                    if (old.Handle == DontDestroyOnLoadHandle || !old.Loaded)
                    {
                        continue;
                    }
                    foreach (GameObject root in new Scene(old.Handle).GetRootGameObjects())
                    {
                        EngineLoop.DestroyNow(root);
                    }
                    old.Loaded = false;
                    _scenes.Remove(old.Handle);
                }
            }
            SceneInfo info = new SceneInfo();
            info.Handle = _nextHandle++;
            info.Name = sceneName;
            // The build index here is the position at which the name was first registered, or -1
            // if it never was, where Unity takes it from the build settings.
            info.BuildIndex = _registeredNames.IndexOf(sceneName);
            _scenes[info.Handle] = info;
            if (mode == LoadSceneMode.Single)
            {
                _activeHandle = info.Handle;
            }
            Action build;
            if (_builders.TryGetValue(sceneName, out build) && build != null)
            {
                int outer = _buildingHandle;
                List<Transform> outerDeferred = EngineLoop.DeferredActivations;
                List<Transform> deferred = new List<Transform>();
                _buildingHandle = info.Handle;
                EngineLoop.DeferredActivations = deferred;
                try
                {
                    build();
                }
                finally
                {
                    _buildingHandle = outer;
                    EngineLoop.DeferredActivations = outerDeferred;
                }
                foreach (Transform t in deferred)
                {
                    EngineLoop.ActivateTree(t);
                }
            }
            else if (!_builders.ContainsKey(sceneName))
            {
                // An unregistered name still loads here, as an empty scene with only a warning;
                // Unity instead logs an error and loads nothing.
                Debug.LogWarning("Scene '" + sceneName + "' is not registered; it loads empty.");
            }
            info.Loaded = true;
            Scene scene = new Scene(info.Handle);
            sceneLoaded?.Invoke(scene, mode);
            if (info.BuildIndex >= 0)
            {
                EngineLoop.BroadcastToAll("OnLevelWasLoaded", info.BuildIndex);
            }
            return scene;
        }

        /// <summary>Forgets every scene and builder; an untitled scene is active again.</summary>
        internal static void Reset()
        {
            _registeredNames.Clear();
            _builders.Clear();
            _scenes.Clear();
            _pending.Clear();
            sceneLoaded = null;
            _buildingHandle = 0;
            SceneInfo keep = new SceneInfo();
            keep.Handle = DontDestroyOnLoadHandle;
            keep.Name = "DontDestroyOnLoad";
            keep.BuildIndex = -1;
            keep.Loaded = true;
            _scenes[keep.Handle] = keep;
            SceneInfo untitled = new SceneInfo();
            untitled.Handle = FirstSceneHandle;
            untitled.Name = "";
            untitled.BuildIndex = -1;
            untitled.Loaded = true;
            _scenes[untitled.Handle] = untitled;
            _activeHandle = untitled.Handle;
            _nextHandle = FirstSceneHandle + 1;
        }
    }
}
