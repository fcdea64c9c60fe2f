// Stand-in for DOTween (DG.Tweening): transform tweens and sequences that run linearly on the engine
// stand-in's clock (updated each frame by EngineHost.Step).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween { s_Tweens.Add(t); return t; }

        internal static void UpdateAll(float dt)
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (t.m_Killed || t.m_Nested) continue;
                if (t.m_Target is Object o && o == null) { t.m_Killed = true; continue; }
                if (t.Tick(dt))
                {
                    t.m_Killed = true;
                    if (t.m_OnComplete == null) continue;
                    try { t.m_OnComplete(); }
                    catch (System.Exception e) { Debug.LogException(e); }
                }
            }
            s_Tweens.RemoveAll(t => t.m_Killed || t.m_Nested);
        }
    }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Elapsed;
        internal int m_Loops = 1;
        internal bool m_Killed, m_Nested, m_Relative, m_Started;
        internal TweenCallback m_OnComplete;

        internal abstract float Duration { get; }
        internal abstract void Begin();
        internal abstract void Goto(float t);

        // Advances by dt; true when every loop has run.
        internal bool Tick(float dt)
        {
            if (!m_Started) { m_Started = true; Begin(); }
            m_Elapsed += dt;
            float d = Duration;
            if (m_Loops >= 0 && m_Elapsed >= d * m_Loops - 1e-5f) { Goto(d); return true; }
            Goto(d > 0 ? m_Elapsed % d : d);
            return false;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Transform m_Transform;
        readonly Vector3 m_End;
        readonly float m_Duration;
        readonly bool m_OnlyY;
        readonly bool m_Scale;
        Vector3 m_From, m_To;

        internal Tweener(Transform t, Vector3 end, float duration, bool onlyY, bool scale)
        {
            m_Target = m_Transform = t;
            m_End = end;
            m_Duration = duration;
            m_OnlyY = onlyY;
            m_Scale = scale;
        }

        internal override float Duration => m_Duration;
        Vector3 Value => m_Scale ? m_Transform.localScale : m_Transform.position;

        internal override void Begin()
        {
            m_From = Value;
            m_To = m_Relative ? m_From + m_End : m_End;
            if (m_OnlyY) m_To = new Vector3(m_From.x, m_To.y, m_From.z);
        }

        internal override void Goto(float t)
        {
            if (m_Transform == null) return;
            // Values here move linearly between start and end. DOTween's default ease is OutQuad,
            // so the in-between values differ from DOTween's, though both reach the same end
            // value.
            var v = Vector3.Lerp(m_From, m_To, m_Duration > 0 ? t / m_Duration : 1f);
            if (m_Scale) m_Transform.localScale = v; else m_Transform.position = v;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> m_Items = new List<Tween>();
        readonly List<float> m_Starts = new List<float>();
        float m_Duration;

        internal override float Duration => m_Duration;
        internal void Add(Tween t)
        {
            t.m_Nested = true;
            if (m_Target == null) m_Target = t.m_Target;
            m_Items.Add(t);
            m_Starts.Add(m_Duration);
            m_Duration += t.Duration * Mathf.Max(1, t.m_Loops);
        }

        internal override void Begin() { }

        internal override void Goto(float t)
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                var item = m_Items[i];
                if (t < m_Starts[i]) break;
                if (!item.m_Started) { item.m_Started = true; item.Begin(); }
                float d = item.Duration, local = t - m_Starts[i];
                item.Goto(d > 0 && local < d * Mathf.Max(1, item.m_Loops) ? local % d : d);
                if (local >= d * Mathf.Max(1, item.m_Loops) && item.m_OnComplete != null && !item.m_Killed)
                {
                    item.m_Killed = true;
                    item.m_OnComplete();
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Add(t); return s; }
        // loops: the number of cycles, -1 for ever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_Loops = loops == 0 ? 1 : loops; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.m_Relative = true; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => DOTween.Add(new Tweener(t, endValue, duration, false, false));
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => DOTween.Add(new Tweener(t, new Vector3(0, endValue, 0), duration, true, false));
        public static Tweener DOScale(this Transform t, float endValue, float duration) => DOTween.Add(new Tweener(t, Vector3.one * endValue, duration, false, true));

        // Kills the tweens (and sequences) of this transform; complete sends each to its end first.
        public static int DOKill(this Transform t, bool complete = false)
        {
            int killed = 0;
            foreach (var tween in DOTween.s_Tweens.ToArray())
            {
                if (tween.m_Killed || tween.m_Nested || tween.m_Target != (object)t) continue;
                tween.m_Killed = true;
                killed++;
                if (!complete) continue;
                if (!tween.m_Started) { tween.m_Started = true; tween.Begin(); }
                tween.Goto(tween.Duration);
                tween.m_OnComplete?.Invoke();
            }
            return killed;
        }
    }
}
