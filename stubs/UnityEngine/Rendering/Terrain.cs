// Stand-in for UnityEngine (the Unity engine, not available here): Terrain, TerrainData and ShaderVariantCollection, values kept.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }

        public float heightmapPixelError { get; set; } = 5f;

        public bool drawTreesAndFoliage { get; set; } = true;
    }

    public sealed class TerrainData : Object
    {
        public int baseMapResolution { get; set; } = 1024;
    }

    public sealed class ShaderVariantCollection : Object
    {
    }
}
