// Stand-in for the Unity engine (UnityEngine.JsonUtility): plain, runs the game's code headless.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return (T)ViewLoader.Convert(doc.RootElement, typeof(T), null);
        }
    }
}
