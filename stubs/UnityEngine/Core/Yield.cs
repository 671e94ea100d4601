// Stand-in for the Unity engine (UnityEngine yield instructions, Coroutine, AsyncOperation): plain, runs the game's code headless.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>
    /// Unlike Unity's class, this does not implement IEnumerator, so it has no MoveNext or Current;
    /// the scheduler reads keepWaiting directly.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }


    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }


    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected internal set; }
        public virtual float progress { get; protected internal set; }
    }
}
