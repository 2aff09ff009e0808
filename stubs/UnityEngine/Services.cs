// Stand-in of the Unity engine for this project: Resources (placeholder assets), PlayerPrefs (one file),
// Screen, SystemInfo, Physics and Input.
//
// Input is fed by the host (and tests) through these stand-in-only methods; each takes effect in the next
// Engine.Frame():
//   Input.SimulateKeyDown(KeyCode key)     key pressed for one frame (GetKeyDown, GetKey), released (GetKeyUp) the frame after
//   Input.SimulateTouch(float x, float y)  finger (mouse button 0) down or moved to screen point (x, y), y up from the bottom;
//                                          touch phase Began, then Moved/Stationary; it stays down until released
//   Input.SimulateRelease()                finger lifted: phase Ended and GetMouseButtonUp(0) for one frame
//   Input.SimulateAcceleration(Vector3 a)  the device's acceleration from now on
//   Input.SimulateController(bool on)      a game controller connected (GetJoystickNames names it) or disconnected
// Pointer events queue up: one is applied per frame, in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// For a path with no asset, this stub makes a placeholder and caches it, so only a text
        /// asset can come back null. Unity's Resources.Load returns null when nothing is at the
        /// path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                Object asset;
                if (!assets.TryGetValue(type.FullName + ":" + path, out asset))
                {
                    asset = (Object)Activator.CreateInstance(type, true);
                    asset.name = name;
                    assets[type.FullName + ":" + path] = asset;
                }
                return asset;
            }
            GameObject template;
            bool made = !templates.TryGetValue(path, out template);
            Engine.makingAssets++;
            try
            {
                if (made) templates[path] = template = new GameObject(name);
                Component c = type == typeof(GameObject) ? null : template.GetComponent(type);
                if (c == null && type != typeof(GameObject))
                {
                    c = template.AddComponent(type);
                    var onPath = new List<Type>();
                    foreach (Component each in template.components) onPath.Add(each.GetType());
                    foreach (Component each in template.components.ToArray()) Fill(each, onPath);
                }
                Action<GameObject> build;
                if (made && Engine.assetBuilders.TryGetValue(path, out build)) build(template);
                return type == typeof(GameObject) ? (Object)template : c;
            }
            finally { Engine.makingAssets--; }
        }

        // Null GameObject/Component fields of a placeholder get a blank child of their own (not for a type on the path).
        // A field that in the game points at a separate prefab (named "p_..." or containing "prefab", any case) gets
        // instead a template of its own, as Resources.Load makes them (not live), at the path "DeclaringType/field";
        // the host may register a builder for that path.
        static void Fill(Component c, List<Type> path)
        {
            foreach (var f in Engine.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || t.IsAbstract) continue;
                if (ReferenceEquals(f.GetValue(c), null) && (f.Name.ToLowerInvariant().StartsWith("p_") || f.Name.ToLowerInvariant().Contains("prefab")))
                {
                    f.SetValue(c, Load(f.DeclaringType.Name + "/" + f.Name, t));
                    continue;
                }
                if (!ReferenceEquals(f.GetValue(c), null) || (t != typeof(Transform) && t != typeof(GameObject) && path.Contains(t))) continue;
                var child = new GameObject(f.Name);
                child.transform.SetParentKeepLocal(c.transform);
                Component added = t == typeof(GameObject) || t == typeof(Transform) ? child.transform : child.AddComponent(t);
                f.SetValue(c, t == typeof(GameObject) ? (object)child : added);
                foreach (Component each in child.components.ToArray()) Fill(each, new List<Type>(path) { t });
            }
        }

        // Null serialized arrays and lists of a new component become empty ones, as the engine's serializer makes them.
        internal static void EmptyCollections(Component c)
        {
            foreach (var f in Engine.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) == null && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
            }
        }

        static TextAsset LoadText(string path)
        {
            foreach (string ext in new[] { ".txt", ".bytes", ".json" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file, Encoding.UTF8) };
            }
            return null;
        }

        /// <summary>
        /// Completes at once and unloads nothing here. In Unity the operation runs asynchronously
        /// and frees the assets nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, KeyValuePair<char, string>> values = new Dictionary<string, KeyValuePair<char, string>>();
        static bool loaded;
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char n = s[++i];
                b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return b.ToString();
        }

        // Line format: key TAB type (i, f or s) TAB value, with backslash, tab and newlines escaped.
        internal static void Load()
        {
            values.Clear();
            loaded = true;
            if (!System.IO.File.Exists(File)) return;
            foreach (string line in System.IO.File.ReadAllLines(File, Encoding.UTF8))
            {
                string[] p = line.Split('\t');
                if (p.Length == 3 && p[1].Length == 1) values[Unescape(p[0])] = new KeyValuePair<char, string>(p[1][0], Unescape(p[2]));
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var b = new StringBuilder();
            foreach (var v in values) b.Append(Escape(v.Key)).Append('\t').Append(v.Value.Key).Append('\t').Append(Escape(v.Value.Value)).Append('\n');
            System.IO.File.WriteAllText(File, b.ToString(), new UTF8Encoding(false));
        }

        static string Get(string key, char type)
        {
            if (!loaded) Load();
            KeyValuePair<char, string> v;
            return values.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
        }

        static void Set(string key, char type, string value)
        {
            if (!loaded) Load();
            values[key] = new KeyValuePair<char, string>(type, value);
            // Every change is written to the file at once in this stub. Unity keeps changes in
            // memory and writes them on PlayerPrefs.Save or when the application quits.
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }
        public static bool HasKey(string key) { if (!loaded) Load(); return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (!loaded) Load(); if (values.Remove(key)) Save(); }
        public static void DeleteAll() { if (!loaded) Load(); values.Clear(); Save(); }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        /// <summary>
        /// The fullscreen flag is ignored here. Unity also switches the display between fullscreen
        /// and windowed by it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        static Screen() { SetResolution(1024, 768, true); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed name in this stub; Unity reports the actual graphics device's name.
        /// </summary>
        public static string graphicsDeviceName { get { return "Stand-in graphics device"; } }
        /// <summary>
        /// A fixed 2048 here; Unity reports the device's actual memory in megabytes.
        /// </summary>
        public static int systemMemorySize { get { return 2048; } }
    }

    public static class QualitySettings
    {
        // Nothing is rendered, so the level has nothing to change.
        public static void SetQualityLevel(int index) { }
    }

    public static class Physics
    {
        // Rays are not tested against colliders (they meet each other only as contacts): a ray finds nothing.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
    }

    public enum KeyCode { None = 0, Return = 13, Escape = 27, P = 112, RightArrow = 275, LeftArrow = 276 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static readonly Queue<Vector2?> pointer = new Queue<Vector2?>();
        static bool fingerDown, buttonDown, buttonUp;
        static Touch[] current = new Touch[0];
        static Vector2 pointerPosition;
        static string[] joysticks = new string[0];

        public static void SimulateKeyDown(KeyCode key) { pressed.Add(key); }
        public static void SimulateTouch(float x, float y) { pointer.Enqueue(new Vector2(x, y)); }
        public static void SimulateRelease() { pointer.Enqueue(null); }
        public static void SimulateAcceleration(Vector3 a) { acceleration = a; }
        public static void SimulateController(bool on) { joysticks = on ? new[] { "Game controller" } : new string[0]; }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); pointer.Clear();
            fingerDown = buttonDown = buttonUp = false;
            current = new Touch[0];
            pointerPosition = Vector2.zero;
            acceleration = new Vector3(0f, 0f, -1f);
            joysticks = new string[0];
        }

        internal static void BeginFrame()
        {
            up.Clear();
            foreach (KeyCode k in down) { held.Remove(k); up.Add(k); }
            down.Clear();
            foreach (KeyCode k in pressed) { held.Add(k); down.Add(k); }
            pressed.Clear();
            buttonDown = buttonUp = false;
            if (!fingerDown && current.Length > 0) current = new Touch[0];
            if (pointer.Count > 0)
            {
                Vector2? p = pointer.Dequeue();
                if (p.HasValue)
                {
                    TouchPhase phase = !fingerDown ? TouchPhase.Began : p.Value == pointerPosition ? TouchPhase.Stationary : TouchPhase.Moved;
                    Vector2 delta = fingerDown ? p.Value - pointerPosition : Vector2.zero;
                    buttonDown = !fingerDown;
                    fingerDown = true;
                    pointerPosition = p.Value;
                    current = new[] { new Touch { position = p.Value, deltaPosition = delta, deltaTime = Time.deltaTime, tapCount = 1, phase = phase } };
                    return;
                }
                if (fingerDown)
                {
                    fingerDown = false;
                    buttonUp = true;
                    current = new[] { new Touch { position = pointerPosition, deltaTime = Time.deltaTime, tapCount = 1, phase = TouchPhase.Ended } };
                    return;
                }
            }
            if (fingerDown) current = new[] { new Touch { position = pointerPosition, deltaTime = Time.deltaTime, tapCount = 1, phase = TouchPhase.Stationary } };
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Only button 0, driven by the simulated finger, can ever be down here. Unity also reports
        /// the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && fingerDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }
        public static Vector3 mousePosition { get { return pointerPosition; } }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static Vector3 acceleration { get; private set; }
        public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
        static Input() { Reset(); }
    }
}
