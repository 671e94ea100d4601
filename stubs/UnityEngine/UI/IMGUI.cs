// Stand-in for the Unity engine (UnityEngine.GUI, GUIStyle, GUIStyleState, GUIContent, TextAnchor): plain, draws nothing headless.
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
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
