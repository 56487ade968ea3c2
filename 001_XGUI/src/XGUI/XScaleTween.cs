/*
 * Plays a DOTween scale animation on this RectTransform from startValue to endValue, using either
 * the Ease setting or a custom curve, with optional delay and looping. Play first resets the
 * transform and kills running tweens. It then runs DoPlay immediately or after delay through
 * Invoke. Enabling the object auto-plays if configured, and disabling it snaps the scale to
 * endValue.
 */
using DG.Tweening;
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// XScaleTween
    /// </summary>
    public class XScaleTween : MonoBehaviour
    {

        public float delay;

        /// <summary>
        /// Passed to DOTween SetLoops; -1 repeats without end.
        /// </summary>
        public int loops;

        public LoopType loopType;

        public Ease m_ease = Ease.InOutBack;

        public Vector3 startValue = new Vector3(0.8f, 0.8f, 0.8f);

        public Vector3 endValue = new Vector3(1f, 1f, 1f);


        public float duration = 1f;

        private RectTransform rm_transform;

        public bool playAutomatically;

        public bool useCustomCurve;

        public AnimationCurve animationCurve;


        /// <summary>MonoBehaviour.Awake</summary>
        private void Awake()
        {
            rm_transform = gameObject.GetComponent<RectTransform>();
        }

        /// <summary>set pivot</summary>
        public void SetPivot(float fx, float fy)
        {
            Vector2 sizeDelta = rm_transform.sizeDelta;
            rm_transform.pivot = new Vector2(sizeDelta.x / fx, sizeDelta.y / fy);
        }

        /// <summary>MonoBehaviour.OnEnable</summary>
        private void OnEnable()
        {
            if (this.playAutomatically)
            {
                this.Play();
            }
        }

        /// <summary>MonoBehaviour.OnDisable</summary>
        private void OnDisable()
        {
            this.Stop();
        }

        public void Play()
        {
            if (rm_transform == null)
            {
                return;
            }
            // Cancels any pending delayed DoPlay and existing tweens, so repeated Play calls never
            // stack animations.
            ResetEx();

            if (delay > 0)
            {
                // Invoke looks DoPlay up by name, so renaming the method breaks delayed playback.
                Invoke("DoPlay", delay);
            }
            else
            {
                DoPlay();
            }
        }

        private void DoPlay()
        {

            rm_transform.localScale = startValue;
            if (this.useCustomCurve)
            {
                rm_transform.DOScale(endValue, duration).SetEase(animationCurve).SetLoops(loops, this.loopType);
            }
            else
            {
                rm_transform.DOScale(endValue, duration).SetEase(m_ease).SetLoops(loops, this.loopType);
            }
        }

        public void ResetEx()
        {
            CancelInvoke();
            rm_transform.localScale = startValue;
            rm_transform.DOKill();
        }

        public void Stop()
        {
            // Snaps to the final scale before killing, so an interrupted tween leaves the element
            // fully sized.
            rm_transform.localScale = endValue;
            rm_transform.DOKill();
        }

        /// <summary>MonoBehaviour.OnDestroy</summary>
        private void OnDestroy()
        {
            this.rm_transform.DOKill();
        }

    }

}
