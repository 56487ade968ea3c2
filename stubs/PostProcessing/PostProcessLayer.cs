// Stand-in for PostProcessing v2 (Unity's post-processing package in the game's modified copy, not available here): PostProcessLayer, the camera component; values are kept, nothing is rendered.

namespace UnityEngine.Rendering.PostProcessing
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Camera))]
    public sealed class PostProcessLayer : MonoBehaviour
    {
        // Only volumes on these layers affect the camera.
        public LayerMask volumeLayer;

        // Private in the package; the game's copy makes it public.
        public PostProcessResources m_Resources;

        // The game's addition: keep the alpha channel of the target (for transparent UI model backgrounds).
        public bool FormatNeedAlpha;

        public void Init(PostProcessResources resources)
        {
            if (resources != null)
            {
                m_Resources = resources;
            }
        }
    }
}
