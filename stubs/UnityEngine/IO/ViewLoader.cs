// Stand-in for the Unity engine's prefabs: builds a view (JSON) into a GameObject tree, as instantiating a prefab does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    // {"name","active","tag"?,"layer"?,"components":[{"type":"Text","text":"..."}],"children":[...]}
    public static class ViewLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static GameObject assets;

        public static GameObject Build(string json) => Build(json, null);

        internal static GameObject BuildAsset(string json)
        {
            if (assets == null)
            {
                // Asset views are built as real objects under one inactive root that is kept
                // across scene loads, while Unity keeps prefab assets outside every scene.
                assets = new GameObject("ViewAssets");
                assets.SetActive(false);
                Object.DontDestroyOnLoad(assets);
            }
            return Build(json, assets.transform);
        }

        static GameObject Build(string json, Transform parent)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement node = doc.RootElement;
                var view = new View { ui = IsUI(node) };
                view.root = view.Create(node, parent, "");
                foreach (var (component, entries) in view.fields)
                    foreach (JsonProperty entry in entries.EnumerateObject())
                        if (entry.Name != "type")
                            SetMember(component, entry.Name, entry.Value, view);
                view.root.SetActive(!node.TryGetProperty("active", out JsonElement a) || a.GetBoolean());
                return view.root;
            }
        }

        internal sealed class View
        {
            public bool ui;
            public GameObject root;
            public readonly Dictionary<string, GameObject> paths = new Dictionary<string, GameObject>();
            public readonly List<(Component, JsonElement)> fields = new List<(Component, JsonElement)>();

            public GameObject Create(JsonElement node, Transform parent, string path)
            {
                // One choice covers the whole tree: if any node carries a UI component, every
                // object gets a RectTransform, whereas a Unity prefab records each object's
                // transform type separately.
                var go = ui ? new GameObject(node.GetProperty("name").GetString(), typeof(RectTransform)) : new GameObject(node.GetProperty("name").GetString());
                go.SetActive(false);
                if (parent != null)
                    go.transform.SetParent(parent, false);
                if (!paths.ContainsKey(path))
                    paths[path] = go;
                if (node.TryGetProperty("tag", out JsonElement tag))
                    go.tag = tag.GetString();
                if (node.TryGetProperty("layer", out JsonElement layer))
                    go.layer = layer.GetInt32();
                if (node.TryGetProperty("components", out JsonElement components))
                    foreach (JsonElement entry in components.EnumerateArray())
                    {
                        Type type = FindType(entry.GetProperty("type").GetString());
                        if (type == null)
                        {
                            // An unknown type is logged and skipped, so the object simply lacks
                            // that component, while Unity keeps a placeholder component that
                            // reports the script cannot be found.
                            Debug.LogError("ViewLoader: unknown component type " + entry.GetProperty("type").GetString());
                            continue;
                        }
                        Component existing = go.GetComponent(type);
                        bool reuse = existing != null && existing.GetType() == type && !fields.Exists(f => f.Item1 == existing);
                        fields.Add((reuse ? existing : go.AddComponent(type), entry));
                    }
                if (node.TryGetProperty("children", out JsonElement children))
                    foreach (JsonElement child in children.EnumerateArray())
                    {
                        string name = child.GetProperty("name").GetString();
                        GameObject c = Create(child, go.transform, path.Length == 0 ? name : path + "/" + name);
                        c.SetActive(!child.TryGetProperty("active", out JsonElement a) || a.GetBoolean());
                    }
                return go;
            }

            public Object Find(string path, Type type)
            {
                string prefix = root.name + "/", key = path;
                if (!paths.ContainsKey(key))
                    key = path == root.name ? "" : path.StartsWith(prefix) ? path.Substring(prefix.Length) : path;
                if (!paths.TryGetValue(key, out GameObject go))
                {
                    Debug.LogError("ViewLoader: no object " + path + " in view " + root.name);
                    return null;
                }
                return type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
            }
        }

        static bool IsUI(JsonElement node)
        {
            if (node.TryGetProperty("components", out JsonElement components))
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    Type type = FindType(entry.GetProperty("type").GetString());
                    if (type == typeof(RectTransform) || type == typeof(Canvas) || type?.Namespace == "UnityEngine.UI")
                        return true;
                }
            return node.TryGetProperty("children", out JsonElement children) && children.EnumerateArray().Any(IsUI);
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found))
                return found;
            Type[] all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).Where(typeof(Component).IsAssignableFrom).ToArray();
            found = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Name == name);
            if (found != null)
                types[name] = found;
            return found;
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // Views set any field or property; JsonUtility (view == null) only serialized fields, skipping unknown names.
        internal static void SetMember(object target, string name, JsonElement value, View view)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Members);
                if (field != null && (view != null || (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized))
                {
                    field.SetValue(target, Convert(value, field.FieldType, view));
                    return;
                }
                PropertyInfo property = view == null ? null : t.GetProperty(name, Members);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(value, property.PropertyType, view));
                    return;
                }
            }
            if (view != null)
                Debug.LogError("ViewLoader: " + target.GetType().Name + " has no field or property " + name);
        }

        internal static object Convert(JsonElement value, Type type, View view)
        {
            if (value.ValueKind == JsonValueKind.Null)
                return null;
            if (type == typeof(string))
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            if (type == typeof(bool))
                return value.GetBoolean();
            if (type.IsEnum)
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
            if (type.IsPrimitive)
                return System.Convert.ChangeType(value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText(), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                JsonElement[] items = value.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Convert(items[i], type.GetElementType(), view), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in value.EnumerateArray())
                    list.Add(Convert(item, type.GetGenericArguments()[0], view));
                return list;
            }
            // An object reference is a path inside the same view, so a view cannot point at
            // anything outside itself, while a Unity prefab can also reference assets such as
            // sprites.
            if (typeof(Object).IsAssignableFrom(type))
                return view?.Find(value.GetString(), type);
            // A JSON array for any other type is passed as floats to a constructor of that type,
            // so [1, 2] calls a constructor taking two floats, while Unity's JsonUtility reads
            // such values only as objects with named fields.
            if (value.ValueKind == JsonValueKind.Array)
                return Activator.CreateInstance(type, value.EnumerateArray().Select(v => (object)v.GetSingle()).ToArray());
            object instance = Activator.CreateInstance(type);
            foreach (JsonProperty entry in value.EnumerateObject())
                SetMember(instance, entry.Name, entry.Value, view);
            return instance;
        }
    }
}
