// Stand-in for Unity's player loop: what Unity itself does with scenes, prefabs and frames.
// The example program and the tests drive the game through this class; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The fixed length of one frame in seconds.</summary>
        public static float FrameTime = 0.02f;
        public static int Frame;
        /// <summary>Every line the game logged, for tests to read.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Whether logged lines are also written to the console.</summary>
        public static bool Echo = true;
        /// <summary>Addresses Application.OpenURL was asked to open.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>The last scene loaded.</summary>
        public static string LoadedScene;
        /// <summary>Raised when a fresh world starts, so stand-ins clear their static state.</summary>
        public static event Action Reset;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        static int templateDepth, loadingDepth;
        static bool inFrame, endOfFramePhase;
        internal static double time;

        internal static bool BuildingTemplate { get { return templateDepth > 0; } }

        // ---- the host's API: scenes, prefabs, frames ----

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes[name] = build;
            sceneNames[buildIndex] = name;
        }

        /// <summary>A prefab is built once, on first use, as a template outside the scene.</summary>
        public static void RegisterPrefab(string name, Func<GameObject> build)
        {
            prefabBuilders[name] = build;
            prefabs.Remove(name);
        }

        public static GameObject Prefab(string name)
        {
            GameObject template;
            if (prefabs.TryGetValue(name, out template)) return template;
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(name, out build)) return null;
            template = Template(build);
            template.name = name;
            prefabs[name] = template;
            return template;
        }

        /// <summary>Builds objects that stay outside the scene, as assets do, for Instantiate to clone.</summary>
        public static GameObject Template(Func<GameObject> build)
        {
            templateDepth++;
            try { return build(); }
            finally { templateDepth--; }
        }

        public static void Post(Action action) { posted.Add(action); }

        public static void Step() { Step(1); }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) RunFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            Step(frames);
        }

        /// <summary>Steps frames until the condition holds or the time runs out; answers whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = time + maxSeconds;
            while (!condition())
            {
                if (time >= end) return false;
                RunFrame();
            }
            return true;
        }

        /// <summary>Starts a fresh world: no objects, no pending work, time 0, empty PlayerPrefs.</summary>
        public static void NewWorld()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            posted.Clear();
            startQueue.Clear();
            routines.Clear();
            deferred.Clear();
            pendingLoads.Clear();
            asyncLoads.Clear();
            Log.Clear();
            OpenedURLs.Clear();
            LoadedScene = null;
            Frame = 0;
            time = 0;
            loadingDepth = 0;
            inFrame = false;
            PlayerPrefs.Clear();
            Physics.Clear();
            Media.Clear();
            Social.Clear();
            if (Reset != null) Reset();
        }

        // ---- what the stand-ins use ----

        public static void Broadcast(string method, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && c.IsAlive) Call(c, method, args);
            }
        }

        /// <summary>Calls a named method (private too, base classes too); false when there is none.</summary>
        public static bool Call(Component target, string method, object[] args)
        {
            if (args == null) args = new object[0];
            MethodInfo chosen = null;
            foreach (MethodInfo m in FindMethods(target.GetType(), method))
            {
                int n = m.GetParameters().Length;
                if (n == args.Length) { chosen = m; break; }
                if (n == 0 && chosen == null) chosen = m;
            }
            if (chosen == null) return false;
            try
            {
                object result = chosen.Invoke(target, chosen.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo[] found = FindMethods(type, name);
            return found.Length > 0 ? found[0] : null;
        }

        static MethodInfo[] FindMethods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (methods.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            found = list.ToArray();
            methods[key] = found;
            return found;
        }

        // ---- the engine's own bookkeeping ----

        internal static IEnumerable<GameObject> SceneObjects() { return objects; }

        internal static void Register(GameObject go)
        {
            if (!go.isTemplate) objects.Add(go);
        }

        /// <summary>A component added to a live object wakes at once; during a scene build, after it.</summary>
        internal static void Added(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isTemplate) return;
            if (loadingDepth > 0) { deferred.Add(c); return; }
            if (go.activeInHierarchy) AwakeComponent(c);
        }

        static void AwakeComponent(Component c)
        {
            c.awoken = true;
            if (!(c is MonoBehaviour)) return;
            Call(c, "Awake", null);
            if (c.IsAlive && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.enabledCalled) return;
            c.enabledCalled = true;
            Call(c, "OnEnable", null);
            QueueStart(c);
        }

        internal static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, "OnDisable", null);
        }

        internal static void QueueStart(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                startQueue.Add(mb);
            }
        }

        /// <summary>Wakes or re-enables every component of an object that has just become active.</summary>
        internal static void Awaken(GameObject go)
        {
            if (go.isTemplate) return;
            if (loadingDepth > 0)
            {
                foreach (Component c in go.GetComponentsInChildren<Component>(true)) deferred.Add(c);
                return;
            }
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.IsAlive || !go.activeInHierarchy) return;
                if (!c.awoken) AwakeComponent(c);
                else if (c is MonoBehaviour && ((Behaviour)c).enabled) Enable(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Awaken(child.gameObject);
        }

        /// <summary>An object going inactive disables its scripts and stops their coroutines.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !mb.awoken) continue;
                // Coroutines stop with the object; InvokeRepeating timers go on, as in Unity.
                foreach (Coroutine co in mb.coroutines) if (co.repeat == null) co.finished = true;
                mb.coroutines.RemoveAll(x => x.finished);
                Disable(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && c.awoken) Call(c, "OnDestroy", null);
                c.destroyed = true;
            }
            go.destroyed = true;
            go.transform.SetParentQuiet(null);
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                foreach (Coroutine co in mb.coroutines) co.finished = true;
                Disable(mb);
                Call(mb, "OnDestroy", null);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---- coroutines ----

        internal static void Resume(Coroutine co)
        {
            if (co.finished) return;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.finished)
            {
                co.finished = true;
                co.owner.coroutines.Remove(co);
                return;
            }
            object y = co.routine.Current;
            co.waitingFor = null;
            co.endOfFrame = false;
            co.resumeTime = -1f;
            if (y is WaitForSeconds) co.resumeTime = (float)time + ((WaitForSeconds)y).seconds;
            else if (y is WaitForEndOfFrame) { co.endOfFrame = true; co.resumeFrame = endOfFramePhase || !inFrame ? Frame + 1 : Frame; }
            else if (y is Coroutine || y is AsyncOperation) co.waitingFor = y;
            else co.resumeFrame = Frame + 1;
            if (!routines.Contains(co)) routines.Add(co);
        }

        static bool Ready(Coroutine co)
        {
            if (co.repeat != null) return time >= co.resumeTime - 1e-6;
            if (co.endOfFrame) return endOfFramePhase && Frame >= co.resumeFrame;
            if (endOfFramePhase) return false;
            if (co.waitingFor is Coroutine) return ((Coroutine)co.waitingFor).finished;
            if (co.waitingFor is AsyncOperation) return ((AsyncOperation)co.waitingFor).isDone;
            if (co.resumeTime >= 0f) return time >= co.resumeTime - 1e-6;
            return Frame >= co.resumeFrame;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.finished || !co.owner.IsAlive) continue;
                if (co.repeat == null && !co.owner.gameObject.activeInHierarchy) continue;
                if (!Ready(co)) continue;
                if (co.repeat != null) co.repeat();
                else Resume(co);
            }
            routines.RemoveAll(c => c.finished || !c.owner.IsAlive);
        }

        internal static void TrackTimer(Coroutine co) { routines.Add(co); }

        // ---- frames ----

        static void RunFrame()
        {
            RunPendingLoads();
            inFrame = true;
            Frame++;
            // Each frame advances time by exactly FrameTime, so frame length never varies. In
            // Unity, the frame length follows the real clock.
            time += FrameTime;
            Action[] actions = posted.ToArray();
            posted.Clear();
            foreach (Action a in actions)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            RunStarts();
            // FixedUpdate runs exactly once per frame here, with the same step as Update. Unity
            // runs it on its own fixed timestep, so it can run zero, one or several times in a
            // frame.
            Each("FixedUpdate");
            Physics.Simulate(FrameTime);
            RunStarts();
            Each("Update");
            RunCoroutines();
            Each("LateUpdate");
            endOfFramePhase = true;
            RunCoroutines();
            endOfFramePhase = false;
            RunPendingLoads();
            foreach (AsyncOperation op in asyncLoads.ToArray())
            {
                if (op.allowSceneActivation && op.frameAsked < Frame)
                {
                    asyncLoads.Remove(op);
                    Load(op.sceneName, false);
                    op.progress = 1f;
                    op.isDone = true;
                }
                else op.progress = 0.9f;
            }
            inFrame = false;
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (!mb.IsAlive || mb.started) continue;
                    if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
        }

        static void Each(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || !mb.started || !mb.enabled || !mb.IsAlive || !go.activeInHierarchy) continue;
                    Call(mb, message, null);
                }
            }
        }

        // ---- scenes ----

        internal static string SceneName(int index)
        {
            string name;
            return sceneNames.TryGetValue(index, out name) ? name : null;
        }

        internal static bool HasScene(string name, int index)
        {
            if (name != null && scenes.ContainsKey(name)) return true;
            Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        internal static void RequestLoad(string name, bool additive)
        {
            pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
        }

        internal static void RequestAsync(AsyncOperation op)
        {
            op.frameAsked = Frame;
            asyncLoads.Add(op);
        }

        static void RunPendingLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Load(load.Key, load.Value);
            }
        }

        static void Load(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyObject(go);
            }
            loadingDepth++;
            try { scenes[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { loadingDepth--; }
            LoadedScene = name;
            Component[] woken = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in woken)
                if (c.IsAlive && !c.awoken && c.gameObject.activeInHierarchy) AwakeComponent(c);
        }
    }
}
