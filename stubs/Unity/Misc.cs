// Stand-in for the Unity engine (UnityEngine): camera, canvas, 2D point raycasts, PlayerPrefs in the save
// folder, Resources, Debug (to stderr), Animator/Animation on the clock, sprites, Application, UnityEvent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    #region camera and canvas
    // Orthographic: the host sets the pixel size; size 9.6 over 1920 px is 100 px per unit.
    public class Camera : Behaviour
    {
        public bool isMain;
        public float orthographicSize = 9.6f;
        public int pixelWidth = 1080, pixelHeight = 1920;

        // The camera marked main (or tagged MainCamera), else the first live camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in EngineHost.s_Objects)
                {
                    var cam = EngineHost.IsLive(go) ? go.GetComponent<Camera>() : null;
                    if (cam == null || !cam.enabled) continue;
                    if (cam.isMain || go.tag == "MainCamera") return cam;
                    first = first ?? cam;
                }
                // Falling back to the first live camera differs from Unity, which gives null when
                // no enabled camera is tagged MainCamera.
                return first;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            // Only the camera position is used and its rotation is ignored, unlike Unity, which
            // maps through the camera's full transform.
            var p = transform.position;
            return new Vector3(p.x + (s.x - pixelWidth * 0.5f) * UnitsPerPixel, p.y + (s.y - pixelHeight * 0.5f) * UnitsPerPixel, p.z + s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / UnitsPerPixel + pixelWidth * 0.5f, (w.y - p.y) / UnitsPerPixel + pixelHeight * 0.5f, w.z - p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        internal override bool NeedsRect => true;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        internal override bool NeedsRect => true;
    }

    public static class RectTransformUtility
    {
        // Through the camera's world point (a null camera is screen-space overlay: world = pixels).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 w = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            Vector3 p = rect.position, s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0 ? 0 : (w.x - p.x) / s.x, s.y == 0 ? 0 : (w.y - p.y) / s.y);
            // Always reports success and ignores the rect's rotation, whereas Unity returns false
            // when the screen point cannot be projected onto the rectangle's plane.
            return true;
        }
    }
    #endregion

    #region 2D physics
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        // A point test at origin (the game casts with a zero direction; the direction is not used):
        // of the live BoxCollider2D boxes that hold the point, the one nearest the camera (smallest z) wins.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (var go in EngineHost.s_Objects)
            {
                if (!EngineHost.IsLive(go)) continue;
                foreach (var c in go.m_Components)
                {
                    // Rotation of the box is ignored and every collider type but BoxCollider2D is
                    // skipped, while Unity tests rotated boxes and all 2D collider shapes.
                    if (!(c is BoxCollider2D b) || !b.enabled || b.m_Destroyed) continue;
                    Vector3 s = b.transform.lossyScale, pos = b.transform.position;
                    if (Mathf.Abs(origin.x - pos.x - b.offset.x * s.x) > Mathf.Abs(b.size.x * s.x) * 0.5f
                        || Mathf.Abs(origin.y - pos.y - b.offset.y * s.y) > Mathf.Abs(b.size.y * s.y) * 0.5f || pos.z >= best) continue;
                    best = pos.z;
                    hit = new RaycastHit2D { collider = b, point = origin };
                }
            }
            return hit;
        }
    }
    #endregion

    #region data
    // Kept in SaveDir/PlayerPrefs.json (written on each change) as key: "i:" int.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Data;
        static string FilePath => Path.Combine(EngineHost.SaveDir, "PlayerPrefs.json");
        static Dictionary<string, string> D { get { if (s_Data == null) Load(); return s_Data; } }

        internal static void Load()
        {
            s_Data = new Dictionary<string, string>();
            try { if (File.Exists(FilePath)) s_Data = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)); }
            catch (Exception e) { Debug.LogError("PlayerPrefs: " + e.Message); }
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.SaveDir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
        }

        static string Get(string key, char type) => D.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null;
        /// <summary>
        /// Each set writes the file at once, while Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, char type, IFormattable value) { D[key] = type + ":" + value.ToString(null, CultureInfo.InvariantCulture); Save(); }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value);
    }

    // An asset the host registered at the path, else a text file <app>/Resources/<path>.* as a TextAsset.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (s_Assets.TryGetValue(path, out var asset)) return asset;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == name) return new TextAsset(File.ReadAllText(f)) { name = name };
            return null;
        }
    }

    public class TextAsset : Object
    {
        [SerializeField] string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text => m_Text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
    #endregion

    // Writes to stderr, so stdout stays the host's.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public static class Application
    {
        public static string persistentDataPath => Directory.CreateDirectory(EngineHost.SaveDir).FullName;
    }

    #region animation and rendering
    // Every state lasts one second: normalizedTime counts seconds since the last change.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        double m_StateStart;

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) == value) return;
            m_Bools[name] = value;
            m_StateStart = EngineHost.s_Time;
        }
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out var b) && b;
        /// <summary>
        /// The layerIndex is ignored, and the clock restarts whenever any bool changes, so
        /// normalizedTime keeps growing instead of following a state machine as in Unity, where it
        /// is a fraction of the current state's length.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = (float)(EngineHost.s_Time - m_StateStart) };
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets the flag, so isPlaying stays true until Stop, while in Unity it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }
    public class Material : Object { }
    #endregion
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }
}
