// Stand-in for UnityEngine (the Unity engine, not available here): the immediate-mode GUI, plain: the calls keep their
// values and draw nothing, and no button is ever pressed.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleLeft = 3
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
            alignment = other.alignment;
            fontSize = other.fontSize;
        }

        public GUIStyleState normal { get; } = new GUIStyleState();

        public TextAnchor alignment { get; set; }

        public int fontSize { get; set; }
    }

    public sealed class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();

        public GUIStyle button { get; } = new GUIStyle();
    }

    public class GUIContent
    {
        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }

        public string text { get; set; }

        public Texture image { get; set; }
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        public static Color contentColor { get; set; } = Color.white;

        public static Color backgroundColor { get; set; } = Color.white;

        public static void Label(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return false;
        }
    }
}
