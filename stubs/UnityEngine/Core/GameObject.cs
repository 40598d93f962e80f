// Stand-in for the Unity engine (UnityEngine): GameObject (components, active state, hierarchy searches).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        /// <summary>A Transform subtype among the types (RectTransform) becomes the object's transform; the others are added.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsAsset = Lifecycle.s_CreatingAssets > 0;
            Type transformType = typeof(Transform);
            foreach (Type type in components)
                if (typeof(Transform).IsAssignableFrom(type))
                    transformType = type;
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            if (!m_IsAsset)
                Lifecycle.s_SceneObjects.Add(this);
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        /// <summary>Activation wakes/enables the behaviours below; deactivation disables them and stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            bool parentActive = m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy;
            m_ActiveSelf = value;
            if (!parentActive || m_IsAsset)
                return;
            if (value)
                Lifecycle.Activate(this);
            else
                Lifecycle.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a new component (serialization defaults applied); Awake/OnEnable at once on an active scene object.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract
                || typeof(Transform).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + componentType);
                return null;
            }
            // Unity's AddComponent also adds any components that the type names in a
            // [RequireComponent] attribute. This stub creates and attaches only the requested
            // type.
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            Serializer.ApplyDefaults(component);
            var mono = component as MonoBehaviour;
            if (mono != null && !m_IsAsset && activeInHierarchy)
                Lifecycle.AwakeAndEnable(mono);
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            var mono = component as MonoBehaviour;
            if (mono != null && !m_IsAsset)
                Lifecycle.s_Behaviours.Add(mono);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            Collect(this, typeof(T), result);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(this, typeof(T), includeInactive, result, true);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(this, typeof(T), includeInactive, result, false);
            return result.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = m_Transform; t != null && result.Count == 0; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy)
                    Collect(t.m_GameObject, typeof(T), result);
            return result.Count > 0 ? result[0] : default(T);
        }

        static void Collect<T>(GameObject go, Type type, List<T> result)
        {
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    result.Add((T)(object)c);
        }

        static bool CollectInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> result, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return false;
            Collect(go, type, result);
            if (firstOnly && result.Count > 0)
                return true;
            foreach (Transform child in go.m_Transform.m_Children)
                if (CollectInChildren(child.m_GameObject, type, includeInactive, result, firstOnly))
                    return true;
            return false;
        }

        /// <summary>The active scene GameObject with this name (or "Root/Child" path).</summary>
        public static GameObject Find(string name)
        {
            // A name that begins with '/' gives null in this stub, because slash is 0 and neither
            // branch matches. Unity reads such a name as a path that starts at a root object, so
            // "/Root" finds the root named Root.
            int slash = name.IndexOf('/');
            foreach (GameObject go in Lifecycle.s_SceneObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                    continue;
                if (slash < 0 && go.name == name)
                    return go;
                if (slash > 0 && go.m_Transform.m_Parent == null && go.name == name.Substring(0, slash))
                {
                    Transform t = go.m_Transform.Find(name.Substring(slash + 1));
                    if (t != null && t.m_GameObject.activeInHierarchy)
                        return t.m_GameObject;
                }
            }
            return null;
        }
    }
}
