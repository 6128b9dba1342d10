// Stand-in for the engine's runtime services: Time, Application, Debug, PlayerPrefs, Input and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real;
        static float delta;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return delta; } }
        public static float smoothDeltaTime { get { return delta; } }
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            delta = Host.FrameTime * timeScale;
            now += delta;
            real += Host.FrameTime;
        }

        internal static void Reset() { now = real = 0; delta = 0f; timeScale = 1f; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, OSXDashboardPlayer = 4, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }

        public static void LoadLevel(string name)
        {
            int index = Engine.SceneIndex(name);
            if (index < 0 && AssetBundle.ListsScene(name)) index = Engine.BundleScene(name);
            if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.RequestLoad(index);
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, WriteIndented = true };

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p.Length > 0 ? p : Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"); }
        }

        // Reads the saved file again (missing or unreadable: empty).
        internal static void Load()
        {
            store = new Store();
            try
            {
                if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) ?? new Store();
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); }
        }

        static Store Data { get { if (store == null) Load(); return store; } }

        static void Save()
        {
            try { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options)); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs not saved: " + e.Message); }
        }

        static void Put<T>(Dictionary<string, T> map, string key, T value)
        {
            Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key);
            map[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Put(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { Put(Data.floats, key, value); }
        public static void SetString(string key, string value) { Put(Data.strings, key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key) { return Data.floats.TryGetValue(key, out float v) ? v : 0f; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Data.ints.Remove(key) | Data.floats.Remove(key) | Data.strings.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }

    public enum KeyCode { Escape = 27, O = 111 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly Queue<Touch[]> queuedTouches = new Queue<Touch[]>();
        internal static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];
        static bool held, down, up;
        static Vector3 mouse;

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static float GetAxis(string axisName) { return 0f; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        // Takes this frame's queued touches and keys; the first touch also acts as the mouse.
        internal static void NextFrame()
        {
            current = queuedTouches.Count > 0 ? queuedTouches.Dequeue() : new Touch[0];
            keys = new HashSet<KeyCode>(queuedKeys);
            queuedKeys.Clear();
            bool was = held;
            down = up = false;
            if (current.Length == 0) { up = was; held = false; return; }
            Touch t = current[0];
            mouse = t.position;
            bool ending = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
            down = t.phase == TouchPhase.Began || (!was && !ending);
            up = ending;
            held = !ending;
        }

        internal static void Reset()
        {
            queuedTouches.Clear();
            queuedKeys.Clear();
            keys.Clear();
            current = new Touch[0];
            held = down = up = false;
            mouse = Vector3.zero;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
