// Stand-in for the Unity player's services: log, time, application and device facts, PlayerPrefs (a file under
// the user's home), Resources (data files from Resources/ in the repository, prefabs as the start describes them),
// yield instructions and input. Values are held; nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        /// <summary>Where the log goes; the start prints it.</summary>
        public static Action<LogType, string> sink = (type, msg) => Console.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + msg);
        public static void Log(object message) { sink(LogType.Log, message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { sink(LogType.Warning, message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { sink(LogType.Error, message == null ? "Null" : message.ToString()); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { sink(LogType.Exception, e.ToString()); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        /// <summary>
        /// A failed assert goes to the sink as LogType.Error. Unity reports it as LogType.Assert.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
    }

    public static partial class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return Player.now; } }
        /// <summary>
        /// Time.time and timeSinceLevelLoad follow the unscaled player clock, so timeScale only
        /// changes deltaTime. In Unity, Time.time is scaled as well.
        /// </summary>
        public static float time { get { return Player.frameStart; } }
        public static float timeSinceLevelLoad { get { return Player.frameStart - SceneManagement.SceneManager.loadedAt; } }
        public static float unscaledDeltaTime { get { return Math.Min(Player.frameStart - Player.lastFrameStart, maximumDeltaTime); } }
        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get { return Player.frameCount; } }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA1 = 46, ETC2_RGBA8 = 47, ASTC_RGB_4x4 = 48, ASTC_RGB_5x5 = 49, ASTC_RGB_6x6 = 50, ASTC_RGBA_4x4 = 54, ASTC_RGBA_5x5 = 55, ASTC_RGBA_6x6 = 56 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static partial class Application
    {
        internal static string temporary;
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Claw";
        public static string identifier { get; set; } = "com.finger.wwg";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        public static string temporaryCachePath { get { return temporary ?? (temporary = folder("cache")); } }
        /// <summary>The folder that holds this player's saved files (PlayerPrefs, cached files); UNITY_PLAYER_HOME moves it.</summary>
        public static string home
        {
            get
            {
                var h = Environment.GetEnvironmentVariable("UNITY_PLAYER_HOME");
                return string.IsNullOrEmpty(h) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".claw-player") : h;
            }
        }
        static string folder(string name) { var p = Path.Combine(home, name); Directory.CreateDirectory(p); return p; }
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static bool quitRequested { get; private set; }
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; }
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
    }

    public static partial class SystemInfo
    {
        internal static string device;
        /// <summary>
        /// This stub does not derive the identifier from the hardware. It makes a random GUID once,
        /// keeps it in the device-id file under home, and caches it until Player.reset clears the
        /// cache.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (device != null) return device;
                var file = Path.Combine(Application.home, "device-id");
                if (!File.Exists(file)) { Directory.CreateDirectory(Application.home); File.WriteAllText(file, Guid.NewGuid().ToString("N")); }
                return device = File.ReadAllText(file).Trim();
            }
        }
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
        public static string deviceModel { get { return "Stand-in Phone"; } }
        public static string deviceName { get { return "stand-in"; } }
        public static string processorType { get { return "ARM64"; } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static string graphicsDeviceVendor { get { return "none"; } }
        public static string graphicsDeviceVersion { get { return "none"; } }
        /// <summary>
        /// Every format is reported as supported, whereas Unity answers according to the device's
        /// graphics hardware.
        /// </summary>
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file { get { return Path.Combine(Application.home, "playerprefs.txt"); } }

        static Dictionary<string, string> data
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return values;
            }
        }
        /// <summary>Forgets the values read, so that the next read loads the file again (a new start of the app).</summary>
        public static void reload() { values = null; }
        public static void Save()
        {
            Directory.CreateDirectory(Application.home);
            File.WriteAllLines(file, data.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
        }
        /// <summary>
        /// Every set writes the whole file at once. Unity keeps changes in memory until Save is
        /// called or the app quits.
        /// </summary>
        static void set(string key, string value) { data[key] = value; Save(); }
        public static void SetString(string key, string value) { set(key, value ?? ""); }
        public static void SetInt(string key, int value) { set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return data.TryGetValue(key, out v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v; int i; return data.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v; float f;
            return data.TryGetValue(key, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }
        public static bool HasKey(string key) { return data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (data.Remove(key)) Save(); }
    }

    public partial class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public static partial class Resources
    {
        /// <summary>The repository's Resources/ folder: UNITY_RESOURCES, else the first Resources/ found above the program.</summary>
        public static string folder
        {
            get
            {
                if (Player.resourcesFolder != null) return Player.resourcesFolder;
                var env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return Player.resourcesFolder = env;
                for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Player.resourcesFolder = Path.Combine(d.FullName, "Resources");
                return Player.resourcesFolder = "Resources";
            }
        }

        static string dataFile(string path)
        {
            var full = Path.Combine(folder, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>Unity's built-in resources: a blank asset of the asked type and name.</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = path;
            return asset;
        }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject) || Player.prefabs.ContainsKey(path)) return Player.loadPrefab(path);
            var file = dataFile(path);
            if (file != null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)))
                return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = File.ReadAllBytes(file) };
            // When neither a prefab spec nor a data file matches, Unity's Resources.Load returns
            // null. This stub instead gives an empty cached prefab for Object, and for other types
            // a blank asset when the type has a public constructor with no arguments.
            if (systemTypeInstance == typeof(Object)) return Player.loadPrefab(path);
            if (systemTypeInstance.IsAbstract || systemTypeInstance.GetConstructor(Type.EmptyTypes) == null) return null;
            var blank = (Object)Activator.CreateInstance(systemTypeInstance);
            blank.name = Path.GetFileName(path);
            return blank;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>
        /// The request is complete before it is returned, so isDone is already true and a completed
        /// handler runs as soon as it is added. In Unity the load finishes later.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { var r = new ResourceRequest { asset = Load(path, type) }; r.complete(); return r; }
    }

    public partial class YieldInstruction { }
    public sealed partial class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public abstract partial class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float waitTime;
        readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Player.now + time; }
        public override bool keepWaiting { get { return Player.now < until; } }
    }
    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        Action<AsyncOperation> completedHandlers;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }
        internal void complete()
        {
            isDone = true;
            var h = completedHandlers;
            completedHandlers = null;
            if (h != null) h(this);
        }
    }
    public partial class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public partial struct Touch
    {
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323 }

    /// <summary>No finger on the glass unless the host puts one there.</summary>
    public static partial class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Mouse buttons and keys always read as up, unlike Unity, which reads the device.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return false; }
    }

    public static partial class JsonUtility
    {
        /// <summary>
        /// Parsing goes through Newtonsoft.Json, which, unlike Unity's JsonUtility, also fills
        /// properties and dictionaries and accepts a top-level array.
        /// </summary>
        public static T FromJson<T>(string json) { return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json); }
        public static object FromJson(string json, Type type) { return Newtonsoft.Json.JsonConvert.DeserializeObject(json, type); }
    }

}
