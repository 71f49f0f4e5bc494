// Stand-in for the engine's runtime services (UnityEngine): yield instructions, Time, Debug,
// Application, Screen, SystemInfo, PlayerPrefs (kept in a file in persistent data), Handheld,
// QualitySettings and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal object waitFor;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
        internal bool failed;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is true unless code replaces this function, where Unity's isDone stays false
        /// until the operation actually finishes.
        /// </summary>
        internal Func<bool> m_IsDone = () => true;

        public bool isDone
        {
            get { return m_IsDone(); }
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return Engine.time; }
        }

        public static float deltaTime
        {
            get { return Engine.FrameTime * Engine.timeScale; }
        }

        public static float fixedDeltaTime
        {
            get { return Engine.FrameTime; }
            // The value set is ignored here, so fixedDeltaTime keeps reading the engine's frame
            // time, unlike Unity, which stores the new fixed step.
            set { }
        }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = value; }
        }

        public static int frameCount
        {
            get { return Engine.frameCount; }
        }
    }

    public enum LogType
    {
        Error = 0,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(LogType type, string text, string stack)
        {
            lock (s_Lock)
            {
                Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
                Console.Out.Flush();
            }
            Application.RaiseLog(text, stack, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message == null ? "Null" : message.ToString(), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message == null ? "Null" : message.ToString(), Environment.StackTrace);
        }

        public static void LogException(Exception exception)
        {
            while (exception is System.Reflection.TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            string stack = exception.StackTrace ?? "";
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + stack, stack);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum NetworkReachability
    {
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null)
            {
                cb(condition, stackTrace, type);
            }
        }

        public static string persistentDataPath
        {
            get { return Engine.persistentDataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Engine.streamingAssetsPath; }
        }

        public static string dataPath
        {
            get { return Engine.dataPath; }
        }

        public static RuntimePlatform platform
        {
            get { return Engine.platform; }
        }

        public static bool isEditor
        {
            get { return Engine.isEditor; }
        }

        public static string version
        {
            get { return Engine.version; }
        }

        public static NetworkReachability internetReachability
        {
            // This stub always reports a local-network connection, unlike Unity, which reports the
            // device's current reachability, including NotReachable.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // In this stub, Quit logs a line and only sets a flag for the engine loop to act on.
            Engine.quitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return Engine.screenWidth; }
        }

        public static int height
        {
            get { return Engine.screenHeight; }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Engine.deviceUniqueIdentifier; }
        }

        public static string deviceModel
        {
            // A fixed "Player" is returned, where Unity reports the actual device's model.
            get { return "Player"; }
        }
    }

    /// <summary>Kept in persistent data, one "key=type:value" line each, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath
        {
            get { return Path.Combine(Engine.persistentDataPath, "PlayerPrefs.txt"); }
        }

        internal static void Unload()
        {
            s_Values = null;
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0)
                            {
                                s_Values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
            {
                lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            }
            File.WriteAllLines(FilePath, lines, Encoding.UTF8);
        }

        static string Get(string key, string kind)
        {
            string v;
            if (Values.TryGetValue(key, out v) && v.StartsWith(kind + ":", StringComparison.Ordinal))
            {
                return v.Substring(kind.Length + 1);
            }
            return null;
        }

        static void Set(string key, string kind, string value)
        {
            Values[key] = kind + ":" + value;
            // Every set rewrites the whole file at once, unlike Unity, which keeps changes in
            // memory until Save or application quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i");
            return v == null ? defaultValue : int.Parse(v);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i", value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s", value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Handheld
    {
        /// <summary>No device to shake: logs the call.</summary>
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }

    public static class QualitySettings
    {
        internal static int s_Level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // This stub only records the index and ignores applyExpensiveChanges; no quality
            // setting changes, as it would in Unity.
            s_Level = index;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, unlike Unity, whose attribute keeps it in a header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public enum KeyCode
    {
        UpArrow = 273,
        DownArrow = 274,
    }
}
