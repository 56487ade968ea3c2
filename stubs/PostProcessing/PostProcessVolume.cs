// Stand-in for PostProcessing v2 (Unity's post-processing package, not available here): PostProcessVolume, a component holding a profile and its blending values; plain, nothing is rendered.

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;

        public bool isGlobal;

        public float blendDistance;

        public float weight = 1f;

        public float priority;

        private PostProcessProfile m_InternalProfile;

        // As in the package: reading it makes this volume's own copy of the shared profile (or an empty one) on first use.
        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                    {
                        foreach (PostProcessEffectSettings item in sharedProfile.settings)
                        {
                            m_InternalProfile.settings.Add(Instantiate(item));
                        }
                    }
                }
                return m_InternalProfile;
            }
            set
            {
                m_InternalProfile = value;
            }
        }

        // The profile the volume uses without making a copy.
        internal PostProcessProfile profileRef
        {
            get { return m_InternalProfile != null ? m_InternalProfile : sharedProfile; }
        }
    }
}
