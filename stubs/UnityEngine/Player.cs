// Stand-in for the Unity player's runtime: the frame loop, the script lifecycle in Unity's order, coroutines,
// the main-thread SynchronizationContext, scenes and prefabs as the start (host/) describes them, and the
// linking of serialized fields to blank objects where a scene or prefab would have linked real ones.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>What the start says of one scene root or one Resources prefab: its name, scripts and the
    /// linked children that the scene or prefab keeps inactive at first.</summary>
    public class ObjectSpec
    {
        public string name;
        public Type[] scripts = new Type[0];
        public string[] inactive = new string[0];
        /// <summary>The scene's or prefab's own serialized values (strings, numbers), set after linking, before Awake.</summary>
        public Action<GameObject> values;
        public ObjectSpec(string name, params Type[] scripts) { this.name = name; this.scripts = scripts; }
    }

    public static class Player
    {
        public static readonly Dictionary<string, ObjectSpec[]> scenes = new Dictionary<string, ObjectSpec[]>();
        public static readonly Dictionary<string, ObjectSpec> prefabs = new Dictionary<string, ObjectSpec>();
        /// <summary>"Type.field" of a serialized GameObject field that a scene links to a prefab -> the prefab's Resources path.</summary>
        public static readonly Dictionary<string, string> fieldPrefabs = new Dictionary<string, string>();
        public static string resourcesFolder;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static readonly MainThreadContext context = new MainThreadContext();
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double skipped;
        static int building;
        internal static Thread mainThread;
        internal static float frameStart, lastFrameStart;
        internal static int frameCount;

        internal static float now { get { return (float)(clock.Elapsed.TotalSeconds + skipped); } }
        /// <summary>Moves the player's clock on, as if that much time had passed.</summary>
        public static void skipTime(float seconds) { skipped += seconds; }

        internal static IEnumerable<GameObject> allObjects() { return objects.Where(o => !o.destroyed).ToArray(); }
        public static GameObject[] rootObjects() { return objects.Where(o => !o.destroyed && o.transform.parent == null).ToArray(); }
        internal static void register(GameObject go) { objects.Add(go); go.sceneValue = SceneManagement.SceneManager.GetActiveScene(); }

        /// <summary>Makes this thread the player's main thread, with Unity's SynchronizationContext.</summary>
        public static void boot()
        {
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Ends the running app: every object is destroyed, kept ones too, and the saved files are read
        /// again at the next use, so that the next scene load is a new start of the app.</summary>
        public static void reset()
        {
            foreach (var go in rootObjects()) destroyNow(go);
            objects.Clear(); toStart.Clear(); pendingDestroy.Clear(); prefabCache.Clear();
            context.clear();
            PlayerPrefs.reload();
            SystemInfo.device = null;
            Application.temporary = null;
        }

        // ---------------- lifecycle ----------------
        internal static void componentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || building > 0) return;
            if (mb.gameObject.activeInHierarchy) wake(mb);
        }

        static void wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                callMessage(mb, "Awake", null);
            }
            if (mb.enabledValue && !mb.enabledCalled && mb.gameObject.activeInHierarchy && !mb.destroyed)
            {
                mb.enabledCalled = true;
                callMessage(mb, "OnEnable", null);
            }
            if (!mb.started && !toStart.Contains(mb)) toStart.Add(mb);
        }

        internal static void activated(GameObject go)
        {
            if (building > 0) return;
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(false)) if (!mb.destroyed) wake(mb);
        }

        internal static void deactivated(GameObject go)
        {
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                foreach (var co in mb.coroutines) co.stopped = true;
                if (mb.enabledCalled) { mb.enabledCalled = false; callMessage(mb, "OnDisable", null); }
            }
        }

        internal static void enabledChanged(Behaviour b, bool value)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            if (value) wake(mb);
            else if (mb.enabledCalled) { mb.enabledCalled = false; callMessage(mb, "OnDisable", null); }
        }

        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static MethodInfo findMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a Unity message on a component if it has one; an IEnumerator result runs as a coroutine.</summary>
        internal static void callMessage(Component c, string name, object arg)
        {
            var m = findMethod(c.GetType(), name);
            if (m == null) return;
            object result;
            try
            {
                result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            var routine = result as IEnumerator;
            if (routine != null && c is MonoBehaviour) startCoroutine((MonoBehaviour)c, routine);
        }

        // ---------------- destroy ----------------
        internal static void destroyLater(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, now + t));
        }

        internal static void destroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToArray()) destroyNow(child.gameObject);
                if (go.activeInHierarchy) deactivated(go);
                foreach (var c in go.components.ToArray()) destroyComponent(c, false);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null) { destroyComponent(comp, true); return; }
            obj.destroyed = true;
        }

        static void destroyComponent(Component c, bool alone)
        {
            if (c.destroyed) return;
            // A Transform destroyed on its own is skipped silently here. Unity logs an error
            // instead, because a Transform can only go with its GameObject.
            if (c is Transform && alone) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                foreach (var co in mb.coroutines) co.stopped = true;
                if (alone && mb.enabledCalled) { mb.enabledCalled = false; callMessage(mb, "OnDisable", null); }
                if (mb.awoken) callMessage(mb, "OnDestroy", null);
                toStart.Remove(mb);
            }
            c.destroyed = true;
            if (alone) c.gameObject.components.Remove(c);
        }

        // ---------------- coroutines ----------------
        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            owner.coroutines.Add(co);
            co.step();
            return co;
        }

        // ---------------- the frame ----------------
        /// <summary>Runs one frame: posted continuations, Start, Update, coroutines, LateUpdate, destroys.</summary>
        public static void frame()
        {
            if (mainThread == null) boot();
            lastFrameStart = frameStart == 0 ? now : frameStart;
            frameStart = now;
            frameCount++;
            context.runPending();

            foreach (var mb in toStart.ToArray())
            {
                toStart.Remove(mb);
                if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) { if (!mb.destroyed && !mb.started) toStart.Add(mb); continue; }
                mb.started = true;
                callMessage(mb, "Start", null);
            }
            toStart.RemoveAll(mb => mb.destroyed);

            var live = behaviours();
            // Only Update and LateUpdate run in a frame. This stub never calls FixedUpdate, which
            // Unity calls on its fixed timestep.
            foreach (var mb in live) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) callMessage(mb, "Update", null);
            context.runPending();
            foreach (var mb in live)
            {
                if (mb.destroyed) continue;
                foreach (var co in mb.coroutines.ToArray()) if (!co.done && !co.stopped && co.steppedFrame != frameCount) co.step();
                mb.coroutines.RemoveAll(c => c.done || c.stopped);
            }
            foreach (var mb in live) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) callMessage(mb, "LateUpdate", null);

            foreach (var d in pendingDestroy.ToArray())
            {
                if (d.Value > now) continue;
                pendingDestroy.Remove(d);
                destroyNow(d.Key);
            }
            context.runPending();
        }

        static List<MonoBehaviour> behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) { var mb = c as MonoBehaviour; if (mb != null) list.Add(mb); }
            return list;
        }

        /// <summary>Runs frames, about 60 a second, until the condition holds or the time (real seconds) runs out.</summary>
        public static bool runUntil(Func<bool> condition, float seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                frame();
                if (condition()) return true;
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(15);
            }
        }
        public static void run(float seconds) { runUntil(() => false, seconds); }

        // ---------------- scenes and prefabs ----------------
        internal static void loadScene(string sceneName)
        {
            ObjectSpec[] roots;
            if (!scenes.TryGetValue(sceneName, out roots)) throw new ArgumentException("Scene '" + sceneName + "' is not described by the start");
            foreach (var go in rootObjects()) if (!go.keepOnLoad) destroyNow(go);
            pendingDestroy.RemoveAll(d => d.Key.destroyed);
            SceneManagement.SceneManager.setActive(sceneName);
            var made = new List<GameObject>();
            building++;
            try { foreach (var spec in roots) made.Add(build(spec, false)); }
            finally { building--; }
            foreach (var go in made) if (go.activeInHierarchy) activated(go);
        }

        /// <summary>Makes an object with its scripts and links their serialized fields, without waking it.</summary>
        static GameObject build(ObjectSpec spec, bool asPrefab)
        {
            var go = new GameObject(spec.name, asPrefab);
            foreach (var t in spec.scripts) go.AddComponent(t);
            foreach (var c in go.components.ToArray()) link(c, 0, new HashSet<Type>());
            foreach (var name in spec.inactive) foreach (var t in go.GetComponentsInChildren<Transform>(true)) if (t.gameObject.name == name) t.gameObject.activeSelfValue = false;
            if (spec.values != null) spec.values(go);
            return go;
        }

        internal static GameObject loadPrefab(string path)
        {
            GameObject go;
            if (prefabCache.TryGetValue(path, out go)) return go;
            ObjectSpec spec;
            // A Resources path with no prefab spec still gives an empty GameObject, cached under
            // that path. Unity's Resources.Load returns null for an asset that does not exist.
            if (!prefabs.TryGetValue(path, out spec)) spec = new ObjectSpec(path.Substring(path.LastIndexOf('/') + 1));
            building++;
            try { go = build(spec, true); }
            finally { building--; }
            go.placeholder = spec.scripts.Length == 0;
            prefabCache[path] = go;
            return go;
        }

        const int linkDepth = 4;
        static readonly Type[] assetTypes = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Font), typeof(TextAsset), typeof(RenderTexture), typeof(AnimationClip), typeof(RuntimeAnimatorController), typeof(Shader) };

        static void link(Component c, int depth, HashSet<Type> chain)
        {
            if (depth > linkDepth || c is Transform) return;
            var type = c.GetType();
            if (!chain.Add(type)) return;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    // Unity leaves an unlinked serialized object field null and an unlinked array
                    // empty. This stub fills them through blank(): arrays get three elements,
                    // GameObject and component fields get a new placeholder child (nested no
                    // deeper than linkDepth), and asset fields get a new asset when the type has a
                    // public constructor with no arguments.
                    if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        var et = ft.GetElementType();
                        var arr = Array.CreateInstance(et, 3);
                        for (int i = 0; i < 3; i++) arr.SetValue(blank(c, f.Name + i, et, depth, chain), i);
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(ft)); // Unity's serialized lists start empty
                    }
                    else if (typeof(Object).IsAssignableFrom(ft))
                    {
                        f.SetValue(c, blank(c, f.Name, ft, depth, chain, type.Name + "." + f.Name));
                    }
                }
            }
            chain.Remove(type);
        }

        static Object blank(Component owner, string name, Type type, int depth, HashSet<Type> chain, string key = null)
        {
            string prefabPath;
            if (type == typeof(GameObject) && key != null && fieldPrefabs.TryGetValue(key, out prefabPath)) return loadPrefab(prefabPath);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
                var go = new GameObject(name, owner.gameObject.isPrefab);
                go.placeholder = true;
                go.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
                var comp = go.AddComponent(type);
                link(comp, depth + 1, chain);
                return comp;
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        internal static void beginBuild() { building++; }
        internal static void endBuild() { building--; }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
            public override void Post(SendOrPostCallback d, object state) { queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == mainThread) d(state);
                else { var done = new ManualResetEventSlim(); Post(s => { d(s); done.Set(); }, state); done.Wait(); }
            }
            public override SynchronizationContext CreateCopy() { return this; }
            public void clear() { KeyValuePair<SendOrPostCallback, object> item; while (queue.TryDequeue(out item)) { } }
            public void runPending()
            {
                int n = queue.Count;
                KeyValuePair<SendOrPostCallback, object> item;
                while (n-- > 0 && queue.TryDequeue(out item))
                {
                    try { item.Key(item.Value); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float waitUntil;
        internal bool done, stopped;
        internal string methodName;
        internal int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        bool waiting()
        {
            if (waitingFor == null) return false;
            var ws = waitingFor as WaitForSeconds;
            if (ws != null) return Player.now < waitUntil;
            var wr = waitingFor as WaitForSecondsRealtime;
            if (wr != null) return Player.now < waitUntil;
            var cy = waitingFor as CustomYieldInstruction;
            if (cy != null) return cy.keepWaiting;
            var ao = waitingFor as AsyncOperation;
            if (ao != null) return !ao.isDone;
            var co = waitingFor as Coroutine;
            if (co != null) return !co.done && !co.stopped;
            // Any other yielded value, null and WaitForEndOfFrame included, resumes at the next
            // frame's coroutine pass. Unity resumes WaitForEndOfFrame at the end of the same
            // frame, after rendering.
            return false;
        }

        internal void step()
        {
            steppedFrame = Player.frameCount;
            if (waiting()) return;
            waitingFor = null;
            while (stack.Count > 0 && !stopped)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null) { stack.Push(nested); continue; }
                // WaitForSeconds counts on the player's clock (real time plus skipTime), so
                // Time.timeScale has no effect. In Unity it waits in scaled time.
                if (y is WaitForSeconds) waitUntil = Player.now + ((WaitForSeconds)y).seconds;
                if (y is WaitForSecondsRealtime) waitUntil = Player.now + ((WaitForSecondsRealtime)y).waitTime;
                waitingFor = y;
                return;
            }
            done = true;
        }
    }
}
