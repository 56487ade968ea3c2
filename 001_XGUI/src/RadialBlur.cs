using System;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// The project's radial blur post-process effect: lerpFactor is the full strength, leftLerpFactor
/// the strength shown now.
/// </summary>
[Serializable]
public sealed class RadialBlur : PostProcessEffectSettings
{
    public FloatParameter lerpFactor = new FloatParameter { value = 0f };
    public FloatParameter leftLerpFactor = new FloatParameter { value = 0f };
}
