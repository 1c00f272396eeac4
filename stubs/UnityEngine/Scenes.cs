// Stand-in for Unity's scenes (the start describes each scene's root scripts), UnityEvent, and Instantiate's cloning.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
        public bool isLoaded { get { return sceneName != null; } }
    }

    public static partial class SceneManager
    {
        static Scene active;
        internal static float loadedAt;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static Scene GetActiveScene() { return active; }
        internal static void setActive(string name) { active = new Scene { sceneName = name }; loadedAt = Time.time; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Unity loads it when the frame ends; the stand-in loads it at the next frame's start.
            var op = LoadSceneAsync(sceneName, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            System.Threading.SynchronizationContext.Current.Post(_ =>
            {
                var old = active;
                Player.loadScene(sceneName);
                Debug.Log("Scene loaded: " + sceneName);
                // Unlike Unity, which fires sceneUnloaded only when the previous scene is actually
                // unloaded, this stub fires it for the previous active scene even for an Additive
                // load.
                if (old.isLoaded && sceneUnloaded != null) sceneUnloaded(old);
                if (sceneLoaded != null) sceneLoaded(active, mode);
                op.complete();
            }, null);
            return op;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract partial class UnityEventBase
    {
        protected abstract void clear();
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only listeners added at run time are kept here, unlike Unity, whose Invoke also calls
        /// the persistent listeners set in the inspector.
        /// </summary>
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        protected override void clear() { calls.Clear(); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        protected override void clear() { calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { calls.Remove(call); }
        protected override void clear() { calls.Clear(); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in calls.ToArray()) c(arg0, arg1); }
    }
}

namespace UnityEngine
{
    /// <summary>Instantiate: clones an object's hierarchy with its components and their serialized fields,
    /// references inside the hierarchy pointing at the clones, as Unity does.</summary>
    static class Cloner
    {
        internal static Object instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Player.beginBuild();
            GameObject clone;
            try
            {
                clone = cloneTree(go, map);
                clone.name = go.name + "(Clone)";
                foreach (var kv in map.ToArray()) if (kv.Key is Component && !(kv.Key is Transform)) copyFields(kv.Key, kv.Value, map);
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            }
            finally { Player.endBuild(); }
            if (clone.activeInHierarchy) Player.activated(clone);
            if (original is GameObject) return clone;
            return map[original];
        }

        static GameObject cloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name);
            dst.activeSelfValue = src.activeSelfValue;
            dst.tag = src.tag; dst.layer = src.layer;
            dst.placeholder = src.placeholder;
            map[src] = dst;
            map[src.transform] = dst.transform;
            var t = src.transform;
            dst.transform.localPosition = t.localPosition; dst.transform.localRotation = t.localRotation; dst.transform.localScale = t.localScale;
            var rs = t as RectTransform; var rd = dst.transform as RectTransform;
            if (rs != null && rd != null) { rd.sizeDelta = rs.sizeDelta; rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; rd.pivot = rs.pivot; }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = dst.AddComponent(c.GetType());
                if (c is Behaviour) ((Behaviour)copy).enabledValue = ((Behaviour)c).enabledValue;
                map[c] = copy;
            }
            foreach (var child in t.children.ToArray()) cloneTree(child.gameObject, map).transform.SetParent(dst.transform, false);
            return dst;
        }

        static void copyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                // The engine's own types keep their values in private fields; the scripts' serialized fields are public or [SerializeField].
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    f.SetValue(dst, remap(f.GetValue(src), map));
                }
            }
        }

        /// <summary>
        /// Only engine objects and arrays are remapped or copied, unlike Unity, which deep-copies
        /// serialized plain classes and lists. Here such values end up shared by reference between
        /// the original and the clone.
        /// </summary>
        static object remap(object value, Dictionary<Object, Object> map)
        {
            var o = value as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var arr = value as Array;
            if (arr != null)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
