// Stand-in for DOTween (the DG.Tweening library, not available here): TweenerCore, the tween of one value read and written through a getter and a setter.
using System;

namespace DG.Tweening.Core
{
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal readonly DOGetter<T1> m_Getter;
        internal readonly DOSetter<T1> m_Setter;
        internal readonly ValuePlugin<T1, T2, TPlugOptions> m_Plugin;
        internal T2 m_StartValue;
        internal T2 m_EndValue;
        internal T2 m_ChangeValue;
        internal TPlugOptions m_Options;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, ValuePlugin<T1, T2, TPlugOptions> plugin)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Duration = duration > 0f ? duration : 0f;
            m_Plugin = plugin;
        }

        internal override bool Startup()
        {
            if (IsTargetDestroyed())
            {
                return false;
            }
            try
            {
                m_Plugin.Setup(this);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return false;
            }
            return true;
        }

        internal override bool Apply(int loopIndex, bool inverse, int increments, GotoMode mode)
        {
            if (IsTargetDestroyed())
            {
                return false;
            }
            float eased;
            if (m_Duration > 0f)
            {
                eased = EaseManager.Evaluate(this, inverse ? m_Duration - m_Position : m_Position, m_Duration);
            }
            else
            {
                eased = inverse ? 0f : 1f;
            }
            try
            {
                m_Plugin.Apply(this, eased, increments);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return false;
            }
            return true;
        }
    }

    // Reads the start value, works out the change and writes the eased value for one kind of tweened value.
    internal abstract class ValuePlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract void Setup(TweenerCore<T1, T2, TPlugOptions> t);

        // eased is the eased fraction of the loop; increments counts the loops already added by LoopType.Incremental.
        internal abstract void Apply(TweenerCore<T1, T2, TPlugOptions> t, float eased, int increments);
    }
}
