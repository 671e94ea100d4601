// Stand-in for the Unity engine (Instantiate's copy of objects and serialized fields): plain, runs the game's code headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static readonly object Skip = new object();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcComp = original as Component;
            GameObject src = (object)srcComp != null ? srcComp.go : original as GameObject;
            if ((object)src == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, null, map);
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component) CopyFields(p.Key, p.Value, map, 0);
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform, st = src.transform;
            if (!hasPose && ((object)parent == null || worldStays))
            {
                pos = st.position;
                rot = st.rotation;
                hasPose = true;
            }
            t.SetParent(parent, false);
            if (hasPose)
            {
                t.position = pos;
                t.rotation = rot;
            }
            Lifecycle.Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActive(src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            if ((object)parent != null)
            {
                EngineLoop.roots.Remove(go);
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in src.comps)
                if (!c.destroyed) map[c] = c is Transform ? go.transform : go.Add(c.GetType());
            foreach (Transform child in src.transform.children)
                if (!child.destroyed) CopyTree(child.go, go.transform, map);
            return go;
        }

        static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        list.Add(f);
            fieldCache[type] = list;
            return list;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, where Unity's serializer would fill a plain
            // serializable class field with a new instance.
            if (v == null) return null;
            var o = v as Object;
            if ((object)o != null)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            if (type.IsPrimitive || type.IsEnum || v is string) return v;
            if (type.IsArray)
            {
                var a = (Array)v;
                Type et = type.GetElementType();
                Array r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), et, map, depth);
                    if (e != Skip) r.SetValue(e, i);
                }
                return r;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, et, map, depth);
                    r.Add(e == Skip ? null : e);
                }
                return r;
            }
            string ns = type.Namespace ?? "";
            if (type.IsValueType && ns.StartsWith("UnityEngine")) return v;
            // Nesting stops at seven levels, leaving deeper fields as the new object already has
            // them, while Unity's serializer goes ten levels deep.
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsGenericType || type.IsAbstract || ns.StartsWith("System") || depth >= 7)
                return Skip;
            object copy = type.IsValueType || type.GetConstructor(Type.EmptyTypes) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
