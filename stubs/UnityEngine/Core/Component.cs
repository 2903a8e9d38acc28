// Stand-in for the Unity engine: Component.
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

        public T GetComponent<T>()
        {
            return GameObjectOwner.GetComponent<T>();
        }

        /// <summary>The first component whose type has that short or full name.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in GameObjectOwner.Components)
            {
                if (!c.IsDestroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return GameObjectOwner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GameObjectOwner.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GameObjectOwner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GameObjectOwner.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GameObjectOwner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return GameObjectOwner.GetComponentInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>()
        {
            return GameObjectOwner.GetComponentsInParent<T>(false);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            GameObjectOwner.SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            GameObjectOwner.SendMessage(methodName, value, options);
        }
    }
}
