// Stand-in for the Unity engine: ScriptableObject.
using System;

namespace UnityEngine
{
    /// <summary>A data asset that lives outside scenes.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Invoke(instance, "Awake");
            Messages.Invoke(instance, "OnEnable");
            return instance;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            return CreateInstance(TypeFinder.Find(className));
        }
    }
}
