// Stand-in for the Unity engine (UnityEngine): the host side — frame loop, message order, destroy, scenes and assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Not a Unity type: the engine's host part, driven by the host program (example/) and the tests.</summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int deferAwake, buildingAssets;
        internal static bool building => deferAwake > 0;
        static float fixedAccumulator;
        internal static AsyncOperation pendingLoad;

        internal static Action<float> physicsStep;
        internal static Action afterUpdate;
        /// <summary>Called at the start of every frame (the host hooks its input devices here).</summary>
        public static Action frameStart;
        /// <summary>Length of one frame in unscaled seconds.</summary>
        public static float frameLength = 0.02f;
        /// <summary>Build index of the scene loaded last.</summary>
        public static int currentScene { get; private set; } = -1;
        /// <summary>Number of scene loads so far (a reload of the same scene counts).</summary>
        public static int loadCount { get; private set; }
        /// <summary>Every exception the game's scripts threw (Unity logs them and goes on).</summary>
        public static readonly List<string> errors = new List<string>();
        public static string projectRoot = FindRoot();

        static string FindRoot()
        {
            string env = System.Environment.GetEnvironmentVariable("GAME_ROOT");
            if (!string.IsNullOrEmpty(env)) return env;
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && Directory.Exists(Path.Combine(d.FullName, "src"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        public static void RegisterScene(int buildIndex, Action builder) { scenes[buildIndex] = builder; }

        public static GameObject Asset(string name)
        {
            buildingAssets++;
            try { return new GameObject(name); } finally { buildingAssets--; }
        }
        public static void BuildAsset(Action build)
        {
            buildingAssets++;
            try { build(); } finally { buildingAssets--; }
        }

        /// <summary>Builds objects as a scene does: Awake and OnEnable run after the whole build.</summary>
        public static void Build(Action build)
        {
            deferAwake++;
            try { build(); } finally { deferAwake--; }
            FlushAwake();
        }

        /// <summary>Destroys every object, kept ones too, and resets time: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.isAsset) DestroyNow(go);
            objects.Clear(); components.Clear(); coroutines.Clear(); pendingDestroy.Clear(); pendingAwake.Clear();
            errors.Clear();
            pendingLoad = null; currentScene = -1; fixedAccumulator = 0;
            Time.time = Time.unscaledTime = Time.fixedTime = 0; Time.frameCount = 0; Time.timeScale = 1;
        }

        public static void LoadScene(int buildIndex)
        {
            if (!scenes.TryGetValue(buildIndex, out Action builder)) throw new ArgumentException("Scene with build index " + buildIndex + " is not registered");
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            Compact();
            currentScene = buildIndex;
            loadCount++;
            Build(builder);
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            frameStart?.Invoke();
            Time.frameCount++;
            Time.unscaledDeltaTime = frameLength;
            // Time moves by the fixed frameLength each frame, for example 0.02 s, not by
            // wall-clock time as in Unity.
            Time.unscaledTime += frameLength;
            Time.deltaTime = frameLength * Time.timeScale;
            Time.time += Time.deltaTime;

            RunStarts();
            fixedAccumulator += Time.deltaTime;
            float dt = Time.deltaTime;
            // FixedUpdate runs as many times as the accumulated scaled time allows. Unity caps
            // this through Time.maximumDeltaTime, but nothing here does.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                physicsStep?.Invoke(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }
            Broadcast("Update");
            RunCoroutines(false);
            afterUpdate?.Invoke();
            Broadcast("LateUpdate");
            // End-of-frame coroutines run straight after LateUpdate because nothing is rendered
            // here. In Unity they run after rendering.
            RunCoroutines(true);
            RunDestroys();
            if (pendingLoad != null && pendingLoad.progress >= 0.9f && pendingLoad.allowSceneActivation)
            {
                AsyncOperation op = pendingLoad;
                pendingLoad = null;
                LoadScene(op.sceneIndex);
                op.progress = 1f;
                op.isDone = true;
            }
            else pendingLoad?.Advance();
            Compact();
        }

        internal static bool IsLive(Component c) { return !c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy; }
        internal static bool IsLive(GameObject g) { return !g.destroyed && !g.isAsset && g.activeInHierarchy; }

        static void RunStarts()
        {
            for (int i = 0; i < components.Count; i++)
                if (components[i] is MonoBehaviour mb && !mb.started && mb.awoken && mb.enabledValue && IsLive(mb))
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
        }

        static void Broadcast(string message)
        {
            int count = components.Count;
            for (int i = 0; i < count; i++)
                if (components[i] is MonoBehaviour mb && mb.started && mb.enabledValue && IsLive(mb)) Call(mb, message, null);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = coroutines[i];
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (c.Ready(endOfFrame)) c.Step();
            }
        }

        static void Compact()
        {
            coroutines.RemoveAll(c => c.done);
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void Report(Object where, string message, Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string text = where?.GetType().Name + "." + message + ": " + e.GetType().Name + ": " + e.Message;
            errors.Add(text + "\n" + e.StackTrace);
            Console.Error.WriteLine("[error] " + text);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message by name (public or private, 0 or 1 parameter); exceptions are reported as Unity logs them.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
            try
            {
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(mb, name, e); }
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (deferAwake > 0) { pendingAwake.Add(mb); return; }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        internal static void FlushAwake()
        {
            if (deferAwake > 0) return;
            while (pendingAwake.Count > 0)
            {
                var list = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (MonoBehaviour mb in list)
                    if (!mb.destroyed && IsLive(mb)) Activate(mb);
            }
        }

        internal static List<(GameObject go, bool active)> ActiveSnapshot(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            void Walk(GameObject g) { list.Add((g, g.activeInHierarchy)); foreach (Transform t in g.transform.children) Walk(t.gameObject); }
            Walk(root);
            return list;
        }

        internal static void ApplyActivation(List<(GameObject go, bool active)> before)
        {
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (was == now || go.isAsset) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now) { if (!mb.awoken || mb.enabledValue) Activate(mb); }
                    else
                    {
                        foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
                        if (mb.enabledValue && mb.awoken) Call(mb, "OnDisable", null);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroy.Add((obj, Time.time + delay)); }

        static void RunDestroys()
        {
            var due = pendingDestroy.Where(p => p.at <= Time.time).ToList();
            pendingDestroy.RemoveAll(p => p.at <= Time.time);
            foreach (var p in due) if (!p.obj.destroyed) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                    bool live = go.activeInHierarchy && !go.isAsset;
                    foreach (Component c in go.components.ToArray()) DestroyComponent(c, live);
                    go.transform.RemoveFromParent();
                    go.destroyed = true;
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c, c.gameObject.activeInHierarchy && !c.gameObject.isAsset);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c, bool live)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (live && mb.enabledValue) Call(mb, "OnDisable", null);
                Call(mb, "OnDestroy", null);
            }
            c.OnComponentDestroyed();
            c.destroyed = true;
        }
    }
}
