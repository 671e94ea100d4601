// Stand-in for the Unity engine (TextAsset, Sprite, Texture2D, AudioClip, Font): plain, runs the game's code headless.
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }

        internal TextAsset(byte[] data) { text = new StreamReader(new MemoryStream(data)).ReadToEnd(); }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal static Texture2D FromImage(byte[] data)
        {
            bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            // Non-PNG images get a fixed 8×8 size, unlike Unity.
            return png ? new Texture2D(Int(data, 16), Int(data, 20)) : new Texture2D(8, 8);
        }

        static int Int(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite();
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// This is always 0, not the clip's duration as in Unity.
        /// </summary>
        public float length => 0f;
    }

    public class Font : Object
    {
    }
}
