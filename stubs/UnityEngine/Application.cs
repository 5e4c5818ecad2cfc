// Stand-in for the Unity 4 engine: Application (levels, quit, paths, platform, reachability, log callbacks),
// SystemInfo, Debug and Gizmos (debug lines are not drawn) and UnityException.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback s_logCallback;

        public static string loadedLevelName { get; private set; } = "";
        public static int loadedLevel { get; private set; }
        /// <summary>
        /// Fixed here at true and false, where Unity reports whether the game is playing and
        /// whether it runs in the editor.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }

        // The code's boot and store paths are Android's (UNITY_ANDROID).
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>From the UNITY_PERSISTENT_DATA_PATH setting, else a folder under the temp directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.GetTempPath(), "unity-persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The server stand-in is on this machine.
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void LoadLevel(string name)
        {
            PlayerLoop.RequestLevel(name);
        }

        /// <summary>Builds the scene beside the loaded one at the end of the frame, destroying nothing.</summary>
        public static void LoadLevelAdditive(string name)
        {
            PlayerLoop.RequestLevelAdditive(name);
        }

        public static void Quit()
        {
            PlayerLoop.RequestQuit();
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logCallback = handler;
        }

        internal static void SetLoadedLevel(string name)
        {
            loadedLevelName = name;
            loadedLevel++;
            Time.LevelLoaded();
        }

        internal static void ResetLevel()
        {
            loadedLevelName = "";
            loadedLevel = 0;
            s_logCallback = null;
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
            if (s_logCallback != null)
                s_logCallback(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message)
        {
            Application.Log(Convert.ToString(message), "", LogType.Log);
        }

        /// <summary>
        /// The context object is dropped; Unity uses it to point at that object from the editor
        /// console.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Application.Log(Convert.ToString(message), "", LogType.Warning);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Application.Log(Convert.ToString(message), "", LogType.Error);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed text here, where Unity reports the device's model name.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        /// <summary>Stable for this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
