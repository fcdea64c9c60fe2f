// Stand-in for the Unity engine (UnityEngine): the host-facing EngineHost (not Unity API) that loads the
// scene, runs the frames on a fixed clock and keeps the life cycle; Time, Input and KeyCode read from it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameStep = 0.02f;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> s_Doomed = new List<KeyValuePair<Object, double>>();
        static readonly ConcurrentQueue<Action> s_Posts = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static string s_SaveDir;
        internal static bool s_Loading;
        internal static double s_Time, s_Delta;
        internal static int s_Generation, s_Busy;

        public static event Action Resetting;

        public static string SaveDir
        {
            get
            {
                if (s_SaveDir == null)
                {
                    var env = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                    s_SaveDir = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : env;
                }
                return s_SaveDir;
            }
            set { s_SaveDir = value; PlayerPrefs.Load(); }
        }

        // Work in flight off the frame loop (REST requests); the results come in through Post.
        public static int Busy => Volatile.Read(ref s_Busy);

        public static void Reset()
        {
            foreach (var go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Doomed.Clear();
            while (s_Posts.TryDequeue(out _)) { }
            Resources.s_Assets.Clear();
            DG.Tweening.DOTween.s_Tweens.Clear();
            Spine.AnimationState.s_States.Clear();
            HedgehogTeam.EasyTouch.EasyTouch.Clear();
            Input.s_Next.Clear();
            Input.s_Now.Clear();
            s_Loading = false;
            s_Time = s_Delta = 0;
            s_Generation++;
            Random.InitState(0);
            PlayerPrefs.Load();
            if (Resetting != null) Resetting();
        }

        public static void LoadScene(Action build)
        {
            s_Loading = true;
            try { build(); }
            finally { s_Loading = false; }
            foreach (var mb in s_Behaviours.ToArray())
                if (IsLive(mb.m_GameObject)) Wake(mb);
        }

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) MakePrefab(go);
            Resources.s_Assets[path] = asset;
        }

        public static void MakePrefab(GameObject go)
        {
            if (IsLive(go) && !s_Loading) Propagate(go, false);
            go.m_PrefabRoot = true;
        }

        public static void Post(Action a) => s_Posts.Enqueue(a);

        public static void PressKey(KeyCode k) { lock (Input.s_Next) Input.s_Next.Add(k); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-3);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            // Every frame advances by exactly FrameStep, so deltaTime is always 0.02 here, unlike
            // Unity, where it follows the measured frame time.
            s_Delta = FrameStep;
            s_Time += s_Delta;
            lock (Input.s_Next)
            {
                Input.s_Now.UnionWith(Input.s_Next);
                Input.s_Next.Clear();
            }
            while (s_Posts.TryDequeue(out var a)) Guard(a);

            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(o => o.m_Destroyed);
            var behaviours = s_Behaviours.ToArray();
            var coroutines = s_Coroutines.ToArray();
            foreach (var mb in behaviours)
            {
                if (mb.m_Started || !Running(mb)) continue;
                mb.m_Started = true;
                if (Call(mb, "Start") is System.Collections.IEnumerator e) mb.StartCoroutine(e);
            }
            foreach (var mb in behaviours)
                if (mb.m_Started && Running(mb)) Call(mb, "Update");
            foreach (var mb in behaviours)
                if (mb.m_Started && Running(mb)) Call(mb, "LateUpdate");
            // Coroutines resume here only after LateUpdate, whereas Unity resumes yield null and
            // WaitForSeconds between Update and LateUpdate.
            foreach (var co in coroutines) co.Tick();
            s_Coroutines.RemoveAll(c => c.m_Done);
            DG.Tweening.DOTween.UpdateAll((float)s_Delta);
            Spine.AnimationState.UpdateAll((float)s_Delta);

            foreach (var d in s_Doomed.ToArray())
                if (d.Value <= s_Time + 1e-5) { s_Doomed.Remove(d); DestroyNow(d.Key); }
            Input.s_Now.Clear();
        }

        #region life cycle
        internal static bool IsLive(GameObject go) => go != null && go.activeInHierarchy && !go.isPrefab;
        static bool Running(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_EnabledCalled;

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (!mb.m_Disabled && !mb.m_EnabledCalled && !mb.m_Destroyed && IsLive(mb.m_GameObject))
            {
                mb.m_EnabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Sleep(MonoBehaviour mb)
        {
            if (!mb.m_EnabledCalled) return;
            mb.m_EnabledCalled = false;
            Call(mb, "OnDisable");
        }

        // The object went live (now) or stopped being live: its active subtree wakes or sleeps.
        internal static void Propagate(GameObject go, bool now)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (now) Wake(mb);
                else { Sleep(mb); mb.StopAllCoroutines(); }
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) Propagate(child.m_GameObject, now);
        }

        internal static object Call(MonoBehaviour mb, string method)
        {
            var key = (mb.GetType(), method);
            if (!s_Methods.TryGetValue(key, out var m))
            {
                // The most derived declaration, private ones included, as Unity sends messages.
                for (var t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_Methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Destroy takes effect at the end of the frame.
        internal static void Destroy(Object obj) { if (obj != null) s_Doomed.Add(new KeyValuePair<Object, double>(obj, s_Time)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (IsLive(go)) Propagate(go, false);
                var p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform);
                Kill(go);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Finish(mb);
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) Finish(mb);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            foreach (var child in go.m_Transform.m_Children.ToArray()) Kill(child.m_GameObject);
        }

        static void Finish(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            Sleep(mb);
            mb.StopAllCoroutines();
            if (mb.m_Awoken) Call(mb, "OnDestroy");
        }
        #endregion
    }

    public static class Time
    {
        public static float time => (float)EngineHost.s_Time;
        public static float deltaTime => (float)EngineHost.s_Delta;
        /// <summary>
        /// Reads the simulated clock, so it moves only when Step runs, unlike Unity, where it is
        /// real elapsed time and keeps moving between frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)EngineHost.s_Time;
    }

    // Keys pressed by the host are down during the next frame only.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Next = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Now = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => s_Now.Contains(key);
    }

    public enum KeyCode
    {
        F = 102,
    }
}
