// Stand-in for the Unity engine (message dispatch, activation and destruction): plain, runs the game's code headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Lifecycle
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly List<(Object obj, double time)> doomed = new List<(Object, double)>();

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            MethodInfo found;
            if (cache.TryGetValue((type, name, withArg), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                    if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= (withArg ? 1 : 0)) { found = m; break; }
            cache[(type, name, withArg)] = found;
            return found;
        }

        internal static void Call(Component c, MethodInfo m, object arg = null)
        {
            try
            {
                object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
                var mb = c as MonoBehaviour;
                // A coroutine is started for any message whose method returns IEnumerator, Update
                // included, unlike Unity, which runs only some messages such as Start as
                // coroutines and rejects an Update that is one.
                if (r is IEnumerator && (object)mb != null) mb.StartCoroutine((IEnumerator)r);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Message(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, false);
            if (m != null) Call(c, m);
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.comps.ToArray())
            {
                if (c.destroyed) continue;
                MethodInfo m = Find(c.GetType(), name, true);
                if (m == null) continue;
                any = true;
                Call(c, m, arg);
            }
            return any;
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.comps.ToArray()) UpdateState(c);
            foreach (Transform t in go.transform.children.ToArray()) Refresh(t.go);
        }

        internal static void UpdateState(Component c)
        {
            if (c.destroyed || c.go.destroyed) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Message(c, "Awake");
                if (c.destroyed) return;
                active = c.go.activeInHierarchy;
            }
            bool want = active && c.IsEnabled;
            if (want && !c.enabledCalled)
            {
                c.enabledCalled = true;
                Message(c, "OnEnable");
            }
            else if (!want && c.enabledCalled)
            {
                c.enabledCalled = false;
                Message(c, "OnDisable");
                if (!active && c is MonoBehaviour) Scheduler.Stop((MonoBehaviour)c, r => true);
            }
        }

        internal static void QueueDestroy(Object obj, float delay) { doomed.Add((obj, Time.now + delay)); }

        internal static void RunDestroyQueue()
        {
            for (int i = 0; i < doomed.Count; i++)
            {
                if (doomed[i].time > Time.now + 1e-6) continue;
                Object o = doomed[i].obj;
                doomed.RemoveAt(i--);
                if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void ClearQueue() { doomed.Clear(); }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            var comp = obj as Component;
            if ((object)comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                Kill(comp);
                comp.destroyed = true;
                comp.go.comps.Remove(comp);
                return;
            }
            if ((object)go == null) { obj.destroyed = true; return; }
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.comps.ToArray())
                    if (c.enabledCalled) { c.enabledCalled = false; Message(c, "OnDisable"); }
            foreach (GameObject g in tree)
                foreach (Component c in g.comps.ToArray()) Kill(c);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            Transform t = go.transform;
            if ((object)t.parentT != null) t.parentT.children.Remove(t);
            else EngineLoop.roots.Remove(go);
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform t in go.transform.children) Collect(t.go, tree);
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Message(c, "OnDisable");
            }
            var mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                Scheduler.Stop(mb, r => true);
                Scheduler.CancelInvoke(mb, null);
            }
            if (c.awoken)
            {
                c.awoken = false;
                Message(c, "OnDestroy");
            }
        }
    }
}
