// Stand-in for the Unity engine (UnityEngine): Object (null checks of destroyed objects, Instantiate as a
// deep clone of the object tree, Destroy, Find) and GameObject (components, activation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // Unity's serialization flags

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => EngineHost.Destroy(obj);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in Found(typeof(T))) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Found(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        static IEnumerable<Object> Found(Type type)
        {
            foreach (var go in EngineHost.s_Objects.ToArray())
            {
                if (!EngineHost.IsLive(go)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
            }
        }

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);

        // Clones the object tree and its components without the life cycle, copies the serialized fields
        // (references into the tree go to the clones), then wakes the clone if it is live.
        static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original is Component comp ? comp.gameObject : original as GameObject;
            if (src == null)
            {
                // Assets other than game objects get a shallow MemberwiseClone, whereas Unity
                // copies them through serialization, so arrays and lists here stay shared with the
                // original.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            root.name = src.name + "(Clone)";
            var t = root.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldStays) t.position = src.m_Transform.position;
            }
            if (EngineHost.IsLive(root) && !EngineHost.s_Loading) EngineHost.Propagate(root, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { m_ActiveSelf = src.m_ActiveSelf, tag = src.tag };
            if (src.m_Transform is RectTransform) go.MakeRect();
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)Create(c.GetType());
                n.m_GameObject = go;
                go.m_Components.Add(n);
                if (n is MonoBehaviour mb) EngineHost.s_Behaviours.Add(mb);
                map[c] = n;
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                var ct = CloneTree(child.m_GameObject, map).m_Transform;
                ct.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(ct);
            }
            return go;
        }

        internal static object Create(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static readonly object s_Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // The fields Unity would serialize: public or [SerializeField], not static, const, readonly or [NonSerialized].
        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map, depth);
                if (v != s_Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // Arrays of any rank are copied, while Unity serializes only one-dimensional arrays
            // and would not copy a multidimensional field.
            if (v is Array a)
            {
                var lengths = new int[a.Rank];
                for (int i = 0; i < a.Rank; i++) lengths[i] = a.GetLength(i);
                var r = Array.CreateInstance(t.GetElementType(), lengths);
                var idx = new int[a.Rank];
                for (int n = 0; n < a.Length; n++)
                {
                    var e = a.GetValue(idx);
                    var c = CopyValue(e, map, depth);
                    r.SetValue(c == s_Skip ? e : c, idx);
                    for (int d = a.Rank - 1; d >= 0 && ++idx[d] == lengths[d]; d--) idx[d] = 0;
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v)
                {
                    var c = CopyValue(e, map, depth);
                    l.Add(c == s_Skip ? e : c);
                }
                return l;
            }
            // Nested serializable classes are copied at most eight levels deep, while Unity's own
            // serialization depth limit is ten.
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && depth < 8 && !(v is Delegate)
                && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                var n = Create(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return s_Skip;
        }
        #endregion
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_PrefabRoot;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
            EngineHost.s_Objects.Add(this);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        internal bool isPrefab
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (t.m_GameObject.m_PrefabRoot) return true;
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = EngineHost.IsLive(this);
            m_ActiveSelf = value;
            if (was != EngineHost.IsLive(this) && !EngineHost.s_Loading) EngineHost.Propagate(this, !was);
        }

        #region components
        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components)
                if (c is T t && !c.m_Destroyed) list.Add(t);
            foreach (var child in go.m_Transform.m_Children) Collect(child.m_GameObject, list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too, unlike Unity's default, which returns only
            // components on active objects.
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) { MakeRect(); return m_Transform; }
            var c = (Component)Create(type);
            c.m_GameObject = this;
            if (c.NeedsRect) MakeRect();
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineHost.s_Behaviours.Add(mb);
                if (EngineHost.IsLive(this) && !EngineHost.s_Loading) EngineHost.Wake(mb);
            }
            return c;
        }

        // UI components live on a RectTransform, as in Unity: the Transform is replaced in place.
        internal void MakeRect()
        {
            var old = m_Transform;
            if (old is RectTransform) return;
            var r = new RectTransform
            {
                m_GameObject = this, m_Parent = old.m_Parent, m_Children = old.m_Children,
                m_LocalPosition = old.m_LocalPosition, m_LocalScale = old.m_LocalScale, m_LocalRotation = old.m_LocalRotation,
            };
            foreach (var c in r.m_Children) c.m_Parent = r;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
            m_Components[0] = r;
            m_Transform = r;
            old.m_Destroyed = true;
        }
        #endregion
    }
}
