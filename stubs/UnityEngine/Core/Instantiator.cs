// Stand-in for the Unity engine: Object.Instantiate, a deep copy of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Copies objects as Object.Instantiate does: each component is made anew (constructor), then its
    /// serialized fields are copied deeply, and references into the copied tree point into the copy.
    /// </summary>
    internal static class Instantiator
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;
        private static readonly object Skip = new object();
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source.transform, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";

            Transform t = copy.transform;
            if (position.HasValue)
            {
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            else if (worldPositionStays)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
                t.SetParent(parent, true);
            }
            else
            {
                t.SetParent(parent, false);
            }
            if (copy.SceneHandle == 0 && (parent == null || parent.gameObject.SceneHandle != 0))
            {
                copy.MoveToScene(SceneManager.ActiveHandle);
            }
            if (copy.SceneHandle != 0)
            {
                EngineLoop.ActivateTree(t);
            }
            return map[original];
        }

        /// <summary>Builds the copy's objects, transforms and fresh components (no messages, in no scene).</summary>
        private static GameObject CopyTree(Transform source, Dictionary<Object, Object> map)
        {
            GameObject from = source.gameObject;
            GameObject go = new GameObject(from.name, source is RectTransform, 0);
            go.SetActiveSilently(from.activeSelf);
            go.layer = from.layer;
            go.tag = from.tag;
            go.transform.CopyLocalFrom(source);
            map[from] = go;
            map[source] = go.transform;
            foreach (Component c in from.Components)
            {
                if (c.IsDestroyed || c is Transform)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.GameObjectOwner = go;
                go.Components.Add(made);
                if (c is Behaviour b)
                {
                    ((Behaviour)made).SetEnabledSilently(b.enabled);
                }
                map[c] = made;
            }
            foreach (Transform child in source.Children)
            {
                GameObject childCopy = CopyTree(child, map);
                childCopy.transform.ParentTransform = go.transform;
                go.transform.Children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>Copies a ScriptableObject or another asset: a new instance with its fields copied.</summary>
        private static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            Object copy;
            if (type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null)
            {
                copy = (Object)Activator.CreateInstance(type, true);
            }
            else
            {
                copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
                copy.AssignNewInstanceId();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
            {
                Messages.Invoke(copy, "Awake");
                Messages.Invoke(copy, "OnEnable");
            }
            return copy;
        }

        /// <summary>The core types whose own fields are bookkeeping, not serialized data.</summary>
        private static bool IsCoreBase(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject) || type == typeof(Transform)
                || type == typeof(RectTransform) || type == typeof(GameObject) || type == typeof(object);
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            CopyFields(from, to, map, 0);
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && !IsCoreBase(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (!IsCopied(field))
                    {
                        continue;
                    }
                    object value = CopyValue(field.GetValue(from), map, depth + 1, field.DeclaringType.Assembly == EngineAssembly,
                        field.IsDefined(typeof(SerializeReference), true));
                    if (value != Skip)
                    {
                        field.SetValue(to, value);
                    }
                }
            }
        }

        /// <summary>
        /// The engine's rule for the game's fields (public or [SerializeField], of a serializable type); the
        /// stand-in's own engine types copy all their state but [NonSerialized], readonly and delegate fields.
        /// </summary>
        internal static bool IsCopied(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            if (field.DeclaringType.Assembly == EngineAssembly || field.IsDefined(typeof(SerializeReference), true))
            {
                return true;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        internal static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            if (type.Assembly == EngineAssembly)
            {
                return !typeof(Delegate).IsAssignableFrom(type);
            }
            return !type.IsAbstract && !type.IsInterface && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>));
        }

        /// <summary>A [SerializeReference] value is copied by its own type, whatever the field's type.</summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool engineField, bool managedReference = false)
        {
            if (value == null)
            {
                // A null value stays null in this stub, while Unity's serializer gives a null
                // field of a plain serializable class a new default instance in the copy.
                return null;
            }
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (depth > MaxDepth)
            {
                return Skip;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), map, depth + 1, engineField, managedReference);
                    copy.SetValue(element == Skip ? null : element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item = CopyValue(element, map, depth + 1, engineField, managedReference);
                    copy.Add(item == Skip ? null : item);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                if (!engineField)
                {
                    return Skip;
                }
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    copy[CopyValue(entry.Key, map, depth + 1, true)] = CopyValue(entry.Value, map, depth + 1, true);
                }
                return copy;
            }
            if (type.IsValueType && type.Assembly == EngineAssembly)
            {
                return value;
            }
            if (!engineField && !managedReference && type.Assembly != EngineAssembly && !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return Skip;
            }
            if (engineField && type.Assembly != EngineAssembly && !type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType)
            {
                return Skip;
            }
            object made = type.IsValueType || type.GetConstructor(Declared, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            CopyFields(value, made, map, depth);
            return made;
        }
    }
}
