// Stand-in for UnityEngine (the Unity engine, not available here): the enums of UnityEngine.Rendering, with Unity's values.
namespace UnityEngine.Rendering
{
    // All eleven values: a Lua wrap exposes every one.
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcColor = 3,
        OneMinusDstColor = 4,
        SrcAlpha = 5,
        OneMinusSrcColor = 6,
        DstAlpha = 7,
        OneMinusDstAlpha = 8,
        SrcAlphaSaturate = 9,
        OneMinusSrcAlpha = 10
    }

    public enum CompareFunction
    {
        Disabled = 0,
        Equal = 3,
        LessEqual = 4,
        Always = 8
    }

    public enum CullMode
    {
        Off = 0,
        Front = 1,
        Back = 2
    }

    public enum StencilOp
    {
        Keep = 0,
        Zero = 1,
        Replace = 2
    }

    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }

    public enum AmbientMode
    {
        Skybox = 0,
        Flat = 3
    }

    public enum RenderQueue
    {
        Geometry = 2000,
        AlphaTest = 2450,
        GeometryLast = 2500,
        Transparent = 3000
    }

    public enum TextureDimension
    {
        Tex2D = 2
    }
}
