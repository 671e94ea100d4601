// Stand-in for the Unity engine (UnityEngine.GUI, GUIStyle, GUIStyleState, GUIContent, TextAnchor): plain, draws nothing headless.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public Font font;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();

        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : 13;
            float w = 0f;
            foreach (char c in content.text ?? "") w += c < 0x80 ? 0.5f : 1f;
            return new Vector2(w * size, size * 1.2f);
        }
    }

    public static class GUI
    {
        static readonly HashSet<string> drawn = new HashSet<string>();
        static string pressed;

        // True once, at the OnGUI after the console tapped the button's label (its line breaks typed as spaces).
        public static bool Button(Rect position, string text)
        {
            text = text.Replace('\n', ' ');
            drawn.Add(text);
            if (text != pressed) return false;
            pressed = null;
            return true;
        }

        // A console tap on a label: taken when a button with that label was drawn in the last OnGUI.
        internal static bool Press(string text)
        {
            if (!drawn.Contains(text)) return false;
            pressed = text;
            return true;
        }

        internal static IEnumerable<string> Drawn => drawn;

        internal static void NewFrame() { drawn.Clear(); }

        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
