// Stand-in for the Unity engine (UnityEngine.Resources): loads from assets/Resources beside the build output.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static AssetBundle folder;

        static AssetBundle Folder => folder ?? (folder = new AssetBundle(Path.Combine(AppContext.BaseDirectory, "assets", "Resources"), true));

        public static Object Load(string path, Type systemTypeInstance) => Folder.LoadAsset(path, systemTypeInstance);

        public static T Load<T>(string path) where T : Object => Folder.LoadAsset<T>(path);

        /// <summary>
        /// Frees nothing and finishes at once, unlike Unity, which unloads unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
    }
}
