// Stand-in for the Unity engine: Component.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject GameObjectOwner;
        /// <summary>Awake has run (the object has been active in a scene).</summary>
        internal bool Awoken;
        /// <summary>OnEnable has run and OnDisable not since.</summary>
        internal bool EnableNotified;
        /// <summary>Start has run.</summary>
        internal bool Started;

        public GameObject gameObject
        {
            get { return GameObjectOwner; }
        }

        public Transform transform
        {
            get { return GameObjectOwner?.TransformComponent; }
        }

        internal override string GetName()
        {
            return GameObjectOwner != null ? GameObjectOwner.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (GameObjectOwner != null)
            {
                GameObjectOwner.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public string tag
        {
            get { return GameObjectOwner.tag; }
            set { GameObjectOwner.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return GameObjectOwner.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return GameObjectOwner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return GameObjectOwner.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return GameObjectOwner.GetComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            return GameObjectOwner.TryGetComponent(out component);
        }

        public T[] GetComponents<T>()
        {
            return GameObjectOwner.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            GameObjectOwner.GetComponents(results);
        }

        public Component[] GetComponents(Type type)
        {
            return GameObjectOwner.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return GameObjectOwner.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GameObjectOwner.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GameObjectOwner.GetComponentInChildren(type, false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GameObjectOwner.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GameObjectOwner.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            GameObjectOwner.GetComponentsInChildren(includeInactive, results);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return GameObjectOwner.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return GameObjectOwner.GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return GameObjectOwner.GetComponentInParent<T>(includeInactive);
        }

        public Component GetComponentInParent(Type type)
        {
            return GameObjectOwner.GetComponentInParent(type, false);
        }

        public T[] GetComponentsInParent<T>()
        {
            return GameObjectOwner.GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return GameObjectOwner.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            GameObjectOwner.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            GameObjectOwner.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            GameObjectOwner.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            GameObjectOwner.SendMessage(methodName, value, options);
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            GameObjectOwner.SendMessageUpwards(methodName, value, options);
        }

        public void BroadcastMessage(string methodName)
        {
            GameObjectOwner.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            GameObjectOwner.BroadcastMessage(methodName, parameter);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            GameObjectOwner.BroadcastMessage(methodName, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            GameObjectOwner.BroadcastMessage(methodName, parameter, options);
        }
    }
}
