// Stand-in for the Unity engine (UnityEngine.Application): plain, runs the game's code headless.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { ChineseTraditional, English, French, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Turkish }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static bool isQuitting { get; set; }
        public static bool isPlaying => true;
        /// <summary>
        /// This is always Android, whatever machine runs the code, while Unity reports the platform
        /// it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string bundleIdentifier => "com.example.atrglobal";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "assets");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "assets", "StreamingAssets");
        public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), bundleIdentifier);

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("RUNNER_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".runner");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Quit only logs and sets isQuitting, so the process keeps running, while Unity closes the
        /// player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            isQuitting = true;
        }

        /// <summary>
        /// This only logs the URL, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);

        static bool inLogCallback;

        // As in Unity, a log written inside a handler does not reach the handlers again.
        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            if (inLogCallback) return;
            inLogCallback = true;
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            finally { inLogCallback = false; }
        }
    }
}
