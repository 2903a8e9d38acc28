// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>An object in a scene (or a prefab asset): a transform, components, active flag, layer and tag.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal Transform TransformComponent;
        /// <summary>Handle of the scene holding this object; 0 for a prefab asset that is in no scene.</summary>
        internal int SceneHandle;
        private bool _activeSelf = true;
        private int _layer;
        private string _tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AttachTransform(new Transform());
            SceneHandle = SceneManager.ActiveHandle;
            EngineLoop.Register(this);
        }

        /// <summary>Builds an object outside any scene (prefab assets, copies under construction).</summary>
        internal GameObject(string name, bool rectTransform, int sceneHandle)
        {
            this.name = name;
            AttachTransform(rectTransform ? new RectTransform() : new Transform());
            SceneHandle = sceneHandle;
            if (sceneHandle != 0)
            {
                EngineLoop.Register(this);
            }
        }

        private void AttachTransform(Transform transform)
        {
            transform.GameObjectOwner = this;
            TransformComponent = transform;
            Components.Add(transform);
        }

        /// <summary>Swaps the Transform for a RectTransform (the engine does this on AddComponent&lt;RectTransform&gt;).</summary>
        internal RectTransform UpgradeToRectTransform()
        {
            RectTransform rect = new RectTransform();
            rect.GameObjectOwner = this;
            rect.TakeHierarchyFrom(TransformComponent);
            int index = Components.IndexOf(TransformComponent);
            Components[index] = rect;
            TransformComponent.IsDestroyed = true;
            TransformComponent = rect;
            return rect;
        }

        public Transform transform
        {
            get { return TransformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = TransformComponent; t != null; t = t.ParentTransform)
                {
                    if (!t.GameObjectOwner._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            EngineLoop.HierarchyActivityChanged(this, wasActive);
        }

        /// <summary>Sets the flag without any messages (loader and copies).</summary>
        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        public int layer
        {
            get { return _layer; }
            // Any integer is stored in this stub, while Unity only accepts layers 0 to 31 and
            // reports an error for any other value.
            set { _layer = value; }
        }

        public string tag
        {
            get { return _tag; }
            // This stub accepts any tag string and turns null or empty into Untagged, while Unity
            // throws a UnityException when the tag is not defined in the project's tag list.
            set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        internal void MoveToScene(int handle)
        {
            foreach (Transform t in TransformComponent.SelfAndDescendants())
            {
                GameObject go = t.GameObjectOwner;
                if (go.SceneHandle == 0 && handle != 0)
                {
                    go.SceneHandle = handle;
                    EngineLoop.Register(go);
                }
                go.SceneHandle = handle;
            }
        }

        /// <summary>Place among the root objects of its scene.</summary>
        internal int RootIndex()
        {
            int index = 0;
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go == this)
                {
                    return index;
                }
                if (go.SceneHandle == SceneHandle && go.TransformComponent.ParentTransform == null)
                {
                    index++;
                }
            }
            return index;
        }

        /// <summary>Adds a new component (and the ones it requires); Awake and OnEnable run at once when the object is active in a scene.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)EngineLoop.AddComponent(this, typeof(T), true);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (!c.IsDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in Components)
            {
                if (!c.IsDestroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in Components)
            {
                if (!c.IsDestroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        internal Component GetComponentInChildren(Type type, bool includeInactive)
        {
            // The object it is called on is always searched, active or not.
            foreach (Transform t in TransformComponent.SelfAndDescendants())
            {
                if (!includeInactive && t != TransformComponent && !t.GameObjectOwner.activeInHierarchy)
                {
                    continue;
                }
                Component c = t.GameObjectOwner.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Transform t in TransformComponent.SelfAndDescendants())
            {
                if (!includeInactive && !t.GameObjectOwner.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.GameObjectOwner.Components)
                {
                    if (!c.IsDestroyed && c is T item)
                    {
                        results.Add(item);
                    }
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        internal Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = TransformComponent; t != null; t = t.ParentTransform)
            {
                if (!includeInactive && t != TransformComponent && !t.GameObjectOwner.activeInHierarchy)
                {
                    continue;
                }
                Component c = t.GameObjectOwner.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = TransformComponent; t != null; t = t.ParentTransform)
            {
                if (!includeInactive && !t.GameObjectOwner.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.GameObjectOwner.Components)
                {
                    if (!c.IsDestroyed && c is T item)
                    {
                        list.Add(item);
                    }
                }
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name[0] == '/';
            string path = rooted ? name.Substring(1) : name;
            string[] parts = path.Split('/');
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (MatchesPath(go.TransformComponent, parts, rooted))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(Transform t, string[] parts, bool rooted)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.GameObjectOwner.name != parts[i])
                {
                    return false;
                }
                t = t.ParentTransform;
            }
            return !rooted || t == null;
        }

        /// <summary>
        /// An undefined tag just gives an empty array in this stub, while Unity throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.activeInHierarchy && go._tag == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
