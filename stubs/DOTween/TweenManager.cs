// Stand-in for DOTween (the DG.Tweening library, not available here): TweenManager, which keeps and updates the active tweens, and the hidden component that drives it each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        // The active tweens that are not nested in a Sequence, in creation order; removed ones leave null slots until
        // the end of the update. DOTweenDebugHelper reads this field by name.
        private static Tween[] _activeTweens = new Tween[256];
        private static int s_Count;
        private static bool s_HasHoles;
        private static bool s_Updating;
        private static DOTweenComponent s_Component;

        internal static void Register(Tween t)
        {
            EnsureComponent();
            t.m_CreationFrame = Time.frameCount;
            // The array grows as needed without any notice in this stub, while DOTween keeps set
            // capacities for tweeners and sequences and logs a warning each time it has to raise
            // them.
            if (s_Count == _activeTweens.Length)
            {
                if (!s_Updating)
                {
                    Compact();
                }
                if (s_Count == _activeTweens.Length)
                {
                    Array.Resize(ref _activeTweens, _activeTweens.Length * 2);
                }
            }
            t.m_ActiveIndex = s_Count;
            _activeTweens[s_Count++] = t;
        }

        internal static void RemoveActive(Tween t)
        {
            int index = t.m_ActiveIndex;
            if (index >= 0 && index < s_Count && _activeTweens[index] == t)
            {
                _activeTweens[index] = null;
                s_HasHoles = true;
            }
            t.m_ActiveIndex = -1;
        }

        // A tween starts on the first update after the frame it was made in.
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            if (s_Updating)
            {
                return;
            }
            s_Updating = true;
            try
            {
                int frame = Time.frameCount;
                int count = s_Count;
                for (int i = 0; i < count; i++)
                {
                    Tween t = _activeTweens[i];
                    if (t == null || !t.m_Active || !t.m_IsPlaying || t.m_CreationFrame == frame)
                    {
                        continue;
                    }
                    t.m_CreationLocked = true;
                    bool ok = !t.IsTargetDestroyed() && t.Advance(t.m_IsIndependentUpdate ? unscaledDeltaTime : deltaTime);
                    if (!t.m_Active)
                    {
                        continue;
                    }
                    if (!ok || (t.m_IsComplete && t.m_AutoKill))
                    {
                        Kill(t);
                    }
                    else if (t.m_IsComplete)
                    {
                        t.m_IsPlaying = false;
                    }
                }
            }
            finally
            {
                s_Updating = false;
            }
            if (s_HasHoles)
            {
                Compact();
            }
        }

        internal static void Kill(Tween t)
        {
            if (!t.m_Active)
            {
                return;
            }
            t.m_Active = false;
            t.m_IsPlaying = false;
            RemoveActive(t);
            if (t is Sequence sequence)
            {
                sequence.DeactivateItems();
            }
        }

        // Jumps to the end, firing OnUpdate and OnComplete but not OnStepComplete; tweens with infinite loops ignore it.
        internal static void Complete(Tween t)
        {
            if (!t.m_Active || t.m_IsSequenced || t.m_Loops < 0 || t.m_IsComplete)
            {
                return;
            }
            t.m_DelayComplete = true;
            t.m_ElapsedDelay = t.m_Delay;
            bool ok = !t.IsTargetDestroyed() && t.GoTo(float.PositiveInfinity, GotoMode.Goto);
            if (!t.m_Active)
            {
                return;
            }
            if (!ok || t.m_AutoKill)
            {
                Kill(t);
            }
            else
            {
                t.m_IsPlaying = false;
            }
        }

        // Kills the active tweens whose target is the given object, completing them first if asked; returns how many.
        internal static int KillByTarget(object targetOrId, bool complete)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            List<Tween> found = new List<Tween>();
            for (int i = 0; i < s_Count; i++)
            {
                Tween t = _activeTweens[i];
                // Only the target is compared in this stub, while DOTween's Kill(targetOrId) also
                // kills tweens whose id equals targetOrId.
                if (t != null && t.m_Active && ReferenceEquals(t.target, targetOrId))
                {
                    found.Add(t);
                }
            }
            int killed = 0;
            foreach (Tween t in found)
            {
                if (!t.m_Active)
                {
                    continue;
                }
                if (complete)
                {
                    Complete(t);
                }
                Kill(t);
                killed++;
            }
            return killed;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Compact()
        {
            int write = 0;
            for (int read = 0; read < s_Count; read++)
            {
                Tween t = _activeTweens[read];
                if (t != null)
                {
                    _activeTweens[write] = t;
                    t.m_ActiveIndex = write;
                    write++;
                }
            }
            for (int i = write; i < s_Count; i++)
            {
                _activeTweens[i] = null;
            }
            s_Count = write;
            s_HasHoles = false;
        }

        // As in DOTween, the driver is made on first use and survives scene loads.
        private static void EnsureComponent()
        {
            if (s_Component != null)
            {
                return;
            }
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Component = go.AddComponent<DOTweenComponent>();
        }

        // When the driver goes (EngineLoop.Reset destroys every object), its tweens go with it, without callbacks.
        internal static void OnComponentDestroyed(DOTweenComponent component)
        {
            if (!ReferenceEquals(component, s_Component))
            {
                return;
            }
            s_Component = null;
            for (int i = 0; i < s_Count; i++)
            {
                if (_activeTweens[i] != null)
                {
                    Kill(_activeTweens[i]);
                }
            }
            s_Count = 0;
            s_HasHoles = false;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Every tween is advanced in Update in this stub, while DOTween's driver also advances
        /// tweens set to update in LateUpdate or FixedUpdate.
        /// </summary>
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            TweenManager.OnComponentDestroyed(this);
        }
    }
}
