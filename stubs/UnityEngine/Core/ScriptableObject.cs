// Stand-in for the Unity engine: ScriptableObject.
using System;

namespace UnityEngine
{
    /// <summary>A data object that lives outside scenes.</summary>
    public class ScriptableObject : Object
    {
        /// <summary>A new instance of the type (its constructor runs), then Awake and OnEnable.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.FillDefaults(instance);
            Messages.Invoke(instance, "Awake");
            Messages.Invoke(instance, "OnEnable");
            return instance;
        }
    }
}
