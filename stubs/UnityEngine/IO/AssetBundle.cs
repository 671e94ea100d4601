// Stand-in for the Unity engine (UnityEngine.AssetBundle): a folder named like the bundle file is the bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Type[]> kinds = new Dictionary<string, Type[]>
        {
            [".prefab.json"] = new[] { typeof(GameObject) },
            [".txt"] = new[] { typeof(TextAsset) },
            [".json"] = new[] { typeof(TextAsset) },
            [".xml"] = new[] { typeof(TextAsset) },
            [".csv"] = new[] { typeof(TextAsset) },
            [".png"] = new[] { typeof(Texture2D), typeof(Sprite) },
            [".jpg"] = new[] { typeof(Texture2D), typeof(Sprite) },
            [".wav"] = new[] { typeof(AudioClip) },
            [".mp3"] = new[] { typeof(AudioClip) },
            [".ogg"] = new[] { typeof(AudioClip) },
            [".ttf"] = new[] { typeof(Font) },
            [".otf"] = new[] { typeof(Font) },
            [".mixer"] = new[] { typeof(AudioMixer) },
        };
        static readonly Type[] placeholders = { typeof(Texture2D), typeof(Sprite), typeof(AudioClip), typeof(Font), typeof(AudioMixer) };

        readonly string dir;
        readonly bool byPathOnly;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal AssetBundle(string dir, bool byPathOnly)
        {
            this.dir = dir;
            this.byPathOnly = byPathOnly;
            name = Path.GetFileName(dir.TrimEnd('/'));
        }

        /// <summary>
        /// A folder at the path is used as the bundle as it is, and an existing file is unpacked as
        /// a zip archive, while Unity reads its own bundle format.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (Directory.Exists(path))
                return new AssetBundle(path, false);
            if (File.Exists(path))
                return FromZip(File.ReadAllBytes(path));
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        /// <summary>
        /// The data is unpacked at once and the request is already done with progress 1, while
        /// Unity loads on later frames.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(FromZip(binary));

        static AssetBundle FromZip(byte[] binary)
        {
            string dir = Path.Combine(Application.temporaryCachePath, Guid.NewGuid().ToString("N"));
            try
            {
                ZipFile.ExtractToDirectory(new MemoryStream(binary), dir);
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle");
                return null;
            }
            return new AssetBundle(dir, false);
        }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type)
        {
            name = name.Replace('\\', '/');
            foreach (string file in Files())
            {
                string path = Path.GetRelativePath(dir, file).Replace('\\', '/');
                path = path.Substring(0, path.Length - Extension(path).Length);
                if (!path.Equals(name, StringComparison.OrdinalIgnoreCase) &&
                    (byPathOnly || !Path.GetFileName(path).Equals(name, StringComparison.OrdinalIgnoreCase)))
                    continue;
                Type concrete = type == typeof(Object) ? Kinds(file)[0]
                    : type == typeof(GameObject) || type == typeof(TextAsset) ? Array.Find(Kinds(file), k => k == type)
                    : Array.Find(placeholders, k => k == type);
                if (concrete != null)
                    return Load(file, concrete);
            }
            return null;
        }

        public Object[] LoadAllAssets()
        {
            var all = new List<Object>();
            foreach (string file in Files())
                foreach (Type kind in Kinds(file))
                    if (kind != null)
                        all.Add(Load(file, kind));
            return all.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in loaded.Values)
                    Destroy(asset);
            // The folder can still be read after Unload, so later LoadAsset calls build new
            // objects, while an unloaded Unity bundle can no longer be loaded from.
            loaded.Clear();
        }

        string[] Files() => Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : new string[0];

        static string Extension(string file) =>
            file.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase) ? ".prefab.json" : Path.GetExtension(file);

        static Type[] Kinds(string file) =>
            kinds.TryGetValue(Extension(file).ToLowerInvariant(), out Type[] k) ? k : new Type[] { null };

        Object Load(string file, Type type)
        {
            string key = file + "|" + type.Name;
            if (loaded.TryGetValue(key, out Object asset) && asset != null)
                return asset;
            string assetName = Path.GetFileName(file);
            assetName = assetName.Substring(0, assetName.Length - Extension(file).Length);
            // Sprite, AudioClip, Font and AudioMixer come back as empty new instances carrying
            // only a name, while Unity loads their real data.
            if (type == typeof(GameObject))
                asset = ViewLoader.BuildAsset(File.ReadAllText(file));
            else if (type == typeof(TextAsset))
                asset = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(Texture2D))
                asset = Texture2D.FromImage(File.ReadAllBytes(file));
            else
                asset = (Object)Activator.CreateInstance(type);
            asset.name = assetName;
            loaded[key] = asset;
            return asset;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; }

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            isDone = true;
            progress = 1f;
        }
    }
}
