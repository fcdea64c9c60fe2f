// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform. The object tree keeps parent
// and children; position = parent position + parent scale * local position (rotation is kept, not applied).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [System.NonSerialized] internal Transform m_Parent;
        [System.NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            set
            {
                if (m_Parent == null) { m_LocalPosition = value; return; }
                Vector3 s = m_Parent.lossyScale, d = value - m_Parent.position;
                m_LocalPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => m_Parent; set => SetParent(value, true); }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (var t = parent; t != null; t = t.m_Parent)
                if (t == this) return;
            var world = position;
            bool was = EngineHost.IsLive(m_GameObject);
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            // Only the world position is restored here. Unity also keeps the world rotation and
            // scale by changing the local ones, while this stub leaves localScale alone, so
            // lossyScale shifts under a scaled parent.
            if (worldPositionStays) position = world;
            if (was != EngineHost.IsLive(m_GameObject) && !EngineHost.s_Loading) EngineHost.Propagate(m_GameObject, !was);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            // Unity measures this from the anchors; this stub always reads and writes
            // localPosition x and y.
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
    }
}
