// Stand-in for the Unity engine (UnityEngine.Transform): plain, runs the game's code headless.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 position
        {
            get { return (object)parentT != null ? parentT.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = (object)parentT != null ? parentT.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return (object)parentT != null ? parentT.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = (object)parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
        }

        public Vector3 lossyScale { get { return (object)parentT != null ? Vector3.Scale(parentT.lossyScale, m_LocalScale) : m_LocalScale; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return (object)parentT != null ? parentT.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (object)parentT != null ? parentT.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        static float Div(float a, float b) { return b != 0f ? a / b : 0f; }

        public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 o = InverseTransformPoint(Vector3.zero), x = InverseTransformPoint(Vector3.right) - o;
                Vector3 y = InverseTransformPoint(Vector3.up) - o, z = InverseTransformPoint(Vector3.forward) - o;
                return new Matrix4x4
                {
                    m00 = x.x, m01 = y.x, m02 = z.x, m03 = o.x,
                    m10 = x.y, m11 = y.y, m12 = z.y, m13 = o.y,
                    m20 = x.z, m21 = y.z, m22 = z.z, m23 = o.z
                };
            }
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while ((object)t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == parentT) return;
            if ((object)p != null && p.IsChildOf(this)) { Debug.LogError("Cannot set a transform's parent to itself or its child"); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if ((object)parentT != null) parentT.children.Remove(this);
            else EngineLoop.roots.Remove(go);
            parentT = p;
            if ((object)p != null) p.children.Add(this);
            else if (!go.destroyed) EngineLoop.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = (object)p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Lifecycle.Refresh(go);
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; (object)t != null; t = t.parentT)
                if ((object)t == p) return true;
            return false;
        }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here; Unity throws a
        /// UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (!c.destroyed && c.go.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal RectTransform ToRect()
        {
            var r = new RectTransform();
            r.go = go;
            r.m_LocalPosition = m_LocalPosition;
            r.m_LocalRotation = m_LocalRotation;
            r.m_LocalScale = m_LocalScale;
            r.parentT = parentT;
            r.children = children;
            if ((object)parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
            foreach (Transform c in children) c.parentT = r;
            go.comps[0] = r;
            EngineLoop.components[EngineLoop.components.IndexOf(this)] = r;
            destroyed = true;
            return r;
        }
    }
}
