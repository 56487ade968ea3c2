// Stand-in for DOTween (the DG.Tweening library, not available here): DOTween's entry points, DOVirtual, and the EaseFactory and TweenParams types named by the Lua register.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, new FloatPlugin());
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, new Vector2Plugin());
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, new Vector3Plugin());
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, new ColorPlugin());
        }

        public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return Create(getter, setter, endValue, duration, new StringPlugin());
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            TweenManager.Register(sequence);
            return sequence;
        }

        // Kills every tween whose target is targetOrId, completing it first when complete is true; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.KillByTarget(targetOrId, complete);
        }

        internal static TweenerCore<Quaternion, Vector3, QuaternionOptions> ToRotation(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter,
            Vector3 endValue, float duration, RotateMode mode)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = Create(getter, setter, endValue, duration, new QuaternionPlugin());
            t.m_Options.m_RotateMode = mode;
            return t;
        }

        private static TweenerCore<T1, T2, TPlugOptions> Create<T1, T2, TPlugOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue,
            float duration, ValuePlugin<T1, T2, TPlugOptions> plugin) where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> t = new TweenerCore<T1, T2, TPlugOptions>(getter, setter, endValue, duration, plugin);
            TweenManager.Register(t);
            return t;
        }
    }

    public static class DOVirtual
    {
        // Tweens a private value from from to to and passes it to onVirtualUpdate on every update.
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            TweenerCore<float, float, FloatOptions> t = DOTween.To(() => value, x => value = x, to, duration);
            t.m_OnUpdate = () => onVirtualUpdate(value);
            return t;
        }

        // The value between from and to at the eased fraction of the lifetime.
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * EaseManager.Evaluate(easeType, lifetimePercentage, EaseManager.DefaultOvershoot, 0f);
        }

        // An empty timed sequence whose single loop's end calls the callback; by default it runs on unscaled time.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AddInterval(delay);
            sequence.m_OnStepComplete = callback;
            sequence.m_IsIndependentUpdate = ignoreTimeScale;
            return sequence;
        }
    }

    // Named by the Lua register only; the game calls none of its members.
    public static class EaseFactory
    {
    }

    // Named by the Lua register only; the game calls none of its members.
    public class TweenParams
    {
    }
}
