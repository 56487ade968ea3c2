// Stand-in for DOTween (the DG.Tweening library, not available here): the easing functions (Robert Penner's standard equations) and custom curves.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        internal const float DefaultOvershoot = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2.0);
        private const float TwoPi = (float)(Math.PI * 2.0);

        // The eased fraction (0 at the start, 1 at the end, possibly beyond for Back and Elastic) at the given time.
        internal static float Evaluate(Tween t, float time, float duration)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float p = time / duration;
            if (t.m_EaseCurve != null)
            {
                return EvaluateCurve(t.m_EaseCurve, p);
            }
            return Evaluate(t.m_EaseType, p, t.m_EaseOvershoot, t.m_EasePeriod);
        }

        // The curve is read from time 0 to its last key.
        private static float EvaluateCurve(AnimationCurve curve, float p)
        {
            int count = curve.length;
            if (count == 0)
            {
                return p;
            }
            return curve.Evaluate(p * curve[count - 1].time);
        }

        internal static float Evaluate(Ease ease, float p, float overshoot, float period)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(p * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(p * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * p) - 1f);
                case Ease.InQuad:
                    return InPower(p, 2);
                case Ease.Unset:
                case Ease.OutQuad:
                    return OutPower(p, 2);
                case Ease.InOutQuad:
                    return InOutPower(p, 2);
                case Ease.InCubic:
                    return InPower(p, 3);
                case Ease.OutCubic:
                    return OutPower(p, 3);
                case Ease.InOutCubic:
                    return InOutPower(p, 3);
                case Ease.InQuart:
                    return InPower(p, 4);
                case Ease.OutQuart:
                    return OutPower(p, 4);
                case Ease.InOutQuart:
                    return InOutPower(p, 4);
                case Ease.InQuint:
                    return InPower(p, 5);
                case Ease.OutQuint:
                    return OutPower(p, 5);
                case Ease.InOutQuint:
                    return InOutPower(p, 5);
                case Ease.InExpo:
                    return p <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (p - 1.0));
                case Ease.OutExpo:
                    return p >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * p);
                case Ease.InOutExpo:
                    if (p <= 0f)
                    {
                        return 0f;
                    }
                    if (p >= 1f)
                    {
                        return 1f;
                    }
                    return p < 0.5f
                        ? 0.5f * (float)Math.Pow(2.0, 20.0 * p - 10.0)
                        : 1f - 0.5f * (float)Math.Pow(2.0, -20.0 * p + 10.0);
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - p * p));
                case Ease.OutCirc:
                    return (float)Math.Sqrt(Math.Max(0f, 1f - (p - 1f) * (p - 1f)));
                case Ease.InOutCirc:
                    if (p < 0.5f)
                    {
                        return 0.5f * (1f - (float)Math.Sqrt(Math.Max(0f, 1f - 4f * p * p)));
                    }
                    float q = 2f * p - 2f;
                    return 0.5f * ((float)Math.Sqrt(Math.Max(0f, 1f - q * q)) + 1f);
                case Ease.InElastic:
                    return Elastic(p, overshoot, period > 0f ? period : 0.3f, ElasticPart.In);
                case Ease.OutElastic:
                    return Elastic(p, overshoot, period > 0f ? period : 0.3f, ElasticPart.Out);
                case Ease.InOutElastic:
                    return p < 0.5f
                        ? 0.5f * Elastic(2f * p, overshoot, period > 0f ? period : 0.45f, ElasticPart.In)
                        : 0.5f + 0.5f * Elastic(2f * p - 1f, overshoot, period > 0f ? period : 0.45f, ElasticPart.Out);
                case Ease.InBack:
                    return p * p * ((overshoot + 1f) * p - overshoot);
                case Ease.OutBack:
                    float b = p - 1f;
                    return b * b * ((overshoot + 1f) * b + overshoot) + 1f;
                case Ease.InOutBack:
                    float s = overshoot * 1.525f;
                    if (p < 0.5f)
                    {
                        float a = 2f * p;
                        return 0.5f * a * a * ((s + 1f) * a - s);
                    }
                    float c = 2f * p - 2f;
                    return 0.5f * (c * c * ((s + 1f) * c + s) + 2f);
                case Ease.InBounce:
                    return 1f - OutBounce(1f - p);
                case Ease.OutBounce:
                    return OutBounce(p);
                case Ease.InOutBounce:
                    return p < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * p)) : 0.5f * OutBounce(2f * p - 1f) + 0.5f;
                case Ease.INTERNAL_Zero:
                    return 1f;
                // DOTween itself gives the Flash eases their flashing curve, not a straight line.
                default:
                    // The Flash eases and INTERNAL_Custom without a curve run linearly here.
                    return p;
            }
        }

        private static float InPower(float p, int power)
        {
            return (float)Math.Pow(p, power);
        }

        private static float OutPower(float p, int power)
        {
            return 1f - (float)Math.Pow(1f - p, power);
        }

        private static float InOutPower(float p, int power)
        {
            if (p < 0.5f)
            {
                return 0.5f * (float)Math.Pow(2f * p, power);
            }
            return 1f - 0.5f * (float)Math.Pow(2f - 2f * p, power);
        }

        private enum ElasticPart
        {
            In,
            Out
        }

        // Amplitudes below 1 are raised to 1, as in Penner's equations.
        private static float Elastic(float p, float amplitude, float period, ElasticPart part)
        {
            if (p <= 0f)
            {
                return 0f;
            }
            if (p >= 1f)
            {
                return 1f;
            }
            float shift;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                shift = period / 4f;
            }
            else
            {
                shift = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            if (part == ElasticPart.In)
            {
                float q = p - 1f;
                return -(amplitude * (float)Math.Pow(2.0, 10.0 * q) * (float)Math.Sin((q - shift) * TwoPi / period));
            }
            return amplitude * (float)Math.Pow(2.0, -10.0 * p) * (float)Math.Sin((p - shift) * TwoPi / period) + 1f;
        }

        private static float OutBounce(float p)
        {
            if (p < 1f / 2.75f)
            {
                return 7.5625f * p * p;
            }
            if (p < 2f / 2.75f)
            {
                p -= 1.5f / 2.75f;
                return 7.5625f * p * p + 0.75f;
            }
            if (p < 2.5f / 2.75f)
            {
                p -= 2.25f / 2.75f;
                return 7.5625f * p * p + 0.9375f;
            }
            p -= 2.625f / 2.75f;
            return 7.5625f * p * p + 0.984375f;
        }
    }
}
