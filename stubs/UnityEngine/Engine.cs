// Stand-in of the Unity engine for this project: the frame loop (Engine, used by the host and the tests),
// messages, coroutines, Instantiate, scene loading, Time, Application and Debug, and the contacts
// (OnTriggerEnter / OnCollisionEnter when two colliders begin to overlap).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<int, AsyncOperation>> loads = new List<KeyValuePair<int, AsyncOperation>>();
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Action<GameObject>> assetBuilders = new Dictionary<string, Action<GameObject>>();
        internal static int makingAssets, holding;
        static float fixedTime;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- the host's and the tests' part ----

        public static void Reset()
        {
            // As when the program ends: the live objects get their OnDisable/OnDestroy first.
            foreach (GameObject g in live.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            foreach (GameObject g in live) Forget(g);
            foreach (GameObject g in Resources.templates.Values) Forget(g);
            foreach (Object asset in Resources.assets.Values) asset.destroyed = true;
            live.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear(); loads.Clear(); touching.Clear();
            Resources.templates.Clear(); Resources.assets.Clear(); assetBuilders.Clear();
            makingAssets = holding = 0;
            fixedTime = 0f;
            Time.Reset();
            Random.seed = 0;
            Application.loadedLevel = 0; Application.loadedLevelName = ""; Application.quitRequested = false;
            Application.SimulateNetwork(false);
            Screen.SetResolution(1024, 768, true);
            Input.Reset();
            PlayerPrefs.Load();
        }

        static void Forget(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform t in g.transform.children) Forget(t.gameObject);
        }

        public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
        // The scene the player starts in: loaded at once like LoadLevel, but, as in the engine, without OnLevelWasLoaded.
        public static void StartScene(int index) { Load(index, null, false); }
        public static void RegisterAsset(string path, Action<GameObject> build) { assetBuilders[path] = build; }

        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            Call("Start");
            fixedTime += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedTime >= Time.fixedDeltaTime - 1E-06f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                // Bodies only move by their velocity: there is no gravity, drag or force here. In
                // Unity, a Rigidbody falls under gravity by default.
                foreach (GameObject g in live.ToArray())
                    foreach (Rigidbody body in g.GetComponents<Rigidbody>())
                        if (g.activeInHierarchy && !body.isKinematic) g.transform.position += body.velocity * Time.fixedDeltaTime;
                // In each step, bodies move and contacts are sent before FixedUpdate. Unity
                // instead runs FixedUpdate first, then its physics step with the trigger and
                // collision messages.
                Contacts();
                Call("FixedUpdate");
                Time.inFixedStep = false;
            }
            Call("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !(c.waitFor is WaitForEndOfFrame) && Time.frameCount > c.frame && Time.time >= c.resumeTime
                    && !(c.waitFor is Coroutine && !((Coroutine)c.waitFor).done) && !(c.waitFor is AsyncOperation && !((AsyncOperation)c.waitFor).isDone))
                    Step(c);
            Call("LateUpdate");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.waitFor is WaitForEndOfFrame) Step(c);
            var due = destroyQueue.FindAll(d => d.Value <= Time.time);
            destroyQueue.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due) DestroyNow(d.Key);
            var pending = loads.ToArray();
            loads.Clear();
            foreach (var l in pending) Load(l.Key, l.Value);
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds * 60f - 1E-04f)); }

        public static void SendApplicationPause(bool pause) { SendAll("OnApplicationPause", pause); }
        public static void Quit() { SendAll("OnApplicationQuit", null); }

        // ---- contacts ----

        // Pairs of colliders (by id) that overlapped in the last fixed step.
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        // Two enabled colliders on active objects, one of them with a rigidbody, that begin to overlap: both objects
        // get OnTriggerEnter (either collider a trigger) or else OnCollisionEnter, once; no push back.
        static void Contacts()
        {
            var colliders = new List<Collider>();
            foreach (GameObject g in live)
                if (g.activeInHierarchy)
                    foreach (Collider c in g.GetComponents<Collider>()) if (c.enabled) colliders.Add(c);
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
                    if (a.gameObject == b.gameObject || ra == null && rb == null) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    Vector3 d = ba.center - bb.center, reach = ba.extents + bb.extents;
                    // Only the axis-aligned bounds are compared, not the actual shape of each
                    // collider as in Unity.
                    if (Math.Abs(d.x) > reach.x || Math.Abs(d.y) > reach.y || Math.Abs(d.z) > reach.z) continue;
                    var pair = (a.GetHashCode(), b.GetHashCode());
                    now.Add(pair);
                    // A pair that stays in contact gets no further message, and a pair that
                    // separates gets none either. Unity also sends OnTriggerStay/OnTriggerExit and
                    // OnCollisionStay/OnCollisionExit.
                    if (touching.Contains(pair)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        SendContact(a.gameObject, "OnTriggerEnter", b);
                        SendContact(b.gameObject, "OnTriggerEnter", a);
                        continue;
                    }
                    // One contact point: the middle of the overlap.
                    Vector3 low = ba.center - ba.extents, high = ba.center + ba.extents, otherLow = bb.center - bb.extents, otherHigh = bb.center + bb.extents;
                    Vector3 point = new Vector3(Mathf.Max(low.x, otherLow.x) + Mathf.Min(high.x, otherHigh.x), Mathf.Max(low.y, otherLow.y) + Mathf.Min(high.y, otherHigh.y),
                        Mathf.Max(low.z, otherLow.z) + Mathf.Min(high.z, otherHigh.z)) * 0.5f;
                    Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                    SendContact(a.gameObject, "OnCollisionEnter", new Collision { collider = b, rigidbody = rb, relativeVelocity = vb - va,
                        contacts = new[] { new ContactPoint { point = point, normal = d.normalized } } });
                    SendContact(b.gameObject, "OnCollisionEnter", new Collision { collider = a, rigidbody = ra, relativeVelocity = va - vb,
                        contacts = new[] { new ContactPoint { point = point, normal = -d.normalized } } });
                }
            touching = now;
        }

        static void SendContact(GameObject g, string message, object arg)
        {
            foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, message, new[] { arg });
        }

        // ---- messages ----

        static void SendAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Send(mb, message, arg == null ? null : new[] { arg });
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.enableSent) continue;
                if (!mb.started) { mb.started = true; Send(mb, "Start", null); }
                if (message != "Start" && !mb.destroyed && mb.enableSent) Send(mb, message, null);
            }
        }

        static MethodInfo Method(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AnyInstance))
                    if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
            return methods[key] = found;
        }

        // Calls a message like the engine: private ones too; one returning IEnumerator runs as a coroutine.
        internal static bool Send(MonoBehaviour mb, string message, object[] args)
        {
            MethodInfo m = Method(mb.GetType(), message, args == null ? 0 : args.Length);
            if (m == null && args != null) { m = Method(mb.GetType(), message, 0); args = null; }
            if (m == null) return false;
            object result = Run(mb, m, args);
            if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
            return true;
        }

        static object Run(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // Brings a script's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Refresh(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            bool active = Alive(mb) && mb.go.activeInHierarchy;
            if (holding > 0 && !mb.awoken) return;
            if (active && !mb.awoken) { mb.awoken = true; Send(mb, "Awake", null); }
            bool on = active && mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy;
            if (on && !mb.enableSent && holding == 0) { mb.enableSent = true; Send(mb, "OnEnable", null); }
            else if (!on && mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
            if (!mb.destroyed && !mb.go.activeInHierarchy) StopCoroutines(mb, r => true);
        }

        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && !mb.dying && !mb.go.dying && !mb.go.isAsset; }

        static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Refresh(c);
            foreach (Transform t in g.transform.children.ToArray()) RefreshTree(t.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject && ((GameObject)obj).isAsset || obj is Component && ((Component)obj).go.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            var g = obj as GameObject;
            if (g != null)
            {
                var tree = new List<GameObject>();
                Gather(g, tree);
                foreach (GameObject x in tree) x.dying = true;
                foreach (GameObject x in tree)
                    foreach (Component c in x.components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
                    }
                foreach (GameObject x in tree)
                    foreach (Component c in x.components.ToArray()) Drop(c);
                if (g.transform.parent != null) RemoveRef(g.transform.parent.children, g.transform);
                foreach (GameObject x in tree) { x.destroyed = true; RemoveRef(live, x); }
                return;
            }
            var comp = obj as Component;
            if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (comp != null)
            {
                var mb = comp as MonoBehaviour;
                comp.dying = true;
                if (mb != null && mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable", null); }
                Drop(comp);
                RemoveRef(comp.go.components, comp);
                return;
            }
            obj.destroyed = true;
        }

        static void Gather(GameObject g, List<GameObject> tree)
        {
            tree.Add(g);
            foreach (Transform t in g.transform.children) Gather(t.gameObject, tree);
        }

        static void Drop(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, r => true);
                if (mb.awoken) Send(mb, "OnDestroy", null);
                RemoveRef(behaviours, mb);
            }
            c.destroyed = true;
        }

        internal static IEnumerable<Type> Required(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.types) yield return t;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!Alive(mb) || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.waitFor = null;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.frame = Time.frameCount;
            c.resumeTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : float.NegativeInfinity;
            if (y is IEnumerator) c.waitFor = StartCoroutine(c.owner, (IEnumerator)y);
            else if (y is Coroutine || y is WaitForEndOfFrame || y is AsyncOperation) c.waitFor = y;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine w in coroutines.ToArray())
                if (w.waitFor == c && !w.done) Step(w);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)mb && match(c)) { c.done = true; coroutines.Remove(c); }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null) return CopyAsset(original, "(Clone)");
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            if (place != null) place(root.transform);
            RefreshTree(root);
            return map[original];
        }

        internal static T CopyAsset<T>(T original, string suffix) where T : Object
        {
            var copy = (T)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + suffix;
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name);
            g.tag = source.tag;
            g.layer = source.layer;
            g.activeFlag = source.activeSelf;
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParentKeepLocal(g.transform);
            return g;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        // The fields the engine keeps for a script: public or [SerializeField], not [NonSerialized], not static.
        internal static bool IsSerialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsStatic && !f.IsInitOnly
                && IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (IsEngineType(t)) return t.IsValueType;
            return t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                    if (IsEngineType(t) ? !f.IsInitOnly && !f.IsNotSerialized && IsSerializableType(f.FieldType) : IsSerialized(f)) yield return f;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            var o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var array = v as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            var list = v as IList;
            if (list != null)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsEngineType(v.GetType())) return v;
            object value = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, value, map);
            return value;
        }

        // ---- scenes ----

        internal static void Load(int index, AsyncOperation additive, bool sendLoaded = true)
        {
            KeyValuePair<string, Action> scene;
            if (!scenes.TryGetValue(index, out scene))
            {
                Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (additive == null)
            {
                foreach (GameObject g in live.ToArray())
                    if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
                Application.loadedLevel = index;
                Application.loadedLevelName = scene.Key;
            }
            holding++;
            try { scene.Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { holding--; }
            foreach (GameObject g in live.ToArray())
                if (!g.destroyed && g.transform.parent == null) RefreshTree(g);
            if (additive != null) additive.isDone = true;
            else if (sendLoaded) SendAll("OnLevelWasLoaded", index);
        }

        internal static int SceneIndex(string name)
        {
            foreach (var s in scenes) if (s.Value.Key == name) return s.Key;
            return -1;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s of game time here, whatever the wall clock. In Unity,
        /// deltaTime is the measured length of the last frame. With a timeScale of 0.5, each frame
        /// here adds 1/120 s to time.
        /// </summary>
        const float frameTime = 1f / 60f;
        static float scale = 1f;
        internal static bool inFixedStep;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get { return scale; } set { scale = value; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameTime * scale; } }

        /// <summary>
        /// fixedDeltaTime starts at 1/60 here, not at Unity's default of 0.02 s. At a timeScale of
        /// 1, each Frame therefore runs exactly one fixed step.
        /// </summary>
        internal static void Reset() { time = realtimeSinceStartup = 0f; frameCount = 0; scale = 1f; fixedDeltaTime = frameTime; inFixedStep = false; }
        /// <summary>
        /// realtimeSinceStartup also moves by a fixed 1/60 s per frame, ignoring timeScale, rather
        /// than following the real clock as in Unity.
        /// </summary>
        internal static void Advance() { frameCount++; time += frameTime * scale; realtimeSinceStartup += frameTime; }
        static Time() { Reset(); }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1 here, because an additive load completes in one go when Frame works through
        /// its queued loads. Unity reports intermediate progress while loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// Frame never reads this value, so game time still advances 1/60 s per frame whatever it
        /// is set to. Unity uses it to pace frames.
        /// </summary>
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always Android and never the editor, whatever machine runs the code, whereas Unity
        /// reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        // Stand-in only: the device's network, switched by the host (on when it starts); off after Engine.Reset.
        static bool network;
        public static void SimulateNetwork(bool on) { network = on; }
        public static NetworkReachability internetReachability { get { return network ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }
        /// <summary>Stand-in only: set once the game called Application.Quit (the host ends then).</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// Unity derives this path from the platform. Here it is GAME_DATA_DIR when that variable
        /// is set, and otherwise a folder under the user's local application data.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(dir)
                    ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "Game")
                    : dir;
            }
        }

        public static void LoadLevel(int index) { Engine.loads.Add(new KeyValuePair<int, AsyncOperation>(index, null)); }
        public static void LoadLevel(string name) { LoadLevel(Engine.SceneIndex(name)); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index)
        {
            var op = new AsyncOperation();
            Engine.loads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LoadLevelAdditiveAsync(Engine.SceneIndex(name)); }
        public static void Quit() { quitRequested = true; Engine.Quit(); }
        /// <summary>
        /// Only logs the address, where Unity opens it outside the game.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Debug
    {
        /// <summary>
        /// All output goes as plain lines to standard error, with a "Warning: " or "Error: " prefix
        /// and no stack trace. The context overloads ignore their object, which Unity uses to point
        /// at the object in the editor.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        // One line: the exception and the innermost frame it came from.
        public static void LogException(Exception exception)
        {
            string[] frames = (exception.StackTrace ?? "").Split('\n');
            Console.Error.WriteLine(exception.GetType().Name + ": " + exception.Message + " " + frames[0].Trim());
        }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }
}
