// Stand-in for the Unity engine (coroutine and Invoke scheduling): plain, runs the game's code headless.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    static class Scheduler
    {
        internal const int FixedPhase = 0, UpdatePhase = 1, EndPhase = 2;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public bool cancelled;
        }

        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (c.done) return;
                if (!more) { Finish(c); return; }
                object y = c.routine.Current;
                c.wait = y;
                c.frame = Time.frameCount;
                var ws = y as WaitForSeconds;
                if (ws != null) c.until = Time.now + ws.seconds;
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    Coroutine child = Start(c.owner, nested, null);
                    if (child == null || child.done) continue;
                    c.wait = child;
                }
                var k = y as Coroutine;
                if (k != null && k.done) continue;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            for (int i = 0; i < routines.Count; i++)
            {
                Coroutine r = routines[i];
                if (!r.done && r.wait == c) Advance(r);
            }
        }

        static bool Ready(Coroutine c, int phase)
        {
            object w = c.wait;
            if (w is WaitForFixedUpdate) return phase == FixedPhase;
            if (w is WaitForEndOfFrame) return phase == EndPhase;
            if (phase != UpdatePhase || c.frame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.now + 1e-6 >= c.until;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        internal static void Run(int phase)
        {
            int count = routines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = routines[i];
                if (!c.done && Ready(c, phase)) Advance(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in routines)
                if (c.owner == (object)owner && !c.done && match(c)) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.now + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation v in invokes)
                if (v.owner == (object)owner && (method == null || v.method == method)) v.cancelled = true;
        }


        internal static void RunInvokes()
        {
            int count = invokes.Count;
            for (int i = 0; i < count; i++)
            {
                Invocation v = invokes[i];
                if (v.cancelled || v.owner.destroyed || Time.now + 1e-6 < v.time) continue;
                v.cancelled = true;
                var m = Lifecycle.Find(v.owner.GetType(), v.method, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + v.owner.GetType().Name + "." + v.method + " couldn't be called.");
                else Lifecycle.Call(v.owner, m);
            }
        }

        internal static void Compact()
        {
            routines.RemoveAll(c => c.done);
            invokes.RemoveAll(v => v.cancelled || v.owner.destroyed);
        }

        internal static void Clear()
        {
            routines.Clear();
            invokes.Clear();
        }
    }
}
