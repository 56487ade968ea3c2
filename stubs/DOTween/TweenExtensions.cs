// Stand-in for DOTween (the DG.Tweening library, not available here): TweenExtensions (control) and TweenSettingsExtensions (settings, callbacks, sequence building).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Kills the tween, completing it first when complete is true. A killed tween is left alone.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!IsControllable(t))
            {
                return;
            }
            if (complete)
            {
                TweenManager.Complete(t);
            }
            TweenManager.Kill(t);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (IsControllable(t))
            {
                t.m_IsPlaying = false;
            }
            return t;
        }

        // A completed tween stays where it is.
        public static T Play<T>(this T t) where T : Tween
        {
            if (IsControllable(t) && !t.m_IsComplete)
            {
                t.m_IsPlaying = true;
            }
            return t;
        }

        // Killed tweens are ignored; a tween nested in a Sequence is controlled only through the Sequence.
        private static bool IsControllable(Tween t)
        {
            if (t == null || !t.m_Active)
            {
                return false;
            }
            if (t.m_IsSequenced)
            {
                Debug.LogWarning("DOTween: a tween nested in a Sequence can only be controlled through the Sequence.");
                return false;
            }
            return true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.m_Active)
            {
                t.target = target;
            }
            return t;
        }

        // loops -1 repeats forever and 0 counts as 1. Ignored once the tween has started or been nested.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.m_Active || t.m_CreationLocked)
            {
                return t;
            }
            t.m_Loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        // Ease.Unset means DOTween's default, OutQuad.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.m_Active)
            {
                t.m_EaseType = ease;
                t.m_EaseCurve = null;
                t.m_EaseOvershoot = EaseManager.DefaultOvershoot;
                t.m_EasePeriod = 0f;
            }
            return t;
        }

        // The curve is read from time 0 to its last key over each loop.
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null && t.m_Active && animCurve != null)
            {
                t.m_EaseType = Ease.INTERNAL_Custom;
                t.m_EaseCurve = animCurve;
            }
            return t;
        }

        // Ignored once the tween has started or been nested.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.m_Active || t.m_CreationLocked)
            {
                return t;
            }
            t.m_Delay = delay > 0f ? delay : 0f;
            t.m_ElapsedDelay = 0f;
            t.m_DelayComplete = t.m_Delay <= 0f;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active)
            {
                t.m_OnUpdate = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active)
            {
                t.m_OnComplete = action;
            }
            return t;
        }

        // The text tween's reveal options; see StringPlugin.
        public static Tweener SetOptions(this TweenerCore<string, string, StringOptions> t, bool richTextEnabled,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            if (t != null && t.m_Active)
            {
                t.m_Options.m_RichTextEnabled = richTextEnabled;
                t.m_Options.m_ScrambleMode = scrambleMode;
                t.m_Options.m_ScrambleChars = scrambleChars;
            }
            return t;
        }

        // Adds the tween at the end of the sequence; its delay, if any, comes first.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.CanAdd(t))
            {
                s.AddTween(s.m_Duration, t);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.m_Active && !s.m_CreationLocked && callback != null)
            {
                s.AddCallback(s.m_Duration, callback);
            }
            return s;
        }
    }
}
