// Stand-in for the Unity engine (UnityEngine): Instantiate, cloning GameObject hierarchies and other objects the Unity way.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>Fresh objects get the original's serialized fields (references inside the clone remapped), then Awake/OnEnable.</summary>
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("Instantiate needs an object to copy.");
            var map = new Dictionary<Object, Object>();
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)Serializer.New(original.GetType());
                map[original] = copy;
                Serializer.CopyFields(original, copy, map);
                Serializer.ApplyDefaults(copy);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneNode(sourceRoot, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                Serializer.CopyFields(pair.Key, pair.Value, map);
                Serializer.ApplyDefaults(pair.Value);
            }
            root.name = sourceRoot.name + "(Clone)";
            Transform source = sourceRoot.m_Transform, t = root.m_Transform;
            if (parent != null && !worldPositionStays)
            {
                t.Reparent(parent, false);
            }
            else
            {
                t.m_LocalPosition = position ?? source.position;
                t.m_LocalRotation = rotation ?? source.rotation;
                if (parent != null)
                    t.Reparent(parent, true);
            }
            if (!root.m_IsAsset && root.activeInHierarchy)
                Lifecycle.Activate(root);
            return map[original];
        }

        static GameObject CloneNode(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var clone = new GameObject(source.name, source.m_Transform.GetType());
            clone.m_ActiveSelf = source.m_ActiveSelf;
            Transform from = source.m_Transform, to = clone.m_Transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            map[source] = clone;
            map[from] = to;
            foreach (Component component in source.m_Components)
            {
                if (component is Transform || component.m_Destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in from.m_Children)
            {
                GameObject childClone = CloneNode(child.m_GameObject, map, pairs);
                childClone.m_Transform.m_Parent = to;
                to.m_Children.Add(childClone.m_Transform);
            }
            return clone;
        }
    }
}
