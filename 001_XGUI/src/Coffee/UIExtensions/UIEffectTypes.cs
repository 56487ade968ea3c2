/*
 * Enumerations for UI effect options (blur, colour blending, effect area, image filter and shadow
 * style), plus an interface that pairs a settable parameter index with a ParameterTexture.
 */
namespace Coffee.UIExtensions
{
    public enum BlurMode
    {
        None = 0,
        FastBlur = 1,
        MediumBlur = 2,
        DetailBlur = 3,
    }

    public enum ColorMode
    {
        Multiply = 0,
        Fill = 1,
        Add = 2,
        Subtract = 3,
    }

    public enum EffectArea
    {
        RectTransform = 0,
        Fit = 1,
        Character = 2,
    }

    public enum EffectMode
    {
        None = 0,
        Grayscale = 1,
        Sepia = 2,
        Nega = 3,
        Pixel = 4,
    }

    /// <summary>
    /// Implementers expose a writable index alongside a read-only ParameterTexture, so the index
    /// can be assigned from outside.
    /// </summary>
    public interface IParameterTexture
    {
        int parameterIndex { get; set; }

        ParameterTexture ptex { get; }
    }

    public enum ShadowStyle
    {
        None = 0,
        Shadow = 1,
        Outline = 2,
        Outline8 = 3,
        Shadow3 = 4,
    }
}
