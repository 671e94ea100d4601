// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): plain, runs the game's code headless.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.Find(GetType(), methodName, true);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Scheduler.Start(this, e, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.method == methodName); }
        public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Scheduler.CancelInvoke(this, methodName); }
    }
}
