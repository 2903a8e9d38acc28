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

        public string name
        {
            get { return SceneManager.Info(Handle)?.Name; }
        }

        internal GameObject[] GetRootGameObjects()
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
    }

    /// <summary>Whether a load replaces the loaded scenes or adds to them.</summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
