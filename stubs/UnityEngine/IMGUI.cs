// Stand-in for UnityEngine (the Unity engine, not available here): the immediate-mode GUI, plain: the calls keep their
// values and draw nothing. The loop sends OnGUI to the active behaviours once a frame. GUILayout places its controls one
// under another, a fixed line high and as wide as their area, from the top-left of the screen or of the area begun (the
// controls of a horizontal group share one line). A button answers true on the frame the left mouse button is released
// over it. The texts of the labels drawn in the frame are kept in GUI.labels (stand-in only).
using System.Collections.Generic;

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

        public static List<string> labels { get; } = new List<string>();

        public static void Label(Rect position, string text)
        {
            labels.Add(text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public class GUILayout
    {
        private const float LineHeight = 20f;

        private static readonly Stack<Rect> s_Areas = new Stack<Rect>();
        private static Rect s_Line;
        private static bool s_Horizontal;

        // Before each behaviour's OnGUI: its controls start at the top-left of the screen.
        internal static void Begin()
        {
            s_Areas.Clear();
            s_Line = new Rect(0f, 0f, Screen.width, LineHeight);
            s_Horizontal = false;
        }

        private static Rect Next()
        {
            Rect line = s_Line;
            if (!s_Horizontal)
            {
                s_Line.y += LineHeight;
            }
            return line;
        }

        private static bool Clicked(Rect rect)
        {
            Vector3 mouse = Input.mousePosition;
            return Input.GetMouseButtonUp(0) && rect.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }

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
            s_Areas.Push(s_Line);
            s_Line = new Rect(screenRect.x, screenRect.y, screenRect.width, LineHeight);
        }

        public static void EndArea()
        {
            s_Line = s_Areas.Pop();
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            s_Horizontal = true;
        }

        public static void EndHorizontal()
        {
            s_Horizontal = false;
            Next();
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Next();
            GUI.labels.Add(text);
        }

        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            Label(content.text, style, options);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return Clicked(Next());
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return Clicked(Next());
        }
    }
}
