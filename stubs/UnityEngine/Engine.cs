// Stand-in only: the simulated engine loop (frames, messages, activation, destruction, scenes) and the host's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const int FrameRate = 60;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static AsyncOperation pendingLoad;
        internal static int phase; // 0 idle, 1 fixed, 2 update, 3 end of frame
        static string activeScene = "";

        public static List<string> Exceptions { get; } = new List<string>();
        public static TextWriter Log = Console.Out;
        public static string ActiveScene => activeScene;

        public static IEnumerable<GameObject> SceneRoots
        {
            get
            {
                var l = new List<GameObject>();
                foreach (var g in objects) if (!g.destroyed && g.tr.parentT == null && !g.assetRoot) l.Add(g);
                return l;
            }
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
                foreach (var g in objects.ToArray()) if (!g.destroyed && g.tr.parentT == null) DestroyNow(g);
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); coroutines.Clear();
            scenes.Clear(); pendingLoad = null; activeScene = ""; phase = 0;
            Time.ResetClock();
            Input.ResetInput();
            Random.InitState(System.Random.Shared.Next());
            AudioSource.Played.Clear();
            Application.OpenedUrls.Clear();
            Exceptions.Clear();
            PlayerPrefs.Clear();
            EventSystems.EventSystem.ResetCurrent();
        }

        public static void Configure(RuntimePlatform platform, string persistentDataPath)
        {
            Application.platform = platform;
            Application.persistentDataPath = persistentDataPath;
            if (!string.IsNullOrEmpty(persistentDataPath)) Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        internal static bool HasScene(string name) => scenes.ContainsKey(name);

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            // The old scene is torn down and the new one built inside this call, whereas Unity's
            // SceneManager.LoadScene takes effect at the next frame.
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.tr.parentT == null && !g.assetRoot && !g.ddol) DestroyNow(g);
            activeScene = name;
            try { build(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static GameObject CreatePrefab(string name)
        {
            var g = new GameObject(name, new RectTransform());
            g.assetRoot = true;
            return g;
        }

        public static void SetFocus(bool focus) => SendAll("OnApplicationFocus", focus, true);
        public static void Quit() => SendAll("OnApplicationQuit", null, false);

        public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);
        public static void PressKeyUp(KeyCode key) => Input.PressKeyUp(key);

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        // Stand-in only: coarse frames for long waits; every clock advances by secondsPerFrame per frame.
        public static void Step(int frames, float secondsPerFrame) { for (int i = 0; i < frames; i++) Frame(secondsPerFrame); }
        public static void Step() => Frame(1f / FrameRate);
        static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            // The fixed phase runs exactly once per frame and only resumes coroutines waiting on
            // WaitForFixedUpdate. FixedUpdate messages are never sent here, whereas Unity calls
            // FixedUpdate zero or more times per frame according to its fixed timestep.
            phase = 1;
            RunCoroutines(1);
            phase = 2;
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) CallStart(mb);
            CallStarted("Update");
            RunCoroutines(2);
            pendingLoad?.Tick();
            CallStarted("LateUpdate");
            phase = 3;
            RunCoroutines(3);
            phase = 0;
            FlushDestroys();
            Input.EndFrame();
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (!o.destroyed) DestroyNow(o);
            }
        }

        static void CallStarted(string msg)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Messages.Call(mb, msg);
        }

        static void CallStart(MonoBehaviour mb)
        {
            mb.started = true;
            var m = Messages.Find(mb.GetType(), "Start", null);
            if (m == null) return;
            object r = Messages.Invoke(mb, m, null);
            if (r is IEnumerator e) StartCoroutine(mb, e);
        }

        static void SendAll(string msg, object arg, bool onlyEnabled)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go.activeInHierarchy && (!onlyEnabled || mb.enabled))
                {
                    var m = Messages.Find(mb.GetType(), msg, arg);
                    if (m != null) Messages.Invoke(mb, m, arg);
                }
        }

        internal static IEnumerable<Object> FindAll(Type t)
        {
            foreach (var g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (t.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps.ToArray()) if (!c.destroyed && t.IsInstanceOfType(c)) yield return c;
            }
        }

        // --- activation ---

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.enableSent = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) AwakeAndEnable(mb);
            foreach (var ch in go.tr.children.ToArray()) if (ch.go.selfActive) Activate(ch.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    SendDisable(mb);
                    StopCoroutines(mb, _ => true);
                }
            foreach (var ch in go.tr.children.ToArray()) if (ch.go.selfActive) Deactivate(ch.go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.go.activeInHierarchy) return;
            if (mb.enabled) AwakeAndEnable(mb);
            else SendDisable(mb);
        }

        static void SendDisable(MonoBehaviour mb)
        {
            if (mb.enableSent) { mb.enableSent = false; Messages.Call(mb, "OnDisable"); }
        }

        internal static void RemoveRef<T>(List<T> l, T x) where T : class
        {
            int i = l.FindIndex(e => ReferenceEquals(e, x));
            if (i >= 0) l.RemoveAt(i);
        }

        // --- destruction ---

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || o.dying) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                CollectTree(go, all);
                foreach (var g in all) g.dying = true;
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in all)
                    foreach (var c in g.comps.ToArray())
                        if (c is MonoBehaviour mb)
                        {
                            StopCoroutines(mb, _ => true);
                            if (mb.awoken && !mb.destroyed) Messages.Call(mb, "OnDestroy");
                        }
                if (go.tr.parentT != null) RemoveRef(go.tr.parentT.children, go.tr);
                go.tr.parentT = null;
                foreach (var g in all)
                {
                    foreach (var c in g.comps)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) RemoveRef(behaviours, mb);
                    }
                    g.destroyed = true;
                    RemoveRef(objects, g);
                }
            }
            else if (o is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            }
            else if (o is Component c)
            {
                c.dying = true;
                if (c is MonoBehaviour mb)
                {
                    SendDisable(mb);
                    StopCoroutines(mb, _ => true);
                    if (mb.awoken) Messages.Call(mb, "OnDestroy");
                    RemoveRef(behaviours, mb);
                }
                if (c.go != null) RemoveRef(c.go.comps, c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void CollectTree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var ch in g.tr.children) CollectTree(ch.go, all);
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine);
            coroutines.Add(c);
            c.Resume();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == mb && !c.done && match(c)) c.Stop();
        }

        static void RunCoroutines(int ph)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.ReadyIn(ph)) c.Resume();
            coroutines.RemoveAll(c => c.done);
        }
    }

    // Engine messages found by name (any access level, most-derived declaration first), cached per type.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Candidates(Type t, string name)
        {
            if (cache.TryGetValue((t, name), out var ms)) return ms;
            var l = new List<MethodInfo>();
            for (var bt = t; bt != null && bt != typeof(MonoBehaviour) && bt != typeof(Behaviour) && bt != typeof(Component); bt = bt.BaseType)
                foreach (var m in bt.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() || SameSig(x, m)))
                        l.Add(m);
            return cache[(t, name)] = l.ToArray();
        }
        static bool SameSig(MethodInfo a, MethodInfo b)
        {
            var pa = a.GetParameters(); var pb = b.GetParameters();
            return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
        }

        internal static MethodInfo Find(Type t, string name, object arg)
        {
            MethodInfo none = null;
            foreach (var m in Candidates(t, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                if (ps.Length == 0 && none == null) none = m;
            }
            return none;
        }

        internal static object Invoke(Object target, MethodInfo m, object arg)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name, null);
            if (m != null) Invoke(mb, m, null);
        }

        internal static bool Send(GameObject go, string name, object arg, bool onlyEnabled = false)
        {
            bool any = false;
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && (!onlyEnabled || mb.enabled))
                {
                    var m = Find(mb.GetType(), name, arg);
                    if (m == null) continue;
                    any = true;
                    Invoke(mb, m, arg);
                }
            return any;
        }
    }
}
