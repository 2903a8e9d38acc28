// Stand-in for the Unity engine: which fields the engine serializes, and setting them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The engine's serialization rules: public or [SerializeField] instance fields, not readonly, const or [NonSerialized].</summary>
    internal static class SerializedFields
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>A field of that name on the type or a base (any visibility), also by a former serialized name.</summary>
        internal static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Declared);
                if (field != null)
                {
                    return field;
                }
            }
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    foreach (Serialization.FormerlySerializedAsAttribute former in field.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>())
                    {
                        if (former.oldName == name)
                        {
                            return field;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>Converts a plain value (number, string, bool) to the field's type.</summary>
        internal static object Convert(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The engine never leaves a serialized field of a serializable non-object type null: a new
        /// component gets empty strings, arrays and lists and new instances of [Serializable] classes.
        /// </summary>
        internal static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 7)
            {
                return;
            }
            for (Type t = obj.GetType(); t != null && t != typeof(object) && t.Assembly != Instantiator.EngineAssembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (field.GetValue(obj) != null || !Instantiator.IsCopied(field) || typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    Type type = field.FieldType;
                    object value = null;
                    if (type == typeof(string))
                    {
                        value = string.Empty;
                    }
                    else if (type.IsArray)
                    {
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    }
                    else if (!type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        value = Activator.CreateInstance(type, true);
                        FillDefaults(value, depth + 1);
                    }
                    if (value != null)
                    {
                        field.SetValue(obj, value);
                    }
                }
            }
        }
    }
}
