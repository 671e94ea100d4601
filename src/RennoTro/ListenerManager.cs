/*
 * Adding a listener that is already present does nothing, so it keeps its first priority. Each
 * send prunes destroyed Unity objects, then iterates over a copy. Handlers may add listeners
 * during a send, and these are heard from the next send on. The result of HandleEvent does not
 * stop delivery to the others.
 */
using System.Collections.Generic;

namespace RennoTro
{
    // Lower priority numbers hear an event first; equal ones in the order they were added.
    public class ListenerManager : MonoSingleton<ListenerManager>
    {
        private List<KeyValuePair<int, IListener>> listeners = new List<KeyValuePair<int, IListener>>();

        public void AddListener(IListener listener, int priority = 1)
        {
            if (listeners.Exists(item => item.Value == listener))
            {
                return;
            }
            // Example: with priorities 1, 1, 3, a new listener at 1 gets index 2, after both 1s
            // and before the 3.
            int index = listeners.FindIndex(item => item.Key > priority);
            listeners.Insert(index < 0 ? listeners.Count : index, new KeyValuePair<int, IListener>(priority, listener));
        }

        public void SendDirectEvent(string eventName, object data = null)
        {
            listeners.RemoveAll(item => IsDestroyed(item.Value));
            foreach (var item in listeners.ToArray())
            {
                item.Value.HandleEvent(eventName, data);
            }
        }

        private static bool IsDestroyed(IListener listener)
        {
            UnityEngine.Object obj = listener as UnityEngine.Object;
            return !ReferenceEquals(obj, null) && obj == null;
        }
    }
}
