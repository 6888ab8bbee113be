// Stand-in for Unity's Transform and RectTransform: the hierarchy (parent, children, Find, siblings) and plain local/world placement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        protected Transform() { }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while ((object)t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds"); return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
        /// <summary>
        /// Nothing in this stub sets hasChanged, unlike Unity, which sets it to true whenever the
        /// position, rotation or scale changes.
        /// </summary>
        public bool hasChanged { get; set; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)m_Parent) return;
            for (var t = p; (object)t != null; t = t.m_Parent) if ((object)t == this) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool was = m_GameObject.activeInHierarchy;
            if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if ((object)p != null) { p.m_Children.Add(this); if (p.m_GameObject.isTemplate != m_GameObject.isTemplate) Engine.SetTemplate(m_GameObject, p.m_GameObject.isTemplate); }
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = (object)p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool now = m_GameObject.activeInHierarchy;
            if (was != now) Engine.HierarchyActivationChanged(m_GameObject, now);
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.m_Children) if (Alive(c) && c.m_GameObject.m_Name == part) { next = c; break; }
                if ((object)next == null) return null;
                cur = next;
            }
            return cur;
        }
        public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p) { for (var t = this; (object)t != null; t = t.m_Parent) if ((object)t == (object)p) return true; return false; }
        public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.SetParent(null); }

        public int GetSiblingIndex() { return (object)m_Parent == null ? Engine.RootIndex(this) : m_Parent.m_Children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, unlike Unity, which reorders root objects within
            // their scene.
            if ((object)m_Parent == null) return;
            var l = m_Parent.m_Children; l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        /// <summary>
        /// Scales multiply axis by axis and parent rotation is not taken into account, unlike
        /// Unity, whose lossyScale reflects rotated parents.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                var s = m_LocalScale;
                for (var t = m_Parent; (object)t != null; t = t.m_Parent) s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
                return s;
            }
        }
        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Vector3 TransformPoint(Vector3 p)
        {
            var s = lossyScale;
            return position + rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
        public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space relativeTo) { position = position + (relativeTo == Space.Self ? TransformDirection(t) : t); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);

        RectTransform() { }

        /// <summary>
        /// The anchored position is just the local position here, with anchors and pivot ignored,
        /// unlike Unity, which measures it from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 offsetMin
        {
            get { return new Vector2(anchoredPosition.x - m_SizeDelta.x * m_Pivot.x, anchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
            set { var d = value - offsetMin; m_SizeDelta = m_SizeDelta - d; anchoredPosition = anchoredPosition + new Vector2(d.x * (1f - m_Pivot.x), d.y * (1f - m_Pivot.y)); }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(anchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), anchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set { var d = value - offsetMax; m_SizeDelta = m_SizeDelta + d; anchoredPosition = anchoredPosition + new Vector2(d.x * m_Pivot.x, d.y * m_Pivot.y); }
        }
        /// <summary>
        /// The size is sizeDelta alone, unlike Unity, which adds the parent's size times the spread
        /// between anchorMin and anchorMax.
        /// </summary>
        public Rect rect { get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) m_SizeDelta = new Vector2(size, m_SizeDelta.y); else m_SizeDelta = new Vector2(m_SizeDelta.x, size);
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            // The inset is ignored and the anchors stay where they are, unlike Unity, which moves
            // the anchors to that edge and places the rect inset from it.
            SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
        public void ForceUpdateRectTransforms() { }
    }

    public class UnityException : Exception { public UnityException() { } public UnityException(string m) : base(m) { } }
}
