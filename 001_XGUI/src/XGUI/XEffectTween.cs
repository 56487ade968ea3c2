/*
 * Plays a DOTween rotation or anchored-position move on this object's RectTransform from startVect
 * to endVect. It can use either a DOTween ease or an AnimationCurve, and supports a start delay,
 * loops and an optional completion callback. Play waits out a positive delay in a coroutine.
 * DoPlay then asks GetEffect for a fresh tween and configures it. Enabling the object starts the
 * effect when playAutomatically is set, and disabling it calls Stop, which snaps to the end value
 * and kills the tweens.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary> 特效动作</summary>
/// <remarks>
///   条件：
///     1.需要有rectTransform
/// </remarks>

namespace XGUI
{
    public class XEffectTween : MonoBehaviour
    {
        public enum EffectType
        {
            rock,
            translate
        }

        public enum EaseType
        {
            /// <summary>
            /// Values start at 1; any value other than animCurve, including a serialized zero,
            /// makes DoPlay use the DOTween ease.
            /// </summary>
            dotweenEase=1,
            animCurve
        }

        public EffectType effectType;
        private RectTransform effectRect;

        public EaseType easeType = EaseType.dotweenEase;  //选择哪个类型的曲线
        [SerializeField]
        private AnimationCurve animCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(3, 40));
        public Ease ease = Ease.OutQuad;
        public float duration = 1f;
        public Vector3 startVect= Vector3.zero;
        public Vector3 endVect= Vector3.zero;

        public float delay;     // 延迟开始时间
        /// <summary>
        /// Passed straight to DOTween's SetLoops; -1 loops forever, and then the completion
        /// callback never runs.
        /// </summary>
        public int loops;      // 动作循环次数 
        public LoopType loopType;   // 动作循环类型
        public bool playAutomatically;    // 进入该界面时，是否自动播放动画
      

        private void Awake()
        {
            

            if (null == effectRect)
            {
                effectRect = gameObject.GetComponent<RectTransform>();
            }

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


        /// <summary>
        /// 播放特效
        /// </summary>
        public void Play(TweenCallback onCompleFun)
        {
            // Without the RectTransform fetched in Awake, Play does nothing.
            if (null == effectRect)
            {
                return;
            }

            if (delay > 0)
            {
                StartCoroutine(DoWait(onCompleFun)); // 嵌套协程实现延迟开始
            }
            else
            {
                DoPlay(onCompleFun);
            }
        }


       /// <summary>
       /// 多少秒后开始
       /// 协程等待 
       /// </summary>
       /// <param name="onCompleFun"></param>
       /// <returns></returns>
        private IEnumerator DoWait(TweenCallback onCompleFun)
        {
            yield return new WaitForSeconds(delay);
            DoPlay(onCompleFun);
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="onCompleFun"></param>
        private void DoPlay(TweenCallback onCompleFun)
        {
            Tweener tweenAnim = GetEffect();
            if (null != tweenAnim)
            {

                tweenAnim.SetLoops(loops, loopType);

                if (easeType == EaseType.animCurve)
                {
                    tweenAnim.SetEase(animCurve);
                }
                else
                {
                
                    tweenAnim.SetEase(ease);
                }

                if (null != onCompleFun)
                {
                    // DOTween fires this once after all loops have finished.
                    tweenAnim.OnComplete(
                        delegate ()
                        {
                            onCompleFun();
                        }
                    );
                }
            }
        }

        /// <summary>
        /// 获取动作动效
        /// </summary>
        public Tweener GetEffect()
        {
            Tweener animMove = null;

            // Killing first stops any earlier tween on the rect, so repeated Play calls restart
            // the effect instead of stacking tweens.
            effectRect.DOKill();

            switch (effectType)
            {
                case EffectType.rock:
                    animMove = RockEffect();
                    break;
                case EffectType.translate:
                    animMove = TranslateEffect();
                    break;
            }

            return animMove;
        }

        /// <summary>
        /// 来回摇摆
        /// </summary>
        private Tweener RockEffect()
        {
            // The start rotation is applied at once, so every play begins at startVect rather than
            // wherever the rect was left.
            effectRect.localRotation = Quaternion.Euler(startVect);
            return effectRect.DOLocalRotate(endVect, duration);
        }

        /// <summary>
        /// 移动 常用来弹框
        /// </summary>
        private Tweener TranslateEffect()
        {
            // Assigning a Vector3 to anchoredPosition keeps only x and y; the z of startVect and
            // endVect has no effect here.
            effectRect.anchoredPosition = startVect;
            return effectRect.DOAnchorPos(endVect, duration);
        }



     /// <summary>
     /// 停止动效 -- 直接设置到结束 --- 需要的话可以结束状态
     /// </summary>
        public void Stop()
        {
            switch (effectType)
            {
                case EffectType.rock:
                    // Both branches snap to the end state before killing, so a stopped effect
                    // looks as if it had finished.
                    effectRect.localRotation = Quaternion.Euler(endVect);
                    break;
                case EffectType.translate:
                    effectRect.anchoredPosition = endVect;
                    break;
            }

            effectRect.DOKill();
        }

        private void OnDestroy() { effectRect.DOKill();}

    }
}
