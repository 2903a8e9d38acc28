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

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            AttachTransform(rect ? new RectTransform() : new Transform());
            SceneHandle = SceneManager.ActiveHandle;
            EngineLoop.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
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

        [Obsolete("Use activeSelf or activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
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
            set { _layer = value; }
        }

        public string tag
        {
            get { return _tag; }
            set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public bool isStatic { get; set; }

        public Scene scene
        {
            get { return SceneManager.SceneByHandle(SceneHandle); }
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

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return EngineLoop.AddComponent(this, componentType, true);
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

        public Component GetComponent(string type)
        {
            foreach (Component c in Components)
            {
                if (!c.IsDestroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in Components)
            {
                if (!c.IsDestroyed && c is T t)
                {
                    results.Add(t);
                }
            }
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

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Transform t in TransformComponent.SelfAndDescendants())
            {
                if (!includeInactive && !t.GameObjectOwner.activeInHierarchy)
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

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            foreach (Transform t in TransformComponent.SelfAndDescendants())
            {
                if (!includeInactive && !t.GameObjectOwner.activeInHierarchy)
                {
                    continue;
                }
                list.AddRange(t.GameObjectOwner.GetComponents(type));
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentInParent(type, false);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = TransformComponent; t != null; t = t.ParentTransform)
            {
                if (!includeInactive && !t.GameObjectOwner.activeInHierarchy)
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

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = TransformComponent; t != null; t = t.ParentTransform)
            {
                received |= Messages.Send(t.GameObjectOwner, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Transform t in TransformComponent.SelfAndDescendants())
            {
                received |= Messages.Send(t.GameObjectOwner, methodName, parameter);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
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

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.activeInHierarchy && go._tag == tag)
                {
                    return go;
                }
            }
            return null;
        }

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
