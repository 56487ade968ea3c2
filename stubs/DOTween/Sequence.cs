// Stand-in for DOTween (the DG.Tweening library, not available here): Sequence, a timeline of nested tweens and callbacks played as one tween.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal readonly List<ABSSequentiable> m_Items = new List<ABSSequentiable>();
        private bool m_HasApplied;
        private int m_AppliedLoop;
        private float m_AppliedTime;

        internal Sequence()
        {
            m_EaseType = Ease.Linear;
        }

        // A killed or already running sequence takes nothing more; a nested, killed or running tween cannot be added.
        internal bool CanAdd(Tween t)
        {
            if (!m_Active)
            {
                return false;
            }
            if (m_CreationLocked)
            {
                Debug.LogWarning("DOTween: a Sequence can't be changed once it has started.");
                return false;
            }
            if (t == null || !t.m_Active || t.m_IsSequenced || t.m_CreationLocked || t == this)
            {
                Debug.LogWarning("DOTween: only a live tween that has not started and is not nested can be added to a Sequence.");
                return false;
            }
            return true;
        }

        // The tween leaves the manager and plays as part of this sequence; its delay becomes an offset, and infinite
        // loops count as one.
        internal void AddTween(float position, Tween t)
        {
            TweenManager.RemoveActive(t);
            t.m_IsSequenced = true;
            t.m_CreationLocked = true;
            t.m_AutoKill = false;
            t.m_IsPlaying = true;
            if (t.m_Loops < 0)
            {
                t.m_Loops = 1;
            }
            float start = position + t.m_Delay;
            t.m_Delay = 0f;
            t.m_ElapsedDelay = 0f;
            t.m_DelayComplete = true;
            t.m_SequencedPosition = start;
            t.m_SequencedEndPosition = start + t.m_Duration * t.m_Loops;
            AddItem(t);
        }

        internal void AddCallback(float position, TweenCallback callback)
        {
            SequenceCallback item = new SequenceCallback(callback);
            item.m_SequencedPosition = position;
            item.m_SequencedEndPosition = position;
            AddItem(item);
        }

        internal void AddInterval(float interval)
        {
            if (interval > 0f)
            {
                m_Duration += interval;
            }
        }

        private void AddItem(ABSSequentiable item)
        {
            item.m_InsertOrder = m_Items.Count;
            m_Items.Add(item);
            if (item.m_SequencedEndPosition > m_Duration)
            {
                m_Duration = item.m_SequencedEndPosition;
            }
        }

        // Nested tweens die with their sequence, without callbacks.
        internal void DeactivateItems()
        {
            foreach (ABSSequentiable item in m_Items)
            {
                if (item is Tween t)
                {
                    t.m_Active = false;
                    t.m_IsPlaying = false;
                    if (t is Sequence nested)
                    {
                        nested.DeactivateItems();
                    }
                }
            }
        }

        internal override bool Startup()
        {
            m_Items.Sort((a, b) => a.m_SequencedPosition != b.m_SequencedPosition
                ? a.m_SequencedPosition.CompareTo(b.m_SequencedPosition)
                : a.m_InsertOrder.CompareTo(b.m_InsertOrder));
            return true;
        }

        internal override bool Apply(int loopIndex, bool inverse, int increments, GotoMode mode)
        {
            if (IsTargetDestroyed())
            {
                return false;
            }
            float time = MapTime(inverse ? m_Duration - m_Position : m_Position);
            if (!m_HasApplied)
            {
                Traverse(0f, time, true, mode);
            }
            else if (loopIndex == m_AppliedLoop)
            {
                Traverse(m_AppliedTime, time, false, mode);
            }
            else if (loopIndex > m_AppliedLoop)
            {
                bool wasInverse = m_LoopType == LoopType.Yoyo && m_AppliedLoop % 2 == 1;
                float loopEnd = wasInverse ? 0f : m_Duration;
                Traverse(m_AppliedTime, loopEnd, false, mode);
                if (m_LoopType == LoopType.Yoyo)
                {
                    Traverse(loopEnd, time, false, mode);
                }
                else
                {
                    Rewind();
                    Traverse(0f, time, true, mode);
                }
            }
            else
            {
                Rewind();
                Traverse(0f, time, true, mode);
            }
            m_HasApplied = true;
            m_AppliedLoop = loopIndex;
            m_AppliedTime = time;
            return true;
        }

        // A sequence's ease bends its whole timeline; the default, Linear, leaves it as it is.
        private float MapTime(float position)
        {
            if (m_Duration <= 0f || (m_EaseType == Ease.Linear && m_EaseCurve == null))
            {
                return position;
            }
            return EaseManager.Evaluate(this, position, m_Duration) * m_Duration;
        }

        // Puts every started nested tween back at its start, last first, so that a restarted loop replays them.
        private void Rewind()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                if (m_Items[i] is Tween t && t.m_Active && t.m_StartupDone && !t.GoTo(0f, GotoMode.Silent))
                {
                    t.m_Active = false;
                }
            }
        }

        // Moves the nested tweens whose span meets [from, to] and fires the callbacks passed on the way; callbacks
        // fire only on frame updates. A nested tween that fails is dropped and the sequence goes on.
        private void Traverse(float from, float to, bool includeFrom, GotoMode mode)
        {
            if (to >= from)
            {
                for (int i = 0; i < m_Items.Count && m_Active; i++)
                {
                    ABSSequentiable item = m_Items[i];
                    float start = item.m_SequencedPosition;
                    float end = item.m_SequencedEndPosition;
                    if (item is SequenceCallback callback)
                    {
                        if (mode == GotoMode.Update && (start > from || (includeFrom && start == from)) && start <= to)
                        {
                            TweenManager.Fire(callback.m_Callback);
                        }
                        continue;
                    }
                    Tween t = (Tween)item;
                    if (!t.m_Active || start > to || end < from || (end == from && !includeFrom))
                    {
                        continue;
                    }
                    MoveNested(t, to, start, end, mode);
                }
            }
            else
            {
                for (int i = m_Items.Count - 1; i >= 0 && m_Active; i--)
                {
                    ABSSequentiable item = m_Items[i];
                    float start = item.m_SequencedPosition;
                    float end = item.m_SequencedEndPosition;
                    if (item is SequenceCallback callback)
                    {
                        if (mode == GotoMode.Update && start < from && start >= to)
                        {
                            TweenManager.Fire(callback.m_Callback);
                        }
                        continue;
                    }
                    Tween t = (Tween)item;
                    if (!t.m_Active || start >= from || end < to)
                    {
                        continue;
                    }
                    MoveNested(t, to, start, end, mode);
                }
            }
        }

        // Past its end a nested tween is sent to its exact end, so rounding never leaves it short of complete.
        private static void MoveNested(Tween t, float to, float start, float end, GotoMode mode)
        {
            float time = to >= end ? float.PositiveInfinity : to - start;
            if (t.IsTargetDestroyed() || !t.GoTo(time, mode))
            {
                t.m_Active = false;
            }
        }
    }

    internal sealed class SequenceCallback : ABSSequentiable
    {
        internal readonly TweenCallback m_Callback;

        internal SequenceCallback(TweenCallback callback)
        {
            m_Callback = callback;
        }
    }
}
