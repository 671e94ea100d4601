// Stand-in for the Unity engine (UnityEngine.GameObject): plain, runs the game's code headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool dontDestroy;
        bool active = true;


        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Add(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            EngineLoop.roots.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored as the layer here, unlike Unity, which refuses a layer outside 0 to 31
        /// and logs an error.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parentT)
                    if (!t.go.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Lifecycle.Refresh(this);
        }

        internal Component Add(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            EngineLoop.components.Add(c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform)) return transform.ToRect();
                return transform;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if ((object)GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            // A second copy of a type marked DisallowMultipleComponent is still added here, unlike
            // Unity, which refuses to add it.
            Component c = Add(componentType);
            Lifecycle.UpdateState(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return Collect<T>(true, true, false); }

        public T GetComponentInChildren<T>()
        {
            T[] found = Collect<T>(false, false, true);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return Collect<T>(false, false, false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(includeInactive, false, false); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; (object)t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                Component c = t.go.GetComponent(type);
                if ((object)c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        void Collect(Type type, bool includeInactive, bool selfOnly, List<Component> list, bool first = false)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in comps)
                if (!c.destroyed && type.IsInstanceOfType(c)) { list.Add(c); if (first) return; }
            if (selfOnly) return;
            foreach (Transform t in transform.children.ToArray())
            {
                if (t.destroyed) continue;
                t.go.Collect(type, includeInactive, false, list, first);
                if (first && list.Count > 0) return;
            }
        }

        T[] Collect<T>(bool includeInactive, bool selfOnly, bool first)
        {
            var list = new List<Component>();
            Collect(typeof(T), includeInactive, selfOnly, list, first);
            return list.ConvertAll(c => (T)(object)c).ToArray();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Lifecycle.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }


        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object parameter)
        {
            if (destroyed || !activeInHierarchy) return false;
            bool any = Lifecycle.Send(this, methodName, parameter);
            foreach (Transform t in transform.children.ToArray()) any |= t.go.Broadcast(methodName, parameter);
            return any;
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject root in EngineLoop.roots.ToArray())
            {
                GameObject found = FindIn(root.transform, parts, rooted);
                if ((object)found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(Transform t, string[] parts, bool rootOnly)
        {
            if (t.destroyed || !t.go.active) return null;
            if (t.go.name == parts[0])
            {
                Transform hit = parts.Length > 1 ? t.Find(parts[1]) : t;
                if ((object)hit != null && hit.go.activeInHierarchy) return hit.go;
            }
            if (rootOnly) return null;
            foreach (Transform c in t.children.ToArray())
            {
                GameObject found = FindIn(c, parts, false);
                if ((object)found != null) return found;
            }
            return null;
        }
    }
}
