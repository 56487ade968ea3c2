// Stand-in for PostProcessing v2 (Unity's post-processing package, not available here): RuntimeUtilities, the volume clean-up helper; plain.

namespace UnityEngine.Rendering.PostProcessing
{
    public static class RuntimeUtilities
    {
        // Destroys the volume, optionally with the profile it uses (and that profile's settings) and its GameObject.
        public static void DestroyVolume(PostProcessVolume volume, bool destroyProfile, bool destroyGameObject = false)
        {
            if (destroyProfile)
            {
                PostProcessProfile profile = volume.profileRef;
                if (profile != null)
                {
                    foreach (PostProcessEffectSettings effect in profile.settings)
                    {
                        Object.Destroy(effect);
                    }
                    Object.Destroy(profile);
                }
            }
            GameObject gameObject = volume.gameObject;
            Object.Destroy(volume);
            if (destroyGameObject)
            {
                Object.Destroy(gameObject);
            }
        }
    }
}
