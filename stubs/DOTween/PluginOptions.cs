// Stand-in for DOTween (the DG.Tweening library, not available here): the option structs that type the tweens of each value kind.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        internal bool m_Snapping;
    }

    public struct VectorOptions
    {
        internal AxisConstraint m_AxisConstraint;
        internal bool m_Snapping;
    }

    public struct ColorOptions
    {
        internal bool m_AlphaOnly;
    }

    public struct QuaternionOptions
    {
        internal RotateMode m_RotateMode;
    }

    public struct StringOptions
    {
        internal bool m_RichTextEnabled;
        internal ScrambleMode m_ScrambleMode;
        internal string m_ScrambleChars;
    }
}
