// Stand-in for the Unity engine, not the real one: logging, application and system facts, player
// preferences, input, memory figures, the collector mode, Resources and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public class Logger
    {
        public ILogHandler logHandler { get; set; }

        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }

        public void Log(LogType logType, object message) => logHandler.LogFormat(logType, null, "{0}", message);
    }

    /// <summary>The default handler: writes to the console and reaches Application.logMessageReceived.</summary>
    class DebugLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            var message = string.Format(format, args);
            Console.WriteLine(logType + ": " + message);
            Application.CallLogCallback(message, StackTraceUtility.ExtractStackTrace(), logType);
        }

        public void LogException(Exception exception, Object context)
        {
            var message = exception.GetType().Name + ": " + exception.Message;
            Console.WriteLine("Exception: " + message);
            Application.CallLogCallback(message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger(new DebugLogHandler());

        /// <summary>The stand-in plays a development player.</summary>
        public static bool isDebugBuild => true;

        public static bool developerConsoleVisible { get; set; }

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogException(Exception exception) => unityLogger.logHandler.LogException(exception, null);
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1, true).ToString();
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor,
        WSAPlayerX86, WSAPlayerX64, WSAPlayerARM, PS4, XboxOne, Switch
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>The Assets folder beside the running program, which holds Resources/.</summary>
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static bool isPlaying { get; internal set; }
        public static bool isEditor => false;
        /// <summary>
        /// Only the three desktop player values occur, chosen from the host operating system.
        /// Editor, mobile and console values are never returned.
        /// </summary>
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        internal static void CallLogCallback(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ClearListeners() => logMessageReceived = null;
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        /// <summary>
        /// Unity gives the processor's model name; this stub gives the process architecture
        /// followed by the core count.
        /// </summary>
        public static string processorType => RuntimeInformation.ProcessArchitecture + " x" + Environment.ProcessorCount;
        /// <summary>
        /// This reports the operating system description, not a graphics device name as in Unity.
        /// </summary>
        public static string graphicsDeviceName => RuntimeInformation.OSDescription;
    }

    /// <summary>Kept in PlayerPrefs.json beside the running program.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteKey(string key) => Values.Remove(key);
        /// <summary>
        /// Changes reach the file only through Save, and nothing writes them on exit. Unity also
        /// saves player preferences when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        internal static void Press(KeyCode key) => pressed.Add(key);
        internal static void EndFrame() => pressed.Clear();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// The asset stored as Assets/Resources/&lt;path&gt;.json, whose "m_Script" names its class; made
        /// once, named after its file before Awake runs, then the same instance. Null when absent.
        /// </summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var asset) && asset) return asset;
            var file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var json = File.ReadAllText(file);
            var className = (string)JObject.Parse(json)["m_Script"];
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null) return null;
            asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            JsonUtility.FromJsonOverwrite(json, asset);
            Engine.Send(asset, "Awake");
            Engine.Send(asset, "OnEnable");
            return loaded[path] = asset;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class PropertyAttribute : Attribute
    {
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() : this(8) { }
        public SpaceAttribute(float height) { this.height = height; }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Memory figures of the .NET runtime that runs the stand-in.</summary>
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong() => Environment.WorkingSet;
        public static long usedHeapSizeLong => GC.GetTotalMemory(false);
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
    }
}

namespace UnityEngine.Scripting
{
    public static class GarbageCollector
    {
        public enum Mode { Disabled, Enabled }

        /// <summary>
        /// Setting Disabled changes only this value, and the .NET collector keeps running. In
        /// Unity, Disabled stops automatic collections.
        /// </summary>
        public static Mode GCMode { get; set; } = Mode.Enabled;
    }
}
