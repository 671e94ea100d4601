// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders registered by the start.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<string> names = new List<string>();
        static readonly List<Action> builders = new List<Action>();
        static readonly List<Action> pending = new List<Action>();
        static Scene active;

        public static void RegisterScene(string name, Action build)
        {
            int index = names.IndexOf(name);
            if (index >= 0)
                builders[index] = build;
            else
            {
                names.Add(name);
                builders.Add(build);
            }
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = names.IndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var operation = new AsyncOperation();
            pending.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    EngineLoop.DestroySceneObjects();
                    active = new Scene { name = sceneName };
                }
                builders[index]();
                operation.progress = 1f;
                operation.isDone = true;
            });
            EngineLoop.FrameDone -= LoadPending;
            EngineLoop.FrameDone += LoadPending;
            return operation;
        }

        static void LoadPending()
        {
            EngineLoop.FrameDone -= LoadPending;
            Action[] loads = pending.ToArray();
            pending.Clear();
            foreach (Action load in loads)
                load();
        }
    }
}
