// Stand-in for the Unity engine: UnityEngine.Serialization.FormerlySerializedAs.
using System;

namespace UnityEngine.Serialization
{
    /// <summary>Names a field's former serialized name; the loader accepts that name too.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        private readonly string _oldName;

        public FormerlySerializedAsAttribute(string oldName)
        {
            _oldName = oldName;
        }

        public string oldName
        {
            get { return _oldName; }
        }
    }
}
