// Stand-in for the Unity engine (the player's frame loop): plain, runs the game's code headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<GameObject> roots = new List<GameObject>();

        public static event Action FixedStepDone;
        public static event Action FrameDone;

        public static void Step()
        {
            Time.frameCount++;
            // Every frame here lasts exactly FrameStep scaled by timeScale, so deltaTime is the
            // same each frame, unlike Unity, where it follows the real time elapsed since the last
            // frame.
            Time.delta = Time.FrameStep * Time.timeScale;
            Time.smoothDelta = Time.frameCount == 1 ? Time.delta : Time.smoothDelta * 0.8f + Time.delta * 0.2f;
            Time.now += Time.delta;
            Time.unscaledNow += Time.FrameStep;

            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                if (c.started || !c.enabledCalled || c.destroyed) continue;
                c.started = true;
                Lifecycle.Message(c, "Start");
            }

            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixed = true;
                CallAll("FixedUpdate");
                Time.inFixed = false;
                Scheduler.Run(Scheduler.FixedPhase);
            }
            if (FixedStepDone != null) FixedStepDone();

            CallAll("Update");
            Scheduler.Run(Scheduler.UpdatePhase);
            Scheduler.RunInvokes();
            CallAll("LateUpdate");
            GUI.NewFrame();
            CallAll("OnGUI");
            Scheduler.Run(Scheduler.EndPhase);
            Lifecycle.RunDestroyQueue();
            components.RemoveAll(c => c.destroyed);
            Scheduler.Compact();
            if (FrameDone != null) FrameDone();
        }

        static void CallAll(string message)
        {
            int count = components.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = components[i];
                if (c.started && c.enabledCalled && !c.destroyed) Lifecycle.Message(c, message);
            }
        }

        public static void RunFor(float seconds)
        {
            double end = Time.unscaledNow + seconds;
            while (Time.unscaledNow + 1e-6 < end) Step();
        }

        public static void DestroySceneObjects()
        {
            foreach (GameObject go in roots.ToArray())
                if (!go.dontDestroy) Lifecycle.DestroyNow(go);
        }

        public static void Reset()
        {
            while (roots.Count > 0)
                foreach (GameObject go in roots.ToArray()) Lifecycle.DestroyNow(go);
            components.Clear();
            roots.Clear();
            Lifecycle.ClearQueue();
            Scheduler.Clear();
            Time.Reset();
        }
    }
}
