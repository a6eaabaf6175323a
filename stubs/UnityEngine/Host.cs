// Stand-in of Unity's player loop (Host, Time, Application) for running the game's scripts outside Unity (not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // What the program in place of Unity sets and drives.
    public static class Host
    {
        static string _dataPath, _resourcesPath;
        static bool _resourcesSearched;

        public static string ServerUrl;
        public static Vector3 Acceleration;
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>(); // seen by Input.GetKeyDown during the next frame
        public static readonly HashSet<int> MouseDown = new HashSet<int>(), MouseUp = new HashSet<int>(); // mouse buttons pressed / released during the next frame
        public static Vector3 MousePosition;
        public static bool QuitCalled { get; internal set; }

        public static string DataPath
        {
            get => _dataPath ??= Path.Combine(Path.GetTempPath(), "unity-standin-data");
            set => _dataPath = value;
        }

        public static string ResourcesPath
        {
            get
            {
                if (!_resourcesSearched && _resourcesPath == null)
                {
                    _resourcesSearched = true;
                    foreach (var start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
                        for (var d = new DirectoryInfo(start); d != null && _resourcesPath == null; d = d.Parent)
                            if (Directory.Exists(Path.Combine(d.FullName, "001_UI", "Resources"))) _resourcesPath = Path.Combine(d.FullName, "001_UI", "Resources");
                }
                return _resourcesPath;
            }
            set => _resourcesPath = value;
        }

        public static void Frame() => Engine.Frame();
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }
        public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);
        public static IReadOnlyList<GameObject> Roots => Engine.Roots;

        // An object by its path from a root ("Navigation/ContentPanel/..."); "Name#k" is the k-th (from 1) of the children of that name.
        public static GameObject Find(string path)
        {
            GameObject go = null;
            foreach (var seg in path.Split('/'))
            {
                int hash = seg.LastIndexOf('#'), k = 1;
                var name = hash > 0 && int.TryParse(seg.Substring(hash + 1), out k) ? seg.Substring(0, hash) : seg;
                if (name == seg) k = 1;
                go = (go == null ? Roots.Where(r => r != null) : go.transform._children.Select(c => c.gameObject)).Where(g => g.name == name).Skip(k - 1).FirstOrDefault();
                if (go == null) return null;
            }
            return go;
        }
    }

    internal static class Engine
    {
        internal sealed class Invocation { internal MonoBehaviour Owner; internal string Name; internal float Time, Rate; internal bool Cancelled; }

        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> Invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float time)> Doomed = new List<(Object, float)>();
        internal static readonly List<(string go, string method, string message)> Sends = new List<(string, string, string)>();
        internal static string PendingLevel;
        internal static int FrameCount;
        static bool _loaded;

        // The loaded assemblies, after loading once every one beside the program (as Unity's player holds all the game's scripts).
        internal static System.Reflection.Assembly[] Assemblies()
        {
            if (!_loaded)
            {
                _loaded = true;
                foreach (var f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    try { System.Reflection.Assembly.LoadFrom(f); } catch (Exception) { }
            }
            return AppDomain.CurrentDomain.GetAssemblies();
        }
        internal static float GameTime, RealTime;
        static bool _inFrame;

        internal static Component Create(Type t) => (Component)Activator.CreateInstance(t, true);

        // Brings Awake/OnEnable/OnDisable up to date for a tree after its activity may have changed.
        internal static void Refresh(GameObject go)
        {
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour mb) RefreshOne(mb);
            foreach (var ch in go.transform._children.ToArray()) Refresh(ch.gameObject);
        }

        internal static void RefreshOne(MonoBehaviour mb)
        {
            if (mb._destroyed) return;
            bool live = mb.gameObject.Live;
            if (live && !mb._awoken)
            {
                mb._awoken = true;
                Behaviours.Add(mb);
                Msg.Call(mb, "Awake");
                if (mb._destroyed) return;
                live = mb.gameObject.Live;
            }
            bool want = live && mb._enabled;
            if (want && !mb._onEnabled) { mb._onEnabled = true; Msg.Call(mb, "OnEnable"); }
            else if (!want && mb._onEnabled) { mb._onEnabled = false; Msg.Call(mb, "OnDisable"); }
            if (!live) StopCoroutines(mb, null);
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var mb in Behaviours.ToArray())
                if (!mb._destroyed && mb.gameObject.Live) Msg.Send(mb, message, arg, arg != null, out _);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (!mb.gameObject.Live)
            {
                Debug.LogError("StartCoroutine: " + mb.name + " is not active, so nothing starts");
                return null;
            }
            var c = new Coroutine { Owner = mb, Routine = routine, Name = name };
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                c.Done = true;
                foreach (var waiter in Coroutines.ToArray())
                    if (!waiter.Done && waiter.Wait == c) Step(waiter); // a waiting coroutine goes on at once, as in Unity
                return;
            }
            var cur = c.Routine.Current;
            c.YieldFrame = FrameCount;
            c.Wait = cur is IEnumerator nested ? StartCoroutine(c.Owner, nested, null) : cur;
            if (cur is WaitForSeconds w) c.WakeTime = GameTime + w.Seconds;
        }

        internal static void StopCoroutines(MonoBehaviour mb, string name)
        {
            foreach (var c in Coroutines)
                if (c.Owner == mb && (name == null || c.Name == name)) c.Done = true;
        }

        internal static void Destroy(Object o, float delay)
        {
            if (!ReferenceEquals(o, null)) Doomed.Add((o, GameTime + delay));
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o._destroyed) return;
            if (o is Transform) { Debug.LogError("Destroy: a Transform goes only with its object"); return; }
            if (o is GameObject go)
            {
                var all = go.Walk(false).ToList();
                var mbs = all.SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
                foreach (var mb in mbs) if (mb._onEnabled) { mb._onEnabled = false; Msg.Call(mb, "OnDisable"); }
                foreach (var mb in mbs) if (mb._awoken) Msg.Call(mb, "OnDestroy");
                var p = go.transform._parent;
                if (p != null) p._children.Remove(go.transform); else Roots.Remove(go);
                foreach (var g in all)
                {
                    g._destroyed = true;
                    foreach (var c in g._components) Kill(c);
                }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb._onEnabled) { mb._onEnabled = false; Msg.Call(mb, "OnDisable"); }
                    if (mb._awoken) Msg.Call(mb, "OnDestroy");
                }
                c.gameObject?._components.Remove(c);
                Kill(c);
            }
            else o._destroyed = true;
        }

        static void Kill(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                foreach (var i in Invokes) if (i.Owner == mb) i.Cancelled = true;
            }
        }

        internal static void Frame()
        {
            if (_inFrame) throw new InvalidOperationException("Host.Frame called inside a frame");
            _inFrame = true;
            try
            {
                FrameCount++;
                GameTime += Time.deltaTime;
                RealTime += Time.Step;
                var sends = Sends.ToArray();
                Sends.Clear();
                foreach (var (goName, method, message) in sends)
                {
                    var go = GameObject.Find(goName);
                    if (go == null) Debug.LogError("UnitySendMessage: no object " + goName);
                    else go.SendMessage(method, message);
                }
                for (int i = 0; i < Behaviours.Count; i++)
                {
                    var mb = Behaviours[i];
                    if (mb._destroyed || !mb._onEnabled || mb._started) continue;
                    mb._started = true;
                    if (Msg.Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
                }
                // Only Update and LateUpdate are sent each frame, and FixedUpdate and OnGUI are
                // never called, unlike in Unity.
                Each("Update");
                foreach (var inv in Invokes.ToArray())
                {
                    if (inv.Cancelled || inv.Time > GameTime) continue;
                    if (inv.Rate > 0) inv.Time += inv.Rate; else inv.Cancelled = true;
                    if (!inv.Owner._destroyed) Msg.Call(inv.Owner, inv.Name);
                }
                foreach (var c in Coroutines.ToArray())
                    if (!c.Done && FrameCount > c.YieldFrame && Ready(c)) Step(c);
                Triggers();
                Each("LateUpdate");
                for (int guard = 0; guard < 100; guard++)
                {
                    var due = Doomed.Where(d => d.time <= GameTime).ToList();
                    if (due.Count == 0) break;
                    Doomed.RemoveAll(d => d.time <= GameTime);
                    foreach (var d in due) DestroyNow(d.obj);
                }
                if (PendingLevel != null) LoadLevelNow();
                Behaviours.RemoveAll(b => b._destroyed);
                Coroutines.RemoveAll(c => c.Done);
                Invokes.RemoveAll(i => i.Cancelled);
                Host.KeysDown.Clear(); Host.MouseDown.Clear(); Host.MouseUp.Clear();
            }
            finally { _inFrame = false; }
        }

        // Trigger contacts: a collider whose object has a script with OnTriggerEnter gets it (with the other collider)
        // when the bounds of an enabled collider on an object with a Rigidbody start to overlap its own.
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<Type, bool> HasTrigger = new Dictionary<Type, bool>();
        /// <summary>
        /// Only OnTriggerEnter is sent, from overlap of axis-aligned bounds, and only to the
        /// receiving collider's object, with neither collider's isTrigger checked; Unity also sends
        /// OnTriggerStay and OnTriggerExit to both objects and needs one of the colliders marked as
        /// a trigger.
        /// </summary>
        static void Triggers()
        {
            var rec = Behaviours.Where(b => !b._destroyed && b.gameObject.Live && (HasTrigger.TryGetValue(b.GetType(), out var h) ? h
                    : HasTrigger[b.GetType()] = b.GetType().GetMethod("OnTriggerEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null))
                .Select(b => b.gameObject.GetExisting(typeof(Collider)) as Collider).Where(c => c != null && c.enabled).Distinct().ToList();
            var now = new HashSet<(Collider, Collider)>();
            if (rec.Count > 0)
                foreach (var b in Roots.ToArray().SelectMany(r => r.Walk(true)).Where(g => g.GetExisting(typeof(Rigidbody)) != null).SelectMany(g => g._components.OfType<Collider>()).Where(c => c.enabled).ToList())
                    foreach (var a in rec)
                    {
                        Bounds x = a.bounds, y = b.bounds;
                        if (a.gameObject == b.gameObject || Math.Abs(x.center.x - y.center.x) > x.extents.x + y.extents.x || Math.Abs(x.center.y - y.center.y) > x.extents.y + y.extents.y || Math.Abs(x.center.z - y.center.z) > x.extents.z + y.extents.z) continue;
                        if (now.Add((a, b)) && !_touching.Contains((a, b)) && a.gameObject.Live) a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    }
            _touching = now;
        }

        static void Each(string message)
        {
            int n = Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = Behaviours[i];
                if (!mb._destroyed && mb._onEnabled && mb._started) Msg.Call(mb, message);
            }
        }

        /// <summary>
        /// Any yielded value other than WaitForSeconds or a Coroutine, including null, resumes in
        /// the next frame's coroutine pass, whereas Unity times some yield instructions, such as
        /// WaitForEndOfFrame, differently.
        /// </summary>
        static bool Ready(Coroutine c)
        {
            if (c.Wait is WaitForSeconds) return GameTime >= c.WakeTime;
            if (c.Wait is Coroutine n) return n.Done;
            return true;
        }

        static void LoadLevelNow()
        {
            var name = PendingLevel;
            PendingLevel = null;
            foreach (var r in Roots.ToArray())
                if (!r._keep && (r.hideFlags & HideFlags.DontSave) == 0) DestroyNow(r);
            var file = Path.Combine(Host.ResourcesPath ?? "", "Scenes", name + ".scene");
            if (!File.Exists(file)) { Debug.LogError("Scene not found: " + file); return; }
            // the scene's root, named after it; a line "--- <Name>" starts another root object of the scene
            foreach (var part in ("--- " + name + "\n" + File.ReadAllText(file)).Split("--- ", StringSplitOptions.RemoveEmptyEntries))
            {
                int nl = part.IndexOf('\n');
                var root = Prefabs.Build(nl < 0 ? "" : part.Substring(nl + 1), (nl < 0 ? part : part.Substring(0, nl)).Trim(), p => Resources.Load(p));
                root._asset = false;
                Roots.Add(root);
                Refresh(root);
            }
        }
    }

    public static class Time
    {
        internal const float Step = 0.0625f; // fixed frame step (16 frames per game second)
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// This is a fixed 0.0625 seconds scaled by timeScale, for example 0.03125 at a timeScale
        /// of 0.5, rather than the measured frame time that Unity reports.
        /// </summary>
        public static float deltaTime => Step * timeScale;
        /// <summary>
        /// This grows by the fixed step once per frame, regardless of wall-clock time, unlike
        /// Unity, which reports real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => Engine.RealTime;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(Host.DataPath); return Host.DataPath; } }
        public static string streamingAssetsPath => Host.DataPath + "/StreamingAssets";
        /// <summary>
        /// The value is only stored and does not change how often frames run, whereas Unity caps
        /// the frame rate to it.
        /// </summary>
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// This stub always reports a local-network connection, while Unity reports the device's
        /// actual reachability.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void LoadLevel(string name) => Engine.PendingLevel = name; // done at the end of the frame
        /// <summary>
        /// The URL is only written to standard error in this stub, whereas Unity opens it in the
        /// system browser.
        /// </summary>
        public static void OpenURL(string url) => Console.Error.WriteLine("Application.OpenURL: " + url);

        /// <summary>
        /// This stub only sets QuitCalled and broadcasts OnApplicationQuit, so frames keep running
        /// until the host stops them, whereas a Unity player shuts down.
        /// </summary>
        public static void Quit()
        {
            if (Host.QuitCalled) return;
            Host.QuitCalled = true;
            Console.Error.WriteLine("Application.Quit");
            Engine.Broadcast("OnApplicationQuit", null);
        }
    }
}
