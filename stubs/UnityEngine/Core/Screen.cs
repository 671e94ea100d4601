// Stand-in for the Unity engine (UnityEngine.Screen, SystemInfo): plain, runs the game's code headless.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
    }

    public static class SystemInfo
    {
        // The setting RUNNER_DEVICE_ID, or an id made from the machine and the user.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("RUNNER_DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                var h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes("device:" + Environment.MachineName + ":" + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
        public static string deviceModel { get { return "Headless Android Device"; } }
        public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
        public static bool supportsImageEffects { get { return true; } }
    }
}
