// Stand-in for PostProcessing v2 (Unity's post-processing package, not available here): PostProcessEffectSettings, the base of an effect's settings, and the built-in effects the game names; values are kept, nothing is rendered.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;

        public BoolParameter enabled = new BoolParameter { overrideState = true, value = false };
    }

    [Serializable]
    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };

        public FloatParameter threshold = new FloatParameter { value = 1f };
    }

    [Serializable]
    public sealed class DepthOfField : PostProcessEffectSettings
    {
        public FloatParameter focusDistance = new FloatParameter { value = 10f };

        public FloatParameter aperture = new FloatParameter { value = 5.6f };

        public FloatParameter focalLength = new FloatParameter { value = 50f };
    }
}
