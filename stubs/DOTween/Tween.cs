// Stand-in for DOTween (the DG.Tweening library, not available here): ABSSequentiable, Tween and Tweener, with the timeline every tween runs on.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    // Anything a Sequence can hold: a tween or a callback, placed at a time on the sequence's timeline.
    public abstract class ABSSequentiable
    {
        internal float m_SequencedPosition;
        internal float m_SequencedEndPosition;
        internal int m_InsertOrder;

        internal ABSSequentiable()
        {
        }
    }

    // How a move along the timeline reports: a frame update, a jump (Complete), or a silent rewind.
    internal enum GotoMode
    {
        Update,
        Goto,
        Silent
    }
}

namespace DG.Tweening
{
    public abstract class Tween : ABSSequentiable
    {
        // The object the tween animates, set by the shortcuts and SetTarget; DOKill and DOTween.Kill find tweens by it.
        public object target;

        internal bool m_Active = true;
        internal bool m_IsPlaying = true;
        internal bool m_AutoKill = true;
        internal bool m_IsIndependentUpdate;
        internal bool m_CreationLocked;
        internal bool m_IsSequenced;
        internal int m_CreationFrame;
        internal int m_ActiveIndex = -1;

        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal float m_Delay;
        internal float m_ElapsedDelay;
        internal bool m_DelayComplete = true;

        internal Ease m_EaseType = Ease.OutQuad;
        internal AnimationCurve m_EaseCurve;
        internal float m_EaseOvershoot = EaseManager.DefaultOvershoot;
        internal float m_EasePeriod;

        internal TweenCallback m_OnUpdate;
        internal TweenCallback m_OnStepComplete;
        internal TweenCallback m_OnComplete;

        internal bool m_StartupDone;
        internal float m_Position;
        internal int m_CompletedLoops;
        internal bool m_IsComplete;

        internal Tween()
        {
        }

        // DOTween's safe mode: a tween whose Unity target was destroyed is dropped.
        internal bool IsTargetDestroyed()
        {
            return target is UnityEngine.Object unityObject && unityObject == null;
        }

        // Captures the start state on the first move; returns false when the tween cannot run.
        internal abstract bool Startup();

        // Applies the tween at m_Position; returns false when it failed and must be dropped.
        internal abstract bool Apply(int loopIndex, bool inverse, int increments, GotoMode mode);

        // Advances by one frame's time, delay first. Returns false when the tween failed.
        internal bool Advance(float deltaTime)
        {
            if (!m_DelayComplete)
            {
                m_ElapsedDelay += deltaTime;
                if (m_ElapsedDelay < m_Delay)
                {
                    return true;
                }
                deltaTime = m_ElapsedDelay - m_Delay;
                m_ElapsedDelay = m_Delay;
                m_DelayComplete = true;
            }
            return GoTo(m_CompletedLoops, m_Position + deltaTime, GotoMode.Update);
        }

        // Moves to a time measured from the start of the first loop, without the delay.
        internal bool GoTo(float elapsed, GotoMode mode)
        {
            return GoTo(0, elapsed, mode);
        }

        // Moves to the given time after the start of loop baseLoops (so long-running loops keep their precision),
        // applies the value and fires the callbacks: OnUpdate, then OnStepComplete once per finished loop (frame
        // updates only), then OnComplete.
        internal bool GoTo(int baseLoops, float time, GotoMode mode)
        {
            if (!m_StartupDone)
            {
                m_StartupDone = true;
                if (!Startup())
                {
                    return false;
                }
            }
            int loops = m_Loops < 0 && m_Duration <= 0f ? 1 : m_Loops;
            int previousLoops = m_CompletedLoops;
            bool wasComplete = m_IsComplete;
            if (time < 0f)
            {
                time = 0f;
            }
            if (loops >= 0 && (m_Duration <= 0f || baseLoops + (double)time / m_Duration >= loops))
            {
                m_IsComplete = true;
                m_CompletedLoops = loops;
                m_Position = m_Duration;
            }
            else
            {
                int passed = (int)Math.Floor(time / m_Duration);
                float position = time - passed * m_Duration;
                if (position >= m_Duration)
                {
                    passed++;
                    position = 0f;
                }
                m_IsComplete = false;
                m_CompletedLoops = baseLoops + passed;
                m_Position = position < 0f ? 0f : position;
            }

            int loopIndex = m_IsComplete ? Math.Max(0, m_CompletedLoops - 1) : m_CompletedLoops;
            bool inverse = m_LoopType == LoopType.Yoyo && loopIndex % 2 == 1;
            int increments = m_LoopType == LoopType.Incremental ? loopIndex : 0;
            if (!Apply(loopIndex, inverse, increments, mode))
            {
                return false;
            }
            if (mode == GotoMode.Silent)
            {
                return true;
            }
            TweenManager.Fire(m_OnUpdate);
            if (mode == GotoMode.Update)
            {
                for (int i = previousLoops; i < m_CompletedLoops && m_Active; i++)
                {
                    TweenManager.Fire(m_OnStepComplete);
                }
            }
            if (m_IsComplete && !wasComplete && m_Active)
            {
                TweenManager.Fire(m_OnComplete);
            }
            return true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }
}
