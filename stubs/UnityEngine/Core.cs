// Stand-in for the Unity engine: Time, Input, Debug, Resources, TextAsset, ScriptableObject,
// PlayerPrefs, Application, SystemInfo, coroutines and their yield instructions, and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        private static float scale = 1f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            time += deltaTime;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        /// <summary>Fed by the start: the key is pressed and released during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pending.Add(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }

        internal static void BeginFrame()
        {
            released.UnionWith(pending);
            pending.Clear();
        }

        internal static void EndFrame()
        {
            released.Clear();
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        private static void Write(LogType type, string message)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            Console.WriteLine(prefix + message);
            Application.RaiseLog(message, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Convert.ToString(message));
        }

        public static void Log(object message, Object context)
        {
            // The context is ignored; Unity uses it to link the message to an object in the
            // Editor.
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Convert.ToString(message));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Convert.ToString(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.ToString());
        }

        /// <summary>
        /// Does nothing here; Unity pauses the Editor.
        /// </summary>
        public static void Break()
        {
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        Android = 11,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Set by the start: where saves and PlayerPrefs are kept.</summary>
        public static string persistentDataPath { get; set; }

        /// <summary>Set by the start: the folder of assets shipped with the game.</summary>
        public static string streamingAssetsPath { get; set; }

        /// <summary>
        /// Settable here, while Unity's Application.platform is read-only and reports the real
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get; set; }

        public static NetworkReachability internetReachability { get; set; }

        /// <summary>
        /// Always true here; in Unity it is false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        static Application()
        {
            persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
            streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            platform = RuntimePlatform.LinuxPlayer;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static void Quit()
        {
            Engine.Quit();
            PlayerPrefs.Save();
        }

        internal static void RaiseLog(string message, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null)
                handler(message, "", type);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = SHA1.Create())
                {
                    // Derived from the machine and user names, unlike Unity, which uses an
                    // identifier from the platform or device.
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    return string.Concat(hash.Select(b => b.ToString("x2")));
                }
            }
        }
    }

    /// <summary>PlayerPrefs kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store such as the registry or a preferences file;
        /// this stub uses one tab-separated text file. Changes reach that file only through Save or
        /// Application.Quit.
        /// </summary>
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            int result;
            return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static void Save()
        {
            if (values == null)
                return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        internal static void Unload()
        {
            values = null;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        public TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable is sent here, unlike Unity, which calls them on a
            // ScriptableObject created this way.
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            return instance;
        }
    }

    public class YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true, and progress is always 1, because LoadAsync has already loaded
        /// synchronously; Unity's operations may finish over later frames.
        /// </summary>
        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", "" };

        /// <summary>Text assets are files under Resources/ beside the program; others come from Engine.Assets.</summary>
        public static Object Load(string path, Type type)
        {
            Object asset;
            if (Engine.Assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset))
                return asset;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var extension in textExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file))
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load<T>(path) };
        }

        /// <summary>
        /// Frees nothing here; Unity unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        /// <summary>
        /// An empty body: Unity frees the asset's memory, and this stub keeps it.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly MonoBehaviour owner;
        private object waiting;
        private float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            stack.Push(routine);
        }

        internal IEnumerator Routine { get; private set; }

        private bool StillWaiting()
        {
            if (waiting is WaitForSeconds)
                return Time.time < waitUntil;
            if (waiting is WaitForSecondsRealtime)
                return Time.realtimeSinceStartup < waitUntil;
            var other = waiting as Coroutine;
            if (other != null)
                return !other.done;
            return false;
        }

        /// <summary>Runs the routine until its next yield that waits for a later frame.</summary>
        internal void Step()
        {
            if (StillWaiting())
                return;
            waiting = null;
            while (stack.Count > 0 && !done)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                    return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                waiting = current;
                if (current is WaitForSeconds)
                    waitUntil = Time.time + ((WaitForSeconds)current).seconds;
                else if (current is WaitForSecondsRealtime)
                    waitUntil = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)current).seconds;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>
        /// The text is dropped; Unity keeps it in the attribute's tooltip field for the Inspector.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped, and no menu exists here; Unity adds the method to the
        /// component's context menu in the Inspector.
        /// </summary>
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
