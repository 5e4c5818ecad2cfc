// Stand-in for the Unity 4 engine: Resources reads the game's Resources/ folder (shipped beside the
// assemblies). A prefab is a JSON view of a GameObject hierarchy; another asset type given a JSON file gets
// its members from it; text files are TextAssets. Art that is missing comes back as a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        /// <summary>The folder read: the RESOURCES_PATH setting, else Resources/ beside the assemblies.</summary>
        public static string Root
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("RESOURCES_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>The same asset object for the same path and type, as Unity does.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object asset;
            if (!Loaded.TryGetValue(key, out asset) || !asset)
            {
                asset = Read(path, systemTypeInstance);
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                    Loaded[key] = asset;
                }
            }
            return asset;
        }

        private static Object Read(string path, Type type)
        {
            string basePath = Path.Combine(Root, path);
            if (File.Exists(basePath + ".json") && type != typeof(TextAsset))
            {
                JsonElement root = JsonDocument.Parse(File.ReadAllText(basePath + ".json")).RootElement;
                bool view = root.ValueKind == JsonValueKind.Object && (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _));
                if (type == typeof(GameObject) || (type == typeof(Object) && view))
                    return ViewLoader.Build(root);
                if (type != typeof(Object))
                {
                    Object filled = (Object)Activator.CreateInstance(type, true);
                    ViewLoader.Fill(filled, root, null);
                    return filled;
                }
            }
            foreach (string ext in new[] { ".txt", ".json", ".bytes", ".xml" })
            {
                if (File.Exists(basePath + ext) && type.IsAssignableFrom(typeof(TextAsset)))
                {
                    byte[] data = File.ReadAllBytes(basePath + ext);
                    return new TextAsset { bytes = data, text = System.Text.Encoding.UTF8.GetString(data) };
                }
            }
            // Where no file fits, this stub gives a placeholder for textures, materials, meshes,
            // shaders, sound clips and prefabs. Unity's Resources.Load returns null for a missing
            // asset, so a caller's null check on these types never fires here.
            return Placeholder(type);
        }

        // Missing art: a blank texture, a material showing one, an empty mesh, shader or sound clip, an empty prefab.
        internal static Object Placeholder(Type type)
        {
            if (typeof(Texture).IsAssignableFrom(type))
                return type == typeof(Cubemap) ? new Cubemap() : new Texture2D(1, 1);
            if (type == typeof(Material))
                return new Material { mainTexture = new Texture2D(1, 1) };
            if (type == typeof(Shader) || type == typeof(Mesh) || type == typeof(AudioClip))
                return (Object)Activator.CreateInstance(type, true);
            if (type == typeof(GameObject) || type == typeof(Object))
                return ViewLoader.Build(JsonDocument.Parse("{}").RootElement);
            return null;
        }
    }

    /// <summary>
    /// Builds a prefab from a JSON view: {"name", "active", "layer", "tag", "components": [{"type": name,
    /// member: value, ...}], "children": [...]}. Values: numbers, strings, enums by name, vectors/colours as
    /// arrays of their fields, objects for other structs/classes, arrays for arrays/lists; a GameObject or
    /// component is a path below the root ("" for the root) or else a prefab path; other assets a path in Resources.
    /// </summary>
    internal static class ViewLoader
    {
        public static GameObject Build(JsonElement root)
        {
            List<KeyValuePair<object, JsonElement>> pending = new List<KeyValuePair<object, JsonElement>>();
            GameObject go = Node(root, null, pending);
            foreach (KeyValuePair<object, JsonElement> p in pending)
                Fill(p.Key, p.Value, go);
            RemoveFromScene(go);
            return go;
        }

        private static void RemoveFromScene(GameObject go)
        {
            PlayerLoop.Objects.Remove(go);
            foreach (Transform child in go.transform)
                RemoveFromScene(child.gameObject);
        }

        private static GameObject Node(JsonElement node, Transform parent, List<KeyValuePair<object, JsonElement>> pending)
        {
            JsonElement e;
            GameObject go = new GameObject(node.TryGetProperty("name", out e) ? e.GetString() : "GameObject", false);
            go.transform.SetParentRaw(parent);
            if (node.TryGetProperty("active", out e))
                go.activeSelfValue = e.GetBoolean();
            if (node.TryGetProperty("layer", out e))
                go.layer = e.GetInt32();
            if (node.TryGetProperty("tag", out e))
                go.tag = e.GetString();
            if (node.TryGetProperty("components", out e))
                foreach (JsonElement c in e.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type t = PlayerLoop.FindType(typeName) ?? PlayerLoop.FindType("UnityEngine." + typeName);
                    if (t == null)
                        Debug.LogError("The referenced script (" + typeName + ") on " + go.name + " is missing!");
                    else
                        pending.Add(new KeyValuePair<object, JsonElement>(t == typeof(Transform) ? go.transform : go.AddComponentRaw(t), c));
                }
            if (node.TryGetProperty("children", out e))
                foreach (JsonElement child in e.EnumerateArray())
                    Node(child, go.transform, pending);
            return go;
        }

        /// <summary>Sets the target's public fields and properties (and [SerializeField] fields) named in the JSON object.</summary>
        public static void Fill(object target, JsonElement values, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // A JSON member with no matching field or writable property throws here. Unity's
            // deserializer quietly drops serialized data that no field takes.
            foreach (JsonProperty p in values.EnumerateObject())
            {
                if (p.Name == "type" && target is Component)
                    continue;
                FieldInfo f = null;
                PropertyInfo prop = null;
                for (Type t = target.GetType(); t != null && f == null && prop == null; t = t.BaseType)
                {
                    f = t.GetField(p.Name, flags | BindingFlags.DeclaredOnly);
                    // Public fields are written even when marked NonSerialized or readonly, and
                    // Unity's serializer writes neither of these. Private fields need
                    // SerializeField, as in Unity.
                    if (f != null && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        f = null;
                    if (f == null)
                        prop = t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                }
                // A serializable class the constructor already made is filled in place.
                object current = f != null && p.Value.ValueKind == JsonValueKind.Object && !f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType) ? f.GetValue(target) : null;
                if (current != null)
                    Fill(current, p.Value, root);
                else if (f != null)
                    f.SetValue(target, Convert(p.Value, f.FieldType, root));
                else if (prop != null && prop.CanWrite)
                    prop.SetValue(target, Convert(p.Value, prop.PropertyType, root));
                else
                    throw new ArgumentException(target.GetType().Name + " has no member " + p.Name + " to set");
            }
        }

        private static object Convert(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t == typeof(bool))
                return v.GetBoolean();
            if (t.IsPrimitive || t == typeof(decimal))
                return System.Convert.ChangeType(v.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t))
                return Reference(v.GetString(), t, root);
            if (v.ValueKind == JsonValueKind.Array && (t.IsArray || typeof(IList).IsAssignableFrom(t)))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<object> items = new List<object>();
                foreach (JsonElement item in v.EnumerateArray())
                    items.Add(Convert(item, element, root));
                IList list = t.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                    if (t.IsArray)
                        list[i] = items[i];
                    else
                        list.Add(items[i]);
                return list;
            }
            object value = Activator.CreateInstance(t, true);
            if (v.ValueKind == JsonValueKind.Array)
            {
                FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                    fields[i].SetValue(value, Convert(item, fields[i++].FieldType, root));
            }
            else
                Fill(value, v, root);
            return value;
        }

        private static Object Reference(string path, Type t, GameObject root)
        {
            bool sceneObject = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (!sceneObject)
                return Resources.Load(path, t);
            Transform found = root == null ? null : path == "" ? root.transform : root.transform.Find(path);
            GameObject go = found != null ? found.gameObject : null;
            if (go == null && File.Exists(Path.Combine(Resources.Root, path) + ".json"))
                go = Resources.Load(path, typeof(GameObject)) as GameObject;
            if (go == null)
                Debug.LogError("The view has no object at '" + path + "' and there is no prefab of that path.");
            return go == null || t == typeof(GameObject) ? go : go.GetComponent(t);
        }
    }
}
