using UnityEngine;

namespace Tangent.Game
{
    // The in-game clock, which can be paused apart from the engine's: while paused its
    // deltaTime is 0 and its time stands still.
    public static class TimeManager
    {
        private static bool s_paused;
        private static float s_pausedAt;
        private static float s_pausedTotal;
        private static float s_resumeAt = -1;
        private static System.Action s_onResume;

        public static float deltaTime
        {
            get { return IsPaused() ? 0 : Time.deltaTime; }
        }

        public static float time
        {
            get { return (IsPaused() ? s_pausedAt : Time.time) - s_pausedTotal; }
        }

        public static bool IsPaused()
        {
            if (s_paused && s_resumeAt >= 0 && Time.time >= s_resumeAt)
                Resume(0, s_onResume);
            return s_paused;
        }

        // Pauses now; with a positive duration it resumes by itself after that many seconds and
        // then runs callback.
        public static void Pause(float duration, System.Action callback)
        {
            if (!s_paused)
            {
                s_paused = true;
                s_pausedAt = Time.time;
            }
            s_resumeAt = duration > 0 ? Time.time + duration : -1;
            s_onResume = callback;
        }

        // Resumes now, or after delay seconds when it is positive, and then runs callback.
        public static void Resume(float delay, System.Action callback)
        {
            if (s_paused && delay > 0)
            {
                s_resumeAt = Time.time + delay;
                s_onResume = callback;
                return;
            }

            if (s_paused)
                s_pausedTotal += Time.time - s_pausedAt;
            s_paused = false;
            s_resumeAt = -1;
            s_onResume = null;
            if (callback != null)
                callback();
        }

        public static void PauseAndResumeTime(float duration)
        {
            Pause(duration, null);
        }
    }
}
