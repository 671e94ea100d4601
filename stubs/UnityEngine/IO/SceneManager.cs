// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders registered by the start.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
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

        /// <summary>
        /// Before any LoadScene this is a default Scene with a null name, while Unity returns the
        /// scene the game started in.
        /// </summary>
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            int index = names.IndexOf(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending.Add(() =>
            {
                EngineLoop.DestroySceneObjects();
                active = new Scene { name = sceneName };
                builders[index]();
            });
            EngineLoop.FrameDone -= LoadPending;
            EngineLoop.FrameDone += LoadPending;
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
