// Stand-in for the Unity engine: the loader of prefab (and ScriptableObject asset) JSON files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Builds a GameObject tree from the prefab JSON format: name, active, layer, tag, rectTransform,
    /// position/rotation/scale, the RectTransform values, components by type name with their serialized
    /// fields, and children. Field values may refer to objects of the same tree ({"ref": path}) or to other
    /// resources ({"resource": path}).
    /// </summary>
    internal static class PrefabLoader
    {
        private sealed class PendingFields
        {
            internal object Target;
            internal JObject Fields;
        }

        /// <summary>Builds the tree in the given scene (0: a prefab asset in no scene); no messages are sent.</summary>
        internal static GameObject Build(string json, int sceneHandle)
        {
            JObject root = JObject.Parse(json);
            List<PendingFields> pending = new List<PendingFields>();
            GameObject go = BuildNode(root, null, sceneHandle, pending);
            foreach (PendingFields p in pending)
            {
                SetFields(p.Target, p.Fields, go);
            }
            return go;
        }

        /// <summary>Builds a ScriptableObject asset: {"type": "Full.Name", "fields": {...}}.</summary>
        internal static ScriptableObject BuildAsset(string json)
        {
            JObject root = JObject.Parse(json);
            Type type = TypeFinder.Find((string)root["type"]);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Asset type not found: " + root["type"]);
                return null;
            }
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.FillDefaults(asset);
            if (root["fields"] is JObject fields)
            {
                SetFields(asset, fields, null);
            }
            Messages.Invoke(asset, "Awake");
            Messages.Invoke(asset, "OnEnable");
            return asset;
        }

        private static GameObject BuildNode(JObject node, Transform parent, int sceneHandle, List<PendingFields> pending)
        {
            bool rect = (bool?)node["rectTransform"] ?? (node["anchorMin"] != null || node["anchorMax"] != null
                || node["pivot"] != null || node["sizeDelta"] != null || node["anchoredPosition"] != null);
            GameObject go = new GameObject((string)node["name"] ?? "GameObject", rect, sceneHandle);
            go.SetActiveSilently((bool?)node["active"] ?? true);
            go.layer = (int?)node["layer"] ?? 0;
            go.tag = (string)node["tag"] ?? "Untagged";
            Transform t = go.transform;
            if (parent != null)
            {
                t.ParentTransform = parent;
                parent.Children.Add(t);
            }
            if (t is RectTransform rt)
            {
                if (node["anchorMin"] != null)
                {
                    rt.anchorMin = (Vector2)ConvertToken(node["anchorMin"], typeof(Vector2), null);
                }
                if (node["anchorMax"] != null)
                {
                    rt.anchorMax = (Vector2)ConvertToken(node["anchorMax"], typeof(Vector2), null);
                }
                if (node["pivot"] != null)
                {
                    rt.pivot = (Vector2)ConvertToken(node["pivot"], typeof(Vector2), null);
                }
                if (node["sizeDelta"] != null)
                {
                    rt.sizeDelta = (Vector2)ConvertToken(node["sizeDelta"], typeof(Vector2), null);
                }
                if (node["anchoredPosition"] != null)
                {
                    rt.anchoredPosition = (Vector2)ConvertToken(node["anchoredPosition"], typeof(Vector2), null);
                }
            }
            if (node["position"] != null)
            {
                t.localPosition = (Vector3)ConvertToken(node["position"], typeof(Vector3), null);
            }
            if (node["rotation"] != null)
            {
                t.localRotation = (Quaternion)ConvertToken(node["rotation"], typeof(Quaternion), null);
            }
            if (node["scale"] != null)
            {
                t.localScale = (Vector3)ConvertToken(node["scale"], typeof(Vector3), null);
            }
            if (node["components"] is JArray components)
            {
                foreach (JToken entry in components)
                {
                    string typeName = (string)entry["type"];
                    Type type = typeName == null ? null : TypeFinder.Find(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                    {
                        Debug.LogError("Prefab '" + go.name + "': component type not found: " + typeName);
                        continue;
                    }
                    Component c;
                    if (typeof(Transform).IsAssignableFrom(type))
                    {
                        c = t;
                    }
                    else
                    {
                        c = (Component)Activator.CreateInstance(type, true);
                        SerializedFields.FillDefaults(c);
                        c.GameObjectOwner = go;
                        go.Components.Add(c);
                    }
                    if (c is Behaviour b && entry["enabled"] != null)
                    {
                        b.SetEnabledSilently((bool)entry["enabled"]);
                    }
                    else if (entry["enabled"] != null)
                    {
                        // Colliders and renderers are not behaviours but have the switch too.
                        c.GetType().GetProperty("enabled")?.SetValue(c, (bool)entry["enabled"]);
                    }
                    if (entry["fields"] is JObject fields)
                    {
                        PendingFields p = new PendingFields();
                        p.Target = c;
                        p.Fields = fields;
                        pending.Add(p);
                    }
                }
            }
            if (node["children"] is JArray children)
            {
                foreach (JToken child in children)
                {
                    BuildNode((JObject)child, t, sceneHandle, pending);
                }
            }
            return go;
        }

        /// <summary>Sets each named field (type and bases, any visibility) from its JSON value.</summary>
        private static void SetFields(object target, JObject fields, GameObject root)
        {
            foreach (KeyValuePair<string, JToken> pair in fields)
            {
                FieldInfo field = SerializedFields.FindField(target.GetType(), pair.Key);
                if (field == null)
                {
                    Debug.LogWarning(target.GetType().FullName + " has no field '" + pair.Key + "'");
                    continue;
                }
                field.SetValue(target, ConvertToken(pair.Value, field.FieldType, root));
            }
        }

        /// <summary>Turns a JSON value into a value of the given type, as the engine's loader does.</summary>
        internal static object ConvertToken(JToken token, Type type, GameObject root)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (token is JObject obj && (obj["ref"] != null || obj["resource"] != null))
            {
                return obj["ref"] != null ? ResolveRef(obj, type, root) : Resources.Load((string)obj["resource"], type);
            }
            if (type == typeof(string))
            {
                return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
            }
            if (type.IsEnum)
            {
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (long)token);
            }
            if (type.IsPrimitive)
            {
                return token.ToObject(type);
            }
            if (type == typeof(Quaternion) && token is JArray euler && euler.Count == 3)
            {
                return Quaternion.Euler((float)euler[0], (float)euler[1], (float)euler[2]);
            }
            if (type.IsArray && token is JArray items)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(ConvertToken(items[i], elementType, root), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && token is JArray listItems)
            {
                Type elementType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in listItems)
                {
                    list.Add(ConvertToken(item, elementType, root));
                }
                return list;
            }
            if (type.IsValueType && token is JArray numbers)
            {
                object made = FromNumbers(type, numbers);
                if (made != null)
                {
                    return made;
                }
            }
            if (token is JObject typed && typed["$type"] != null)
            {
                // A [SerializeReference] value names its own type.
                Type concrete = TypeFinder.Find((string)typed["$type"]);
                if (concrete != null && type.IsAssignableFrom(concrete))
                {
                    JObject rest = (JObject)typed.DeepClone();
                    rest.Remove("$type");
                    return ConvertToken(rest, concrete, root);
                }
            }
            if (token is JObject values && !typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                object made = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                    ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)
                    : Activator.CreateInstance(type, true);
                SetFields(made, values, root);
                return made;
            }
            return token.ToObject(type);
        }

        /// <summary>A struct from an array of numbers through its constructor of that many number parameters.</summary>
        private static object FromNumbers(Type type, JArray numbers)
        {
            foreach (ConstructorInfo ctor in type.GetConstructors())
            {
                ParameterInfo[] parameters = ctor.GetParameters();
                if (parameters.Length != numbers.Count)
                {
                    continue;
                }
                bool numeric = true;
                object[] args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length && numeric; i++)
                {
                    Type p = parameters[i].ParameterType;
                    numeric = p.IsPrimitive && p != typeof(bool) && p != typeof(char);
                    if (numeric)
                    {
                        args[i] = Convert.ChangeType((double)numbers[i], p, CultureInfo.InvariantCulture);
                    }
                }
                if (numeric)
                {
                    return ctor.Invoke(args);
                }
            }
            return null;
        }

        /// <summary>{"ref": "path/from/root", "component": "Type"}: an object of the same tree.</summary>
        private static object ResolveRef(JObject reference, Type type, GameObject root)
        {
            string path = (string)reference["ref"];
            if (root == null)
            {
                Debug.LogError("A reference to '" + path + "' outside a prefab tree");
                return null;
            }
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null)
            {
                Debug.LogError("Prefab '" + root.name + "': no object at '" + path + "'");
                return null;
            }
            string componentName = (string)reference["component"];
            if (componentName != null)
            {
                Type componentType = TypeFinder.Find(componentName);
                return componentType == null ? null : t.gameObject.GetComponent(componentType);
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                return t.gameObject;
            }
            if (type == typeof(Transform))
            {
                return t;
            }
            return t.gameObject.GetComponent(type);
        }
    }
}
