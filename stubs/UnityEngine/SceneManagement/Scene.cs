// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene and LoadSceneMode.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>A handle to a loaded (or once loaded) scene.</summary>
    public struct Scene
    {
        internal int Handle;

        internal Scene(int handle)
        {
            Handle = handle;
        }

        public int handle
        {
            get { return Handle; }
        }

        public string name
        {
            get { return SceneManager.Info(Handle)?.Name; }
        }

        public string path
        {
            get { return SceneManager.Info(Handle)?.Name; }
        }

        public int buildIndex
        {
            get { return SceneManager.Info(Handle)?.BuildIndex ?? -1; }
        }

        public bool isLoaded
        {
            get { return SceneManager.Info(Handle)?.Loaded ?? false; }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return SceneManager.Info(Handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.SceneHandle == Handle && go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.Handle == b.Handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.Handle != b.Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.Handle == Handle;
        }

        public override int GetHashCode()
        {
            return Handle;
        }
    }

    /// <summary>Whether a load replaces the loaded scenes or adds to them.</summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
