// Stand-in for the Unity engine (UnityEngine.Time): plain, runs the game's code headless.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 1f / 30f;
        internal static double now, unscaledNow, fixedNow;
        internal static float delta, smoothDelta;
        internal static bool inFixed;
        static float scale = 1f;

        public static float time { get { return inFixed ? (float)fixedNow : (float)now; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        /// <summary>
        /// This is always 1/30 here, whatever the timeScale; Unity reports the real duration of the
        /// last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return FrameStep; } }
        public static float smoothDeltaTime { get { return smoothDelta; } }
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
        public static float fixedDeltaTime { get; set; } = FrameStep;
        public static int frameCount { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

        internal static void Reset()
        {
            now = unscaledNow = fixedNow = 0;
            delta = smoothDelta = 0f;
            inFixed = false;
            scale = 1f;
            fixedDeltaTime = FrameStep;
            frameCount = 0;
        }
    }
}
