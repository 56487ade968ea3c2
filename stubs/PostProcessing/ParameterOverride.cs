// Stand-in for PostProcessing v2 (Unity's post-processing package, not available here): the effect parameters, each a value with its override flag; plain.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public abstract class ParameterOverride
    {
        public bool overrideState;
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;

        // Sets the value and marks it as overriding the volumes below.
        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    [Serializable]
    public sealed class IntParameter : ParameterOverride<int>
    {
    }

    [Serializable]
    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    [Serializable]
    public sealed class ColorParameter : ParameterOverride<Color>
    {
    }

    [Serializable]
    public sealed class Vector4Parameter : ParameterOverride<Vector4>
    {
    }
}
