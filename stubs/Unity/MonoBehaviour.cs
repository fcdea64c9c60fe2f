// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour with coroutines,
// the yield instructions and the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        internal virtual bool NeedsRect => false;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        // Inverted so that a component made without its constructor starts enabled.
        [SerializeField] internal bool m_Disabled;

        public bool enabled
        {
            get => !m_Disabled;
            set
            {
                if (m_Disabled != value) return;
                m_Disabled = !value;
                if (!(this is MonoBehaviour mb) || !EngineHost.IsLive(m_GameObject) || EngineHost.s_Loading) return;
                if (value) EngineHost.Wake(mb); else EngineHost.Sleep(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledCalled;
        [NonSerialized] internal List<Coroutine> m_Coroutines;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!EngineHost.IsLive(m_GameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = this, m_Routine = routine };
            co.m_Stack.Push(routine);
            (m_Coroutines ?? (m_Coroutines = new List<Coroutine>())).Add(co);
            EngineHost.s_Coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (m_Coroutines == null || routine == null) return;
            foreach (var co in m_Coroutines.ToArray())
                if (co.m_Routine == routine) co.Stop();
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopAllCoroutines()
        {
            if (m_Coroutines == null) return;
            foreach (var co in m_Coroutines.ToArray()) co.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // A yielded IEnumerator runs nested; a yielded Coroutine is waited for; anything else waits a frame.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        Coroutine m_Wait;
        double m_Until;

        internal void Stop()
        {
            m_Done = true;
            m_Stack.Clear();
            m_Owner.m_Coroutines?.Remove(this);
        }

        // Runs once a frame, after Update.
        internal void Tick()
        {
            if (m_Done || (m_Wait != null && !m_Wait.m_Done) || EngineHost.s_Time + 1e-5 < m_Until) return;
            Advance();
        }

        internal void Advance()
        {
            m_Wait = null;
            m_Until = 0;
            while (!m_Done)
            {
                if (m_Stack.Count == 0) { Stop(); return; }
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!moved) { m_Stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                // The wait counts the simulated clock with no time scale, since this stub has no
                // Time.timeScale to slow or pause it as Unity does.
                if (y is WaitForSeconds s) m_Until = EngineHost.s_Time + s.m_Seconds;
                m_Wait = y as Coroutine;
                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
