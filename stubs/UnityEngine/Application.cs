// Stand-in for the Unity engine's Application, Debug, PlayerPrefs, Resources/TextAsset, SystemInfo and Screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback s_LogCallback;
        private static LogCallback s_LogCallbackThreaded;
        private static string s_PersistentDataPath;
        [ThreadStatic] private static bool s_InCallback;

        /// <summary>The folder of the game's assembly, as the engine's Data folder.</summary>
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>PersistentData beside the game (its saves and PlayerPrefs), created on first use.</summary>
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? (s_PersistentDataPath = MakeDir(Path.Combine(dataPath, "PersistentData"))); }
        }

        private static string MakeDir(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        public static RuntimePlatform platform
        {
            get
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32NT: return RuntimePlatform.WindowsPlayer;
                    case PlatformID.MacOSX: return RuntimePlatform.OSXPlayer;
                    default: return RuntimePlatform.LinuxPlayer;
                }
            }
        }
        /// <summary>
        /// Fixed at false, unlike Unity, which gives true inside the editor, so callers always take
        /// the player path.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// A fixed name here, unlike Unity, which reports the project's product name; unityVersion
        /// below is likewise a fixed string.
        /// </summary>
        public static string productName { get { return "Game"; } }
        public static string unityVersion { get { return "5.6.0f1"; } }
        // The game ships one scene, "Battle" (BattleMgr refuses to load anywhere else).
        public static string loadedLevelName { get { return "Battle"; } }
        /// <summary>
        /// Always English, unlike Unity, which reports the operating system's language; this enum
        /// holds only that one value.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// Always the local-network value; unlike Unity's, this enum has no NotReachable member, so
        /// callers are never told the network is down.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }

        /// <summary>Asks the loop to stop after the current frame.</summary>
        public static void Quit() { EngineLoop.s_QuitRequested = true; }

        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LogCallbackThreaded = handler; }

        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            if (s_InCallback) return;
            s_InCallback = true;
            try
            {
                if (s_LogCallback != null) s_LogCallback(condition, stackTrace, type);
                if (s_LogCallbackThreaded != null) s_LogCallbackThreaded(condition, stackTrace, type);
            }
            finally
            {
                s_InCallback = false;
            }
        }
    }

    public static class Debug
    {
        private static readonly object s_Lock = new object();

        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, message, null, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null, null); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", exception.ToString());
        }
        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed", null, null);
        }
        /// <summary>
        /// DrawLine and Break do nothing here; in Unity one draws in the Scene view and the other
        /// pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void Break() { }

        /// <summary>Writes to the console (errors and exceptions to stderr) and passes the message to the registered log callbacks.</summary>
        private static void Write(LogType type, object message, string trace, string consoleText)
        {
            string text = message == null ? "Null" : message.ToString();
            if (trace == null) trace = type == LogType.Log || type == LogType.Warning ? "" : StackTraceUtility.ExtractStackTrace();
            lock (s_Lock)
            {
                if (type == LogType.Log) Console.Out.WriteLine(text);
                else if (type == LogType.Warning) Console.Out.WriteLine("Warning: " + text);
                else Console.Error.WriteLine(consoleText ?? (type == LogType.Assert ? "Assert: " : "Error: ") + text);
            }
            Application.CallLogCallback(text, trace, type);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return new StackTrace(1, true).ToString(); }
    }

    /// <summary>Preferences kept in PersistentData/PlayerPrefs.txt (one "type key value" line each, escaped), written on Save and at shutdown.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static bool s_Dirty;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        string[] p = line.Split(new[] { ' ' }, 3);
                        if (p.Length < 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        if (p[0] == "i") s_Values[key] = int.Parse(v);
                        else if (p[0] == "f") s_Values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
                        else s_Values[key] = v;
                    }
                }
                return s_Values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace(" ", "\\s"); }
        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 's' ? ' ' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static void Set(string key, object value)
        {
            lock (typeof(PlayerPrefs))
            {
                Values[key] = value;
                s_Dirty = true;
            }
        }
        private static T Get<T>(string key, T defaultValue)
        {
            lock (typeof(PlayerPrefs))
            {
                object v;
                return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static bool HasKey(string key)
        {
            lock (typeof(PlayerPrefs)) return Values.ContainsKey(key);
        }
        public static void DeleteKey(string key)
        {
            lock (typeof(PlayerPrefs)) s_Dirty |= Values.Remove(key);
        }
        public static void DeleteAll()
        {
            lock (typeof(PlayerPrefs))
            {
                Values.Clear();
                s_Dirty = true;
            }
        }
        public static void Save()
        {
            lock (typeof(PlayerPrefs))
            {
                if (!s_Dirty) return;
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, object> kv in Values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                    sb.Append(type).Append(' ').Append(Escape(kv.Key)).Append(' ').Append(Escape(v)).Append('\n');
                }
                File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
                s_Dirty = false;
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
        }

        public byte[] bytes { get { return m_Bytes; } }
        /// <summary>The bytes as UTF-8 text (a byte-order mark dropped).</summary>
        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    /// <summary>Assets from the folder Resources beside the game's assembly; files load as TextAssets, found by path without extension.</summary>
    public static class Resources
    {
        private static string Root { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); } }

        private static string FindFile(string path)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            // A path given with its extension also matches here, unlike Unity, whose
            // Resources.Load takes the path without one.
            if (File.Exists(full)) return full;
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
            }
            return null;
        }

        private static TextAsset LoadFile(string file)
        {
            return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any requested type that is neither TextAsset nor a base of it gives null, unlike
            // Unity, which also loads textures, prefabs and other assets.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string f = FindFile(path);
            return f == null ? null : LoadFile(f);
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }


        public static Object GetBuiltinResource(Type type, string path)
        {
            // Gives a new empty instance named after the file, not the engine's built-in asset
            // that Unity returns.
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileNameWithoutExtension(path);
            return o;
        }
        public static T GetBuiltinResource<T>(string path) where T : Object { return (T)GetBuiltinResource(typeof(T), path); }
        public static Object[] FindObjectsOfTypeAll(Type type) { return GameObject.FindAll(type, true); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o); }
        /// <summary>
        /// Nothing is freed here, and UnloadUnusedAssets returns an AsyncOperation without doing
        /// any work.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public enum DeviceType
    {
        Desktop
    }

    /// <summary>This machine's facts where .NET knows them; fixed values for the graphics device there is none of.</summary>
    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName.GetHashCode().ToString("x8"); } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// A fixed figure, unlike Unity, which reports the machine's RAM in megabytes.
        /// </summary>
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return ""; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static int maxTextureSize { get { return 4096; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 and 96 dpi, unlike Unity, which reports the real display.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
        public static float dpi { get { return 96f; } }
        public static int sleepTimeout { get; set; }
    }
}
