// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object (identity, fake null, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;

        readonly int m_InstanceID = ++s_NextInstanceID;
        string m_Name = "";
        internal bool m_Destroyed;

        /// <summary>The object's name; a component shares its GameObject's name.</summary>
        public string name
        {
            // A destroyed object still returns its name in this stub, unlike Unity, which throws
            // MissingReferenceException when a destroyed object is accessed.
            get
            {
                var component = this as Component;
                return component != null && component.m_GameObject != null ? component.m_GameObject.name : m_Name;
            }
            set
            {
                var component = this as Component;
                if (component != null && component.m_GameObject != null)
                    component.m_GameObject.name = value;
                else
                    m_Name = value ?? "";
            }
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return CompareBaseObjects(this, (Object)other);
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        static bool CompareBaseObjects(Object x, Object y)
        {
            bool xNull = (object)x == null || x.m_Destroyed;
            bool yNull = (object)y == null || y.m_Destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        /// <summary>Destroys the object at the end of the current frame (OnDisable/OnDestroy then).</summary>
        public static void Destroy(Object obj)
        {
            Lifecycle.QueueDestroy(obj);
        }

        /// <summary>Keeps a root GameObject (or a component's root) across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad ignored: the object is not a root object.");
                return;
            }
            go.m_DontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, position, rotation);
        }

        /// <summary>The first live object of type T on an active GameObject of the scene (assets are never found).</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object found in Lifecycle.FindSceneObjects(typeof(T), false))
                return (T)found;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (Object found in Lifecycle.FindSceneObjects(typeof(T), false))
                result.Add((T)found);
            return result.ToArray();
        }
    }
}
