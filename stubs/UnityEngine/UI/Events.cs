// Stand-in for the Unity engine (UnityEngine.Events): plain, runs the game's code headless.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        // The listeners a view sets (Unity's persistent calls), copied with the object by Instantiate.
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        UnityAction calls;

        public void AddListener(UnityAction call) { calls += call; }

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls) call.m_Target.SendMessage(call.m_MethodName, null, SendMessageOptions.RequireReceiver);
            calls?.Invoke();
        }
    }

    // Calls the method of that name on the target object's scripts.
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal GameObject m_Target;
        [SerializeField] internal string m_MethodName;
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
    }
}
