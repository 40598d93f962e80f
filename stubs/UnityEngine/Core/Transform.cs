// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (hierarchy, simple position/rotation/scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>World position = parent position + local position scaled by the parent's scale; rotation does not move children.</summary>
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
        internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        protected Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An out-of-range index throws the List's ArgumentOutOfRangeException here, whereas
            // Unity throws a UnityException.
            return m_Children[index];
        }

        /// <summary>The child at a "Child/Grandchild" path of names, or null.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform child in current.m_Children)
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// This is internal here but public in Unity, and it is computed as the plain per-axis
        /// product of the local scales up the parent chain.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Mul(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            // Unity also rotates the local offset by the parent's rotation. This stub only scales
            // it by the parent's scale and adds the parent's position, so rotating a parent moves
            // none of its children.
            get { return m_Parent == null ? m_LocalPosition : Add(m_Parent.position, Mul(m_Parent.lossyScale, m_LocalPosition)); }
            set { m_LocalPosition = m_Parent == null ? value : Div(Sub(value, m_Parent.position), m_Parent.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : QMul(m_Parent.rotation, m_LocalRotation); }
            set { m_LocalRotation = m_Parent == null ? value : QMul(QInverse(m_Parent.rotation), value); }
        }

        public Vector3 forward
        {
            get { return QRotate(rotation, new Vector3(0f, 0f, 1f)); }
        }

        public Vector3 right
        {
            get { return QRotate(rotation, new Vector3(1f, 0f, 0f)); }
        }

        public Vector3 up
        {
            get { return QRotate(rotation, new Vector3(0f, 1f, 0f)); }
        }

        /// <summary>Rotates by Euler angles (degrees) in local space.</summary>
        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = QMul(m_LocalRotation, QEuler(eulers));
        }

        /// <summary>Moves along the transform's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position = Add(position, QRotate(rotation, translation));
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t.m_Parent)
                if (t == this)
                {
                    Debug.LogError("SetParent: a transform cannot be parented under itself.");
                    return;
                }
            bool wasActive = m_GameObject.activeInHierarchy;
            Reparent(parent, worldPositionStays);
            bool isActive = m_GameObject.activeInHierarchy;
            if (m_GameObject.m_IsAsset || wasActive == isActive)
                return;
            if (isActive)
                Lifecycle.Activate(m_GameObject);
            else
                Lifecycle.Deactivate(m_GameObject);
        }

        /// <summary>Links under the new parent without any message.</summary>
        internal void Reparent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                m_GameObject.m_DontDestroyOnLoad = false;
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = parent == null ? worldScale : Div(worldScale, parent.lossyScale);
            }
        }

        static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        static Vector3 Sub(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        static Quaternion QMul(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        static Quaternion QInverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f)
                return new Quaternion(0f, 0f, 0f, 1f);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static Vector3 QRotate(Quaternion q, Vector3 v)
        {
            Quaternion r = QMul(QMul(q, new Quaternion(v.x, v.y, v.z, 0f)), QInverse(q));
            return new Vector3(r.x, r.y, r.z);
        }

        // Unity's Euler order: around Z, then X, then Y.
        static Quaternion QEuler(Vector3 degrees)
        {
            const float toHalfRad = (float)(Math.PI / 360.0);
            Quaternion qx = new Quaternion((float)Math.Sin(degrees.x * toHalfRad), 0f, 0f, (float)Math.Cos(degrees.x * toHalfRad));
            Quaternion qy = new Quaternion(0f, (float)Math.Sin(degrees.y * toHalfRad), 0f, (float)Math.Cos(degrees.y * toHalfRad));
            Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(degrees.z * toHalfRad), (float)Math.Cos(degrees.z * toHalfRad));
            return QMul(QMul(qy, qx), qz);
        }
    }

    /// <summary>
    /// In this stub RectTransform adds nothing to Transform, whereas Unity's RectTransform has
    /// anchors, a pivot, sizeDelta and rect.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        RectTransform()
        {
        }
    }
}
