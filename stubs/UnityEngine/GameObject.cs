// Stand-in for the Unity 4 engine: GameObject, the holder of components in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        private Transform _transform;

        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted and kept as the tag; Unity throws when a tag that is not defined
        /// in the project's tag list is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool awake)
        {
            this.name = name;
            _transform = new Transform();
            _transform.gameObjectRef = this;
            components.Add(_transform);
            PlayerLoop.Objects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue)
                        return false;
                return true;
            }
        }

        // Unity 4 kept the old name; it reads as activeInHierarchy and sets the whole tree.
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActiveRecursively(value); }
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in _transform)
                child.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
                PropagateActive(isActive);
        }

        internal void PropagateActive(bool isActive)
        {
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed)
                    continue;
                if (isActive)
                {
                    b.AwakeOnce();
                    if (b.enabled)
                        PlayerLoop.Call(b, "OnEnable");
                }
                else if (b.enabled)
                {
                    PlayerLoop.Call(b, "OnDisable");
                    MonoBehaviour mb = b as MonoBehaviour;
                    if (mb != null)
                        mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in _transform)
                if (child.gameObject.activeSelfValue)
                    child.gameObject.PropagateActive(isActive);
        }

        internal void AwakeTree()
        {
            if (activeInHierarchy)
                PropagateActive(true);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
            Component c = AddComponentRaw(componentType);
            Behaviour b = c as Behaviour;
            if (b != null && activeInHierarchy)
            {
                b.AwakeOnce();
                if (b.enabled)
                    PlayerLoop.Call(b, "OnEnable");
            }
            return c;
        }

        public Component AddComponent(string className)
        {
            Type t = PlayerLoop.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        internal Component AddComponentRaw(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectRef = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return GetComponent(typeof(T)) as T;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == type)
                    return c;
            return null;
        }

        public T[] GetComponents<T>() where T : class
        {
            return Array.ConvertAll(GetComponents(typeof(T)), c => c as T);
        }

        public Component[] GetComponents(Type type)
        {
            return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return GetComponentInChildren(typeof(T)) as T;
        }

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type, false);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => c as T);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }

        private void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in _transform)
                child.gameObject.Collect(type, includeInactive, found);
        }

        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false in this stub, unlike
        /// Unity, which throws for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    received |= PlayerLoop.CallWithArg((MonoBehaviour)c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        /// <summary>
        /// The options argument is ignored, so no "has no receiver" error is ever logged; Unity's
        /// BroadcastMessage with RequireReceiver logs an error when no component in the tree
        /// receives the message.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy)
                return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in _transform)
                child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.Objects)
                if (!go.destroyed && go.activeInHierarchy && (go.name == name || go.transform.GetPath() == name.TrimStart('/')))
                    return go;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, while Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.Objects.FindAll(go => !go.destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
