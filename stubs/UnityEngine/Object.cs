// Stand-in for the Unity 4 engine (UnityEngine.Object): names, destruction and cloning of scene objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        private readonly int _instanceId = ++s_nextId;
        private string _name = "";
        internal bool destroyed;

        // A component's name is its GameObject's.
        public string name
        {
            get { Component c = this as Component; return c != null && c.gameObjectRef != null ? c.gameObjectRef.name : _name; }
            set
            {
                Component c = this as Component;
                if (c != null && c.gameObjectRef != null)
                    c.gameObjectRef.name = value;
                else
                    _name = value ?? "";
            }
        }

        public HideFlags hideFlags { get; set; }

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
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!obj)
                return;
            if (t > 0f)
                PlayerLoop.DestroyLater(obj, t);
            else
                PlayerLoop.MarkDestroyed(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
                return;
            PlayerLoop.MarkDestroyed(obj);
            PlayerLoop.FlushDestroyed();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in PlayerLoop.Objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = 13
    }

    /// <summary>Clones a GameObject hierarchy (or a component's) and remaps references inside it.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : original as GameObject;
            if (source == null)
                return CloneAsset(original);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            copy.AwakeTree();
            return comp != null ? (Object)map[comp] : copy;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform;
            t.SetParentRaw(parent);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                map[c] = copy.AddComponentRaw(c.GetType());
            }
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, t, map);
            return copy;
        }

        /// <summary>Each copy gets its own array (as Unity copies serialized arrays), its references remapped.</summary>
        private static Array CopyArray(Array array, Dictionary<object, object> map)
        {
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
            {
                object mapped;
                object item = copy.GetValue(i);
                if (item != null && map.TryGetValue(item, out mapped))
                    copy.SetValue(mapped, i);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Like Unity, a script's clone gets only its serialized fields; the rest start afresh.
                    if (from is MonoBehaviour && (f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
                        continue;
                    object value = f.GetValue(from);
                    object mapped;
                    if (value != null && map.TryGetValue(value, out mapped))
                        value = mapped;
                    else if (value is Array)
                        value = CopyArray((Array)value, map);
                    f.SetValue(to, value);
                }
            }
            if (from is Behaviour)
                ((Behaviour)to).enabled = ((Behaviour)from).enabled;
        }
    }
}
