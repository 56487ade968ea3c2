using System;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// The project's greyscale post-process effect: blend 0 is full colour, 1 full grey.
/// </summary>
[Serializable]
public sealed class GrayScale : PostProcessEffectSettings
{
    public FloatParameter blend = new FloatParameter { value = 0f };
}
