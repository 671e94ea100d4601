/*
 * The first read of instance finds a scene object of type T, or creates one under a persistent
 * Singleton root, then calls Init; later reads return the cached object. If that object is
 * destroyed, Unity's null check makes the next read find or create it again and run Init again.
 * OnApplicationQuit and OnDestroy forward to Quit and Release.
 */
using UnityEngine;

namespace RennoTro
{
    // One instance per type, found in the scene or created under "Singleton"; set before Init runs.
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T m_Instance;

        public static T instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType<T>();
                    if (m_Instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        go.transform.SetParent(GetRoot().transform, false);
                        m_Instance = go.AddComponent<T>();
                    }
                    m_Instance.Init();
                }
                return m_Instance;
            }
        }

        private static GameObject GetRoot()
        {
            GameObject root = GameObject.Find("Singleton");
            if (root == null)
            {
                root = new GameObject("Singleton");
                // Only the root created here is marked to survive scene loads; a singleton found
                // in a scene is left where it is.
                DontDestroyOnLoad(root);
            }
            return root;
        }

        public virtual void Init()
        {
        }

        public virtual void Quit()
        {
        }

        protected virtual void Release()
        {
        }

        private void OnApplicationQuit()
        {
            Quit();
        }

        private void OnDestroy()
        {
            Release();
        }
    }
}
