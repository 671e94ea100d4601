/*
 * Keeps a stack of inactive instances per prefab name: Spawn pops one, or loads the prefab from
 * Resources and instantiates it, then activates it and broadcasts OnSpawned; Release lets an
 * InGameObject tear itself down, deactivates it and pushes it back. m_names maps each instance to
 * its stack. The static calls go through the last Pool to wake, so one must exist before any
 * spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
    // Spawns objects by prefab name and takes them back for reuse. Instances are named after
    // their prefab and kept under the pool; despawned ones are inactive until spawned again.
    public class Pool : MonoBehaviour
    {
        private static Pool s_instance;
        private readonly Dictionary<string, Stack<GameObject>> m_free = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> m_names = new Dictionary<GameObject, string>();

        private void Awake()
        {
            s_instance = this;
        }

        protected virtual GameObject GetPrefab(string name)
        {
            return Resources.Load<GameObject>(name);
        }

        public static GameObject Instantiate(string name)
        {
            return s_instance.Spawn(name);
        }

        public static void Despawn(GameObject go, float delay = 0)
        {
            if (delay > 0)
                s_instance.StartCoroutine(s_instance.DespawnLater(go, delay));
            else
                s_instance.Release(go);
        }

        private GameObject Spawn(string name)
        {
            Stack<GameObject> free;
            GameObject go = null;
            if (m_free.TryGetValue(name, out free))
            {
                // Destroyed instances compare equal to null in Unity, so they are popped and
                // skipped.
                while (free.Count > 0 && go == null)
                    go = free.Pop();
            }

            if (go == null)
            {
                var prefab = GetPrefab(name);
                if (prefab == null)
                {
                    Debug.LogError("Pool: no prefab " + name);
                    return null;
                }
                go = Object.Instantiate(prefab, transform);
                go.name = name;
                m_names[go] = name;
            }

            go.transform.SetParent(transform, false);
            go.SetActive(true);
            go.BroadcastMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
            return go;
        }

        private IEnumerator DespawnLater(GameObject go, float delay)
        {
            yield return new WaitForSeconds(delay);
            Release(go);
        }

        private void Release(GameObject go)
        {
            // Skipping inactive objects makes a second release of the same instance, such as a
            // timed despawn after an immediate one, do nothing, so it is never pushed twice.
            if (go == null || !go.activeSelf)
                return;

            // InGameObject.Release runs while the object is still active, before it is hidden.
            var obj = go.GetComponent<InGameObject>();
            if (obj != null)
                obj.Release();

            go.SetActive(false);
            go.transform.SetParent(transform, false);
            string name;
            // Objects this pool did not create are filed under their own name.
            if (!m_names.TryGetValue(go, out name))
                m_names[go] = name = go.name;
            if (!m_free.ContainsKey(name))
                m_free[name] = new Stack<GameObject>();
            m_free[name].Push(go);
        }
    }
}
