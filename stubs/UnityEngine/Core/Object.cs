// Stand-in for the Unity engine: Object, the base of everything the engine keeps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of engine objects: name, identity, destruction, copies and look-ups.</summary>
    public class Object
    {
        private static int _nextInstanceId;
        private int _instanceId;
        private string _name;

        internal bool IsDestroyed;

        public Object()
        {
            // Here IDs count up from 1 for every object. Unity gives objects made at run time
            // negative IDs.
            _instanceId = ++_nextInstanceId;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name ?? string.Empty;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        /// <summary>Gives an object made without its constructor an identity of its own.</summary>
        internal void AssignNewInstanceId()
        {
            _instanceId = ++_nextInstanceId;
        }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsDestroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
            {
                return;
            }
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadHandle);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiator.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiator.Instantiate(original, parent, false, null, null);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in EngineLoop.FindLiveObjects(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in EngineLoop.FindLiveObjects(typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        /// <summary>The live objects of the type, in an array of that type when it is an engine object type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (Object o in EngineLoop.FindLiveObjects(type))
            {
                found.Add(o);
            }
            if (!typeof(Object).IsAssignableFrom(type))
            {
                return found.ToArray();
            }
            Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(typed);
            return typed;
        }
    }
}
