// Stand-in for Unity's runtime services: Time, Application, Debug, PlayerPrefs (a file in the data
// folder), Input (fed by the host), Screen, Camera maths, Resources, QualitySettings, scene
// management, UnityEvents and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// fixedTime and fixedDeltaTime just mirror time and deltaTime here. In Unity,
        /// fixedDeltaTime is its own settable physics step, 0.02 seconds by default, and it does
        /// not follow each frame.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float fixedDeltaTime { get { return deltaTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; internal set; } = Path.GetTempPath();
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string version { get { return EngineHost.Version; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }

        /// <summary>
        /// Only records the address in EngineHost.OpenedUrls and prints it, where Unity hands it to
        /// the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }

        /// <summary>
        /// Only sets EngineHost.QuitRequested and prints, and the caller carries on. Unity closes
        /// the player.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            Console.WriteLine("[Quit]");
        }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            if (EngineHost.LogToConsole) Console.Error.WriteLine("[" + type + "] " + message);
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return EngineHost.IsDebugBuild; } }
        public static void Log(object message) { Application.Log(message + "", "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message + "", "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message + "", "", LogType.Error); }
        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Reload()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]), raw = Unescape(parts[2]);
                if (parts[1] == "i") values[key] = int.Parse(raw, CultureInfo.InvariantCulture);
                else if (parts[1] == "f") values[key] = float.Parse(raw, CultureInfo.InvariantCulture);
                else values[key] = raw;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t')
                    .Append(Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            File.WriteAllText(FilePath, text.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char next = s[++i];
                b.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next);
            }
            return b.ToString();
        }

        /// <summary>
        /// Each Set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { object v; return values.TryGetValue(key, out v) && v is T t ? t : defaultValue; }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape, Space, Return, Backspace }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        internal static void EndFrame() { keysDown.Clear(); }

        internal static void Clear()
        {
            keysDown.Clear();
            current = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width { get { return EngineHost.ScreenWidth; } }
        public static int height { get { return EngineHost.ScreenHeight; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.FindLive<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Treats every camera as orthographic and unrotated, whatever orthographic says, where
        /// Unity uses the camera's real projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (p.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect,
                eye.y + (p.y / pixelHeight - 0.5f) * 2f * orthographicSize, eye.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 eye = transform.position;
            return new Vector3(((p.x - eye.x) / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth,
                ((p.y - eye.y) / (2f * orthographicSize) + 0.5f) * pixelHeight, p.z - eye.z);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>
        /// Any file with this name and any extension, in a Resources folder beside the program,
        /// comes back as a TextAsset whatever it holds. Unity returns the built asset of its own
        /// type.
        /// </summary>
        public static Object Load(string path)
        {
            Object found;
            if (registered.TryGetValue(path, out found)) return found;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }

        public static Object Load(string path, Type type)
        {
            Object found = Load(path);
            return found != null && type.IsInstanceOfType(found) ? found : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    }

    public static class QualitySettings
    {
        // The player keeps the chosen level in its preferences, as Unity's standalone players do.
        const string Key = "UnityGraphicsQuality";
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() { return PlayerPrefs.GetInt(Key, 3); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { PlayerPrefs.SetInt(Key, Math.Max(0, Math.Min(names.Length - 1, index))); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }

    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return Engine.activeScene; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestLoad(Engine.SceneName(sceneBuildIndex)); }

        internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
        internal static void Forget() { sceneLoaded = null; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Holds only listeners added in code. Unity's UnityEvent also invokes persistent listeners set
    /// in the Inspector.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}
