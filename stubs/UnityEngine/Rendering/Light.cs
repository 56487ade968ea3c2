// Stand-in for UnityEngine (the Unity engine, not available here): Light and Projector, whose values are kept; nothing is lit.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;

        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;

        public LightShadows shadows { get; set; } = LightShadows.None;

        public float shadowStrength { get; set; } = 1f;

        public int cullingMask { get; set; } = -1;
    }

    public sealed class Projector : Behaviour
    {
        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 10f;

        public float fieldOfView { get; set; } = 60f;

        public float aspectRatio { get; set; } = 1f;

        public float nearClipPlane { get; set; } = 0.1f;

        public float farClipPlane { get; set; } = 100f;

        public int ignoreLayers { get; set; }

        public Material material { get; set; }
    }
}
