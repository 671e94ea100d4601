// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): plain, runs the game's code headless.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // prefs.json under persistentDataPath: {"int":{"key":1},"float":{"key":0.5},"string":{"key":"v"}}
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string file;

        static Dictionary<string, object> Values
        {
            get
            {
                // Prefs are kept in prefs.json under persistentDataPath and reread when that path
                // changes, while Unity uses the platform's own store, such as the registry.
                string path = Path.Combine(Application.persistentDataPath, "prefs.json");
                if (values != null && path == file)
                    return values;
                file = path;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                {
                    var sections = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(path));
                    foreach (var section in sections)
                        foreach (var entry in section.Value)
                            values[entry.Key] = section.Key == "int" ? entry.Value.GetInt32()
                                : section.Key == "float" ? entry.Value.GetSingle()
                                : (object)entry.Value.GetString();
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every change is written to disk at once, while Unity keeps changes in memory until
            // Save or quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            var sections = new Dictionary<string, Dictionary<string, object>>
            {
                ["int"] = new Dictionary<string, object>(),
                ["float"] = new Dictionary<string, object>(),
                ["string"] = new Dictionary<string, object>(),
            };
            foreach (var entry in Values)
                sections[entry.Value is int ? "int" : entry.Value is float ? "float" : "string"][entry.Key] = entry.Value;
            File.WriteAllText(file, JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
