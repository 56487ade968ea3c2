// Stand-in for DOTween (the DG.Tweening library, not available here): how float, vector, colour, rotation and string values are tweened.
using System;
using System.Text;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal sealed class FloatPlugin : ValuePlugin<float, float, FloatOptions>
    {
        internal override void Setup(TweenerCore<float, float, FloatOptions> t)
        {
            t.m_StartValue = t.m_Getter();
            t.m_ChangeValue = t.m_EndValue - t.m_StartValue;
        }

        internal override void Apply(TweenerCore<float, float, FloatOptions> t, float eased, int increments)
        {
            float value = increments == 0 && eased == 1f ? t.m_EndValue : t.m_StartValue + t.m_ChangeValue * (increments + eased);
            if (t.m_Options.m_Snapping)
            {
                value = (float)Math.Round(value);
            }
            t.m_Setter(value);
        }
    }

    internal sealed class Vector2Plugin : ValuePlugin<Vector2, Vector2, VectorOptions>
    {
        internal override void Setup(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            t.m_StartValue = t.m_Getter();
            t.m_ChangeValue = t.m_EndValue - t.m_StartValue;
        }

        internal override void Apply(TweenerCore<Vector2, Vector2, VectorOptions> t, float eased, int increments)
        {
            Vector2 value = increments == 0 && eased == 1f ? t.m_EndValue : t.m_StartValue + t.m_ChangeValue * (increments + eased);
            AxisConstraint axis = t.m_Options.m_AxisConstraint;
            if (axis != AxisConstraint.None)
            {
                Vector2 current = t.m_Getter();
                if ((axis & AxisConstraint.X) != 0)
                {
                    current.x = value.x;
                }
                if ((axis & AxisConstraint.Y) != 0)
                {
                    current.y = value.y;
                }
                value = current;
            }
            if (t.m_Options.m_Snapping)
            {
                value.x = (float)Math.Round(value.x);
                value.y = (float)Math.Round(value.y);
            }
            t.m_Setter(value);
        }
    }

    internal sealed class Vector3Plugin : ValuePlugin<Vector3, Vector3, VectorOptions>
    {
        internal override void Setup(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.m_StartValue = t.m_Getter();
            t.m_ChangeValue = t.m_EndValue - t.m_StartValue;
        }

        internal override void Apply(TweenerCore<Vector3, Vector3, VectorOptions> t, float eased, int increments)
        {
            Vector3 value = increments == 0 && eased == 1f ? t.m_EndValue : t.m_StartValue + t.m_ChangeValue * (increments + eased);
            AxisConstraint axis = t.m_Options.m_AxisConstraint;
            if (axis != AxisConstraint.None)
            {
                Vector3 current = t.m_Getter();
                if ((axis & AxisConstraint.X) != 0)
                {
                    current.x = value.x;
                }
                if ((axis & AxisConstraint.Y) != 0)
                {
                    current.y = value.y;
                }
                if ((axis & AxisConstraint.Z) != 0)
                {
                    current.z = value.z;
                }
                value = current;
            }
            if (t.m_Options.m_Snapping)
            {
                value.x = (float)Math.Round(value.x);
                value.y = (float)Math.Round(value.y);
                value.z = (float)Math.Round(value.z);
            }
            t.m_Setter(value);
        }
    }

    internal sealed class ColorPlugin : ValuePlugin<Color, Color, ColorOptions>
    {
        internal override void Setup(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color start = t.m_Getter();
            Color end = t.m_EndValue;
            t.m_StartValue = start;
            t.m_ChangeValue = new Color(end.r - start.r, end.g - start.g, end.b - start.b, end.a - start.a);
        }

        internal override void Apply(TweenerCore<Color, Color, ColorOptions> t, float eased, int increments)
        {
            Color value;
            if (increments == 0 && eased == 1f)
            {
                value = t.m_EndValue;
            }
            else
            {
                float k = increments + eased;
                Color s = t.m_StartValue;
                Color c = t.m_ChangeValue;
                value = new Color(s.r + c.r * k, s.g + c.g * k, s.b + c.b * k, s.a + c.a * k);
            }
            if (t.m_Options.m_AlphaOnly)
            {
                Color current = t.m_Getter();
                current.a = value.a;
                value = current;
            }
            t.m_Setter(value);
        }
    }

    // Rotations are tweened as Euler angles: Fast takes the shortest turn on each axis, FastBeyond360 turns by the
    // full difference, and the AxisAdd modes add the given angles to the rotation the tween started from.
    internal sealed class QuaternionPlugin : ValuePlugin<Quaternion, Vector3, QuaternionOptions>
    {
        private Quaternion m_StartRotation;

        internal override void Setup(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            m_StartRotation = t.m_Getter();
            Vector3 start = m_StartRotation.eulerAngles;
            t.m_StartValue = start;
            switch (t.m_Options.m_RotateMode)
            {
                case RotateMode.Fast:
                    Vector3 change = t.m_EndValue - start;
                    t.m_ChangeValue = new Vector3(ShortestAngle(change.x), ShortestAngle(change.y), ShortestAngle(change.z));
                    break;
                case RotateMode.FastBeyond360:
                    t.m_ChangeValue = t.m_EndValue - start;
                    break;
                default:
                    t.m_ChangeValue = t.m_EndValue;
                    break;
            }
        }

        internal override void Apply(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float eased, int increments)
        {
            Vector3 turned = t.m_ChangeValue * (increments + eased);
            Quaternion value;
            switch (t.m_Options.m_RotateMode)
            {
                case RotateMode.LocalAxisAdd:
                    value = m_StartRotation * Quaternion.Euler(turned);
                    break;
                case RotateMode.WorldAxisAdd:
                    value = Quaternion.Euler(turned) * m_StartRotation;
                    break;
                default:
                    value = Quaternion.Euler(t.m_StartValue + turned);
                    break;
            }
            t.m_Setter(value);
        }

        private static float ShortestAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }
    }

    // The end text is revealed one character at a time (rich text tags count as none); the part not yet revealed
    // shows the rest of the start text, or random characters when a ScrambleMode is set.
    internal sealed class StringPlugin : ValuePlugin<string, string, StringOptions>
    {
        private const string Uppercase = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Lowercase = "abcdefghijklmnopqrstuvwxyz";
        private const string Numerals = "0123456789";
        private static readonly System.Random s_Random = new System.Random();

        private readonly StringBuilder m_Builder = new StringBuilder();

        internal override void Setup(TweenerCore<string, string, StringOptions> t)
        {
            t.m_StartValue = t.m_Getter() ?? string.Empty;
            t.m_EndValue = t.m_EndValue ?? string.Empty;
            t.m_ChangeValue = t.m_EndValue;
        }

        internal override void Apply(TweenerCore<string, string, StringOptions> t, float eased, int increments)
        {
            string end = t.m_EndValue;
            string start = t.m_StartValue;
            bool richText = t.m_Options.m_RichTextEnabled;
            int visible = richText ? CountVisible(end) : end.Length;
            int shown = (int)Math.Round(visible * Math.Min(1f, Math.Max(0f, eased)));
            m_Builder.Length = 0;
            int count = 0;
            for (int i = 0; i < end.Length; i++)
            {
                if (richText && end[i] == '<')
                {
                    int close = end.IndexOf('>', i);
                    if (close > i)
                    {
                        m_Builder.Append(end, i, close - i + 1);
                        i = close;
                        continue;
                    }
                }
                if (count < shown)
                {
                    m_Builder.Append(end[i]);
                }
                count++;
            }
            string chars = ScrambleChars(t.m_Options);
            if (chars != null)
            {
                for (int i = shown; i < visible; i++)
                {
                    m_Builder.Append(chars[s_Random.Next(chars.Length)]);
                }
            }
            else if (shown < visible && shown < start.Length)
            {
                m_Builder.Append(start, shown, start.Length - shown);
            }
            t.m_Setter(m_Builder.ToString());
        }

        private static int CountVisible(string text)
        {
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '<')
                {
                    int close = text.IndexOf('>', i);
                    if (close > i)
                    {
                        i = close;
                        continue;
                    }
                }
                count++;
            }
            return count;
        }

        private static string ScrambleChars(StringOptions options)
        {
            switch (options.m_ScrambleMode)
            {
                case ScrambleMode.None:
                    return null;
                case ScrambleMode.Uppercase:
                    return Uppercase;
                case ScrambleMode.Lowercase:
                    return Lowercase;
                case ScrambleMode.Numerals:
                    return Numerals;
                case ScrambleMode.Custom:
                    if (!string.IsNullOrEmpty(options.m_ScrambleChars))
                    {
                        return options.m_ScrambleChars;
                    }
                    return Uppercase + Lowercase + Numerals;
                default:
                    return Uppercase + Lowercase + Numerals;
            }
        }
    }
}
