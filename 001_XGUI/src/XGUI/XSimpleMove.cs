/*
 * Moves this RectTransform from startPos's anchored position to endPos's with a DOTween anchor
 * tween. Easing comes from either a DOTween Ease or an AnimationCurve, and the tween can loop as a
 * yoyo. Play resets to the start, then tweens immediately or after a coroutine wait of delay
 * seconds. It can run a callback on completion. Stop snaps to endPos and kills the tween, and
 * disabling the object calls it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// 界面飘动，用来处理排行榜上用到的飘动功能
    /// </summary>
    public class XSimpleMove : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve animCurve = new AnimationCurve(new Keyframe[2] { new Keyframe(0.0f, 0.0f), new Keyframe(3f, 40f) });

        public EaseType m_easeType = EaseType.dotweenEase;
        public enum EaseType
        {
            dotweenEase = 1,
            animCurve = 2,
        }
        public Ease m_ease = Ease.InOutBack;

        public RectTransform startPos;

        public RectTransform endPos;

        public float duration = 1f;

        public float delay = 0f;

        private RectTransform m_transform;

        public bool playAutomatically = false;

        public bool isLoop = false;

        /// <summary>
        /// -1 makes the yoyo repeat without end in DOTween.
        /// </summary>
        public int loopTimes = -1;

        public LoopType LoopType = DG.Tweening.LoopType.Yoyo;

        void Awake()
        {
            m_transform = this.gameObject.GetComponent<RectTransform>();
        }

        void OnEnable()
        {
            if (playAutomatically)
            {
                Play(null);
            }
        }

        void OnDisable()
        {
            Stop();
        }

        public void Play(TweenCallback onCompleFun)
        {
            // Play needs startPos; endPos is read later in DoPlay.
            if (m_transform == null || null == startPos)
            {
                return;
            }
            ResetEx();

            m_transform.anchoredPosition = startPos.anchoredPosition;
            if (delay > 0)
            {
                StartCoroutine(DoWait(onCompleFun));
            }
            else
            {
                DoPlay(onCompleFun);
            }
        }

        IEnumerator DoWait(TweenCallback onCompleFun)
        {
            // WaitForSeconds uses scaled time, so a paused time scale also holds the delay.
            yield return new WaitForSeconds(delay);
            DoPlay(onCompleFun);
        }


        private void DoPlay(TweenCallback onCompleFun)
        {
            var tweenObj = m_transform.DOAnchorPos(endPos.anchoredPosition, duration, false);
            if (m_easeType == EaseType.animCurve)
            {
                tweenObj.SetEase(this.animCurve);
            }
            else
            {
                tweenObj.SetEase(m_ease);
            }
            if (isLoop)
            {
                // With loopTimes -1 the tween never completes, so a supplied callback would not
                // run.
                tweenObj.SetLoops(loopTimes,LoopType.Yoyo);
            }

            if (null != onCompleFun)
            {
                tweenObj.OnComplete(()=> onCompleFun());
            }
        }

        public void ResetEx()
        {
            if (null == startPos)
            {
                return;
            }

            // Snaps back to the start before killing, so a restart always begins from startPos.
            m_transform.anchoredPosition = startPos.anchoredPosition;
            m_transform.DOKill();
        }

        public void Stop()
        {
            if (m_transform != null && null != endPos)
            {
                m_transform.anchoredPosition = endPos.anchoredPosition;
                m_transform.DOKill();
            }
        }

        void OnDestroy()
        {
            this.m_transform.DOKill();
        }
    }

}
