// Stand-in for the Unity engine (UnityEngine): the object registry and MonoBehaviour message dispatch (Awake, OnEnable, Start, ..., OnDestroy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;
        }

        internal static readonly List<GameObject> s_SceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();
        internal static int s_CreatingAssets;
        internal static int s_DeferDepth;
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

        internal static Messages MessagesOf(Type type)
        {
            Messages m;
            if (s_Messages.TryGetValue(type, out m))
                return m;
            m = new Messages
            {
                Awake = Find(type, "Awake"),
                OnEnable = Find(type, "OnEnable"),
                Start = Find(type, "Start"),
                FixedUpdate = Find(type, "FixedUpdate"),
                Update = Find(type, "Update"),
                LateUpdate = Find(type, "LateUpdate"),
                OnDisable = Find(type, "OnDisable"),
                OnDestroy = Find(type, "OnDestroy"),
            };
            s_Messages[type] = m;
            return m;
        }

        static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null)
                    return m;
            }
            return null;
        }

        /// <summary>Calls a message; an exception is logged (as Unity does) and does not stop the frame.</summary>
        internal static object Call(MonoBehaviour target, MethodInfo message)
        {
            if (message == null)
                return null;
            try
            {
                return message.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void AwakeAndEnable(MonoBehaviour mono)
        {
            if (mono.m_Destroyed || !mono.m_GameObject.activeInHierarchy)
                return;
            if (s_DeferDepth > 0)
            {
                if (!s_Deferred.Contains(mono))
                    s_Deferred.Add(mono);
                return;
            }
            Messages m = MessagesOf(mono.GetType());
            if (!mono.m_Awoken)
            {
                mono.m_Awoken = true;
                Call(mono, m.Awake);
            }
            if (!mono.m_Destroyed && mono.enabled && !mono.m_EnableCalled && mono.m_GameObject.activeInHierarchy)
            {
                mono.m_EnableCalled = true;
                Call(mono, m.OnEnable);
            }
        }

        internal static void Disable(MonoBehaviour mono)
        {
            if (!mono.m_EnableCalled)
                return;
            mono.m_EnableCalled = false;
            Call(mono, MessagesOf(mono.GetType()).OnDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mono)
        {
            if (mono.m_Destroyed || mono.m_GameObject == null || mono.m_GameObject.m_IsAsset)
                return;
            if (mono.enabled)
                AwakeAndEnable(mono);
            else
                Disable(mono);
        }

        /// <summary>The GameObject and the descendants whose own active flags are set (i.e. active when the root is).</summary>
        static List<GameObject> ActiveSubtree(GameObject root)
        {
            var list = new List<GameObject>();
            AddSubtree(root, list, true);
            return list;
        }

        internal static void AddSubtree(GameObject go, List<GameObject> list, bool activeOnly)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                if (!activeOnly || child.m_GameObject.m_ActiveSelf)
                    AddSubtree(child.m_GameObject, list, activeOnly);
        }

        /// <summary>The root has just become active in the hierarchy.</summary>
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in ActiveSubtree(root))
                foreach (Component c in go.m_Components.ToArray())
                {
                    var mono = c as MonoBehaviour;
                    if (mono != null)
                        AwakeAndEnable(mono);
                }
        }

        /// <summary>The root has just become inactive in the hierarchy.</summary>
        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in ActiveSubtree(root))
                foreach (Component c in go.m_Components.ToArray())
                {
                    var mono = c as MonoBehaviour;
                    if (mono == null)
                        continue;
                    Disable(mono);
                    Coroutines.StopAll(mono);
                }
        }

        internal static void FlushDeferred()
        {
            while (s_DeferDepth == 0 && s_Deferred.Count > 0)
            {
                MonoBehaviour[] batch = s_Deferred.ToArray();
                s_Deferred.Clear();
                foreach (MonoBehaviour mono in batch)
                    AwakeAndEnable(mono);
            }
        }

        internal static bool IsAsset(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.m_GameObject;
            return go != null && go.m_IsAsset;
        }

        internal static void QueueDestroy(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
                return;
            if (IsAsset(obj))
            {
                Debug.LogError("Destroy refused: a loaded asset is not a scene object.");
                return;
            }
            if (!s_PendingDestroy.Contains(obj))
                s_PendingDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroy refused: the Transform of '" + obj.name + "' goes with its GameObject.");
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                var mono = component as MonoBehaviour;
                if (mono != null)
                {
                    Disable(mono);
                    Coroutines.StopAll(mono);
                    if (mono.m_Awoken)
                        Call(mono, MessagesOf(mono.GetType()).OnDestroy);
                }
                component.m_GameObject.m_Components.Remove(component);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject root)
        {
            if (!root.m_IsAsset && root.activeInHierarchy)
                Deactivate(root);
            var all = new List<GameObject>();
            AddSubtree(root, all, false);
            foreach (GameObject go in all)
                foreach (Component c in go.m_Components.ToArray())
                {
                    var mono = c as MonoBehaviour;
                    if (mono != null && mono.m_Awoken && !mono.m_Destroyed)
                        Call(mono, MessagesOf(mono.GetType()).OnDestroy);
                }
            Transform parent = root.m_Transform.m_Parent;
            if (parent != null)
                parent.m_Children.Remove(root.m_Transform);
            foreach (GameObject go in all)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    var mono = c as MonoBehaviour;
                    if (mono != null)
                        Coroutines.StopAll(mono);
                }
            }
        }

        /// <summary>Live scene objects of a type: GameObjects and their components, in creation order.</summary>
        internal static IEnumerable<Object> FindSceneObjects(Type type, bool includeInactive)
        {
            for (int i = 0; i < s_SceneObjects.Count; i++)
            {
                GameObject go = s_SceneObjects[i];
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy))
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        internal static void Compact()
        {
            s_SceneObjects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(mono => mono.m_Destroyed);
        }
    }
}
