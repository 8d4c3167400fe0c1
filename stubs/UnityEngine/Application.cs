// Stand-in for UnityEngine.Application, Screen, SystemInfo, QualitySettings and Debug (the
// player's environment and log). The program runs as a desktop player build on Linux: not the
// editor (the code is built as a player: its "#if !UNITY_EDITOR" parts are in), not Android or
// iOS, so the Apple-only and JNI-only branches keyed on Application.platform stay off.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        internal static string sPersistentDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "UnityStandIn", "Game");

        static readonly List<string> sOpenedUrls = new List<string>();

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for each Debug log message, as in Unity.</summary>
        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static bool isEditor { get { return false; } }

        public static string version { get { return "1.0.0"; } }

        public static string productName { get { return "Game"; } }

        public static string bundleIdentifier { get { return "com.game.client"; } }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The machine's network is up (the game server runs on this machine).</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Folder for the player's saved files (PlayerPrefs); EngineHost.PersistentDataPath sets it.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(sPersistentDataPath);
                return sPersistentDataPath;
            }
        }

        /// <summary>Read-only files shipped with the app: StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>No browser here: the URL is recorded (EngineHost-visible) and printed.</summary>
        public static void OpenURL(string url)
        {
            sOpenedUrls.Add(url);
            Console.Error.WriteLine("[Application.OpenURL] " + url);
        }

        /// <summary>URLs passed to OpenURL, oldest first.</summary>
        internal static List<string> OpenedUrls { get { return sOpenedUrls; } }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return SceneManagement.SceneManager.LoadSceneAsync(levelName, SceneManagement.LoadSceneMode.Single);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null) return;
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[logMessageReceived] " + e);
            }
        }
    }

    public static class Screen
    {
        /// <summary>Screen size in pixels (a landscape phone screen).</summary>
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>Physical memory in megabytes.</summary>
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }

    public static class QualitySettings
    {
        static int sLevel = 2;

        public static int GetQualityLevel() { return sLevel; }

        public static void SetQualityLevel(int index) { sLevel = index; }
    }

    /// <summary>The log goes to standard error (standard output belongs to the host program).</summary>
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception)
        {
            string text = exception.GetType().Name + ": " + exception.Message;
            Console.Error.WriteLine("[Exception] " + exception);
            Application.RaiseLog(text, exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine("[" + type + "] " + text);
            Application.RaiseLog(text, type == LogType.Log ? string.Empty : Environment.StackTrace, type);
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
