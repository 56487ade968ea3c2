/*
 * Drives the CanvasGroup fade with DOTween. Play first resets: it cancels a pending delayed start,
 * kills the running tween and puts alpha back at alphaTween.x. It then runs DoPlay at once, or
 * through Invoke after delay. OnDisable resets the same way, so enabling again with
 * playAutomatically starts over. OnDestroy kills the tween and drops the one-shot callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace XGUI
{
    /// <summary>
    /// Fades the object's CanvasGroup from alphaTween.x to alphaTween.y over duration, after delay,
    /// with loops; plays on enable when playAutomatically is set. onCompleteOnceCall runs when the
    /// fade finishes and is then cleared.
    /// </summary>
    public class XAlphaFade : MonoBehaviour
    {
        public bool playAutomatically;

        public Vector2 alphaTween = new Vector2(0f, 1f);

        public float duration = 1f;

        public float delay;

        public LoopType loopType;

        /// <summary>
        /// Passed to SetLoops; with -1 DOTween loops forever and OnFadeComplete never runs, so
        /// onCompleteOnceCall is never called.
        /// </summary>
        public int loopTimes;

        public UnityAction onCompleteOnceCall;

        private CanvasGroup m_CanvasGroup;

        private CanvasGroup canvasGroup
        {
            get
            {
                if (m_CanvasGroup == null)
                {
                    m_CanvasGroup = gameObject.TryGetComponent<CanvasGroup>();
                }
                return m_CanvasGroup;
            }
        }

        private void OnEnable()
        {
            if (playAutomatically)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            ResetEx();
        }

        /// <summary>
        /// Restarts from alphaTween.x.
        /// </summary>
        public void Play()
        {
            ResetEx();
            if (delay > 0f)
            {
                // Invoke looks the method up by name, so renaming DoPlay would silently stop the
                // delayed start.
                Invoke("DoPlay", delay);
            }
            else
            {
                DoPlay();
            }
        }

        public void ResetEx()
        {
            CancelInvoke();
            canvasGroup.DOKill();
            canvasGroup.alpha = alphaTween.x;
        }

        private void DoPlay()
        {
            canvasGroup.alpha = alphaTween.x;
            canvasGroup.DOFade(alphaTween.y, duration).SetLoops(loopTimes, loopType).OnComplete(OnFadeComplete);
        }

        private void OnFadeComplete()
        {
            // Cleared before the call, so the callback can set a new onCompleteOnceCall without it
            // being wiped afterwards.
            UnityAction callback = onCompleteOnceCall;
            onCompleteOnceCall = null;
            if (callback != null)
            {
                callback();
            }
        }

        private void OnDestroy()
        {
            if (m_CanvasGroup != null)
            {
                m_CanvasGroup.DOKill();
            }
            onCompleteOnceCall = null;
        }
    }
}
