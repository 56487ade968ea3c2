// Stand-in for UnityEngine (the Unity engine, not available here): Input. Its state is set by a test or the host through
// stand-in-only members, which Unity does not have: SetKey, SetMouseButton, the mousePosition setter, SetMouseScrollDelta,
// SetTouches, SetAxis, SetInputString and Reset. A change made during frame N (or between frames N and N+1) shows during
// frame N+1: GetKeyDown and GetKeyUp, the mouse-button edges, the scroll delta and the typed string hold for that one frame;
// after it, Began and Moved touches turn Stationary and Ended or Canceled ones are gone. The UI's input module reads the
// same state, so a run clicks and drags by setting the mouse or touches and stepping EngineLoop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> s_UpFrame = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static Touch[] s_Touches = new Touch[0];
        private static int s_TouchFrame;
        private static Vector2 s_ScrollDelta;
        private static int s_ScrollFrame = -1;
        private static string s_InputString = string.Empty;
        private static int s_InputStringFrame = -1;

        // Screen pixels from the bottom-left corner; settable by the stand-in only.
        public static Vector3 mousePosition { get; set; }

        public static Vector2 mouseScrollDelta
        {
            get { return Time.frameCount == s_ScrollFrame ? s_ScrollDelta : Vector2.zero; }
        }

        // The characters typed this frame; '\b' is a backspace, '\n' or '\r' the return key.
        public static string inputString
        {
            get { return Time.frameCount == s_InputStringFrame ? s_InputString : string.Empty; }
        }

        public static bool anyKey
        {
            get { return s_Held.Count > 0; }
        }

        public static int touchCount
        {
            get { return CurrentTouches().Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])CurrentTouches().Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            Touch[] current = CurrentTouches();
            if (index < 0 || index >= current.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return current[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_DownFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_UpFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(MouseKey(button));
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(MouseKey(button));
        }

        // A value given with SetAxis; else "Horizontal" and "Vertical" from the arrow and WASD keys, "Mouse ScrollWheel" from
        // the scroll delta (0.1 a notch, as Unity's default axis), and 0 for "Mouse X" and "Mouse Y".
        public static float GetAxis(string axisName)
        {
            if (s_Axes.TryGetValue(axisName, out float value))
            {
                return value;
            }
            switch (axisName)
            {
                case "Horizontal":
                    return KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical":
                    return KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
                case "Mouse ScrollWheel":
                    return mouseScrollDelta.y * 0.1f;
                case "Mouse X":
                case "Mouse Y":
                    return 0f;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        // ---- stand-in only ----

        public static void SetKey(KeyCode key, bool down)
        {
            if (down == s_Held.Contains(key))
            {
                return;
            }
            if (down)
            {
                s_Held.Add(key);
                s_DownFrame[key] = Time.frameCount + 1;
            }
            else
            {
                s_Held.Remove(key);
                s_UpFrame[key] = Time.frameCount + 1;
            }
        }

        // 0 left, 1 right, 2 middle: the same state as KeyCode.Mouse0 + button.
        public static void SetMouseButton(int button, bool down)
        {
            SetKey(MouseKey(button), down);
        }

        public static void SetMouseScrollDelta(Vector2 delta)
        {
            s_ScrollDelta = delta;
            s_ScrollFrame = Time.frameCount + 1;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            s_TouchFrame = Time.frameCount + 1;
        }

        // Overrides GetAxis for that name until set again or Reset.
        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        public static void SetInputString(string typed)
        {
            s_InputString = typed ?? string.Empty;
            s_InputStringFrame = Time.frameCount + 1;
        }

        // Releases everything silently, for a fresh run.
        public static void Reset()
        {
            s_Held.Clear();
            s_DownFrame.Clear();
            s_UpFrame.Clear();
            s_Axes.Clear();
            s_Touches = new Touch[0];
            s_TouchFrame = 0;
            s_ScrollFrame = -1;
            s_InputStringFrame = -1;
            mousePosition = Vector3.zero;
        }

        private static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6)
            {
                throw new ArgumentException("Invalid mouse button index.");
            }
            return KeyCode.Mouse0 + button;
        }

        private static float KeyAxis(KeyCode a, KeyCode b)
        {
            return s_Held.Contains(a) || s_Held.Contains(b) ? 1f : 0f;
        }

        // The touches as set, moved on by the frames that passed since the frame they were meant for.
        private static Touch[] CurrentTouches()
        {
            if (Time.frameCount > s_TouchFrame && s_Touches.Length > 0)
            {
                List<Touch> next = new List<Touch>();
                foreach (Touch touch in s_Touches)
                {
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        continue;
                    }
                    Touch held = touch;
                    held.phase = TouchPhase.Stationary;
                    held.deltaPosition = Vector2.zero;
                    next.Add(held);
                }
                s_Touches = next.ToArray();
            }
            if (Time.frameCount > s_TouchFrame)
            {
                s_TouchFrame = Time.frameCount;
            }
            return s_Touches;
        }
    }
}
