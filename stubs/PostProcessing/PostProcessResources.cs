// Stand-in for PostProcessing v2 (Unity's post-processing package, not available here): PostProcessResources, the asset of shaders the layer renders with; plain, it holds nothing.

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessResources : ScriptableObject
    {
    }
}
