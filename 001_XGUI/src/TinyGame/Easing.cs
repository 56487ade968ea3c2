using System;

namespace TinyGame
{
    /// <summary>
    /// Easing curves (Robert Penner's equations) that reshape a fraction t in 0..1 into 0..1.
    /// </summary>
    public static class Easing
    {
        public enum Ease
        {
            Linear,
            InSine,
            OutSine,
            InOutSine,
            InQuad,
            OutQuad,
            InOutQuad,
            InCubic,
            OutCubic,
            InOutCubic,
            InQuart,
            OutQuart,
            InOutQuart,
            InQuint,
            OutQuint,
            InOutQuint,
            InExpo,
            OutExpo,
            InOutExpo,
            InCirc,
            OutCirc,
            InOutCirc
        }

        public static float DoEasing(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2.0);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2.0);
                case Ease.InOutSine:
                    return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad:
                    return In(t, 2);
                case Ease.OutQuad:
                    return Out(t, 2);
                case Ease.InOutQuad:
                    return InOut(t, 2);
                case Ease.InCubic:
                    return In(t, 3);
                case Ease.OutCubic:
                    return Out(t, 3);
                case Ease.InOutCubic:
                    return InOut(t, 3);
                case Ease.InQuart:
                    return In(t, 4);
                case Ease.OutQuart:
                    return Out(t, 4);
                case Ease.InOutQuart:
                    return InOut(t, 4);
                case Ease.InQuint:
                    return In(t, 5);
                case Ease.OutQuint:
                    return Out(t, 5);
                case Ease.InOutQuint:
                    return InOut(t, 5);
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * t - 10.0);
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < 0.5f ? (float)Math.Pow(2.0, 20.0 * t - 10.0) / 2f : (2f - (float)Math.Pow(2.0, -20.0 * t + 10.0)) / 2f;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(Math.Max(0.0, 1.0 - t * t));
                case Ease.OutCirc:
                    return (float)Math.Sqrt(Math.Max(0.0, 1.0 - (t - 1.0) * (t - 1.0)));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(Math.Max(0.0, 1.0 - 4.0 * t * t))) / 2f
                        : ((float)Math.Sqrt(Math.Max(0.0, 1.0 - Math.Pow(-2.0 * t + 2.0, 2.0))) + 1f) / 2f;
                default:
                    return t;
            }
        }

        private static float In(float t, int power)
        {
            return (float)Math.Pow(t, power);
        }

        private static float Out(float t, int power)
        {
            return 1f - (float)Math.Pow(1f - t, power);
        }

        private static float InOut(float t, int power)
        {
            return t < 0.5f ? (float)Math.Pow(2.0, power - 1) * (float)Math.Pow(t, power) : 1f - (float)Math.Pow(-2.0 * t + 2.0, power) / 2f;
        }
    }
}
