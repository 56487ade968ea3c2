/*
 * Shows short screen alerts one at a time, each scaling and fading after it appears. ShowAlert
 * queues the text and gradient colours, then calls checkShow. checkShow takes the head of the
 * queue only while m_IsAnimLock is clear and gets a renderer from the base XAlert through
 * CreateAlertItem. It then starts two DOTween sequences on that renderer: a fade in and out, and a
 * four-step scale pulse whose last step recycles it. Because checkShow sets m_IsAnimLock, later
 * messages wait in the queue until that flag is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SelneRo;

namespace XGUI
{
    /// <summary>
    /// 飘字样式 - 在飘出后会有一个缩放移动 
    /// </summary>
    public class XSideAlert : XAlert
    {
        /// <summary>
        /// Target scales for the four chained scale steps, paired by index with tweenTimeArray;
        /// both arrays need at least four entries or checkShow throws an IndexOutOfRangeException.
        /// </summary>
        [SerializeField] protected float[] tweenScaleArray = new float[4] { 2, 1.1f, 1.3f, 1f };
        /// <summary>
        /// Durations in seconds for each scale step; with the defaults the pulse lasts 0.1 + 0.3 +
        /// 0.22 + 0.6 = 1.22 s before the renderer is recycled.
        /// </summary>
        [SerializeField] protected float[] tweenTimeArray = new float[4] { 0.1f, 0.3f, 0.22f, 0.6f };
        
        /// <summary>
        /// Each checkShow replaces these references, so OnDestroy kills only the most recent fade
        /// and scale sequences.
        /// </summary>
        private DG.Tweening.Sequence sequence;
        private DG.Tweening.Sequence sequence2;

        private Queue<XSideAlertItem> m_MsgQueue;
        private XSideAlertItem m_Item;

        /// <summary>
        /// 屏幕提示
        /// </summary>
        /// <param name="context">提示内容</param>
        /// <param name="topColor">渐变文字上色</param>
        /// <param name="bottomColor">渐变文字下色</param>
        /// <param name="outLineColor">外描边颜色</param>
        /// <param name="shadowColor">发光颜色</param>
        public void ShowAlert(string context,  Color topColor, Color bottomColor, Color outLineColor, Color shadowColor)
        {
            if (m_MsgQueue == null)
            {
                m_MsgQueue = new Queue<XSideAlertItem>();
            }

            m_Item = new XSideAlertItem(context, topColor, bottomColor, outLineColor, shadowColor);

            m_MsgQueue.Enqueue(m_Item);

            checkShow();
        }

        /// <summary>
        /// Kills any tweens still running on the renderer's transform and canvas group before
        /// handing it back to the base pool, so a reused renderer is not driven by stale tweens.
        /// </summary>
        private void Recycle(AlertRenderer tempRender)
        {
            tempRender.transform.DOKill();
            tempRender.canvasGroup.DOKill();
            base.Recycle(tempRender);
        }

        protected override void checkShow()
        {
            AlertRenderer tempRender;

            if (m_MsgQueue.Count == 0)
            {
                return;
            }

            // While an alert is animating, new messages stay queued rather than overlapping it.
            if (m_IsAnimLock) return;

            CreateAlertItem(out tempRender);
            // A pooled renderer may still carry tweens from earlier use; they are killed before
            // its alpha, position and scale are reset.
            tempRender.transform.DOKill();
            tempRender.canvasGroup.DOKill();

            tempRender.canvasGroup.alpha = 0f;

            tempRender.transform.localPosition = posList[0];
            tempRender.transform.localScale = Vector3.one;

            // Fade in over 0.2 s, then fade out over 0.5 s, with a 0.6 s delay set on the fade-out
            // tween.
            var fadeIn = tempRender.canvasGroup.DOFade(1, 0.2f);
            var fadeOut =  tempRender.canvasGroup.DOFade(0, 0.5f);
            fadeOut.SetDelay(0.6f);

            sequence = DOTween.Sequence();
            sequence.Append(fadeIn);
            sequence.Append(fadeOut);

            var sSize1 = tempRender.transform.DOScale(tweenScaleArray[0], tweenTimeArray[0]);
            var sSize2 = tempRender.transform.DOScale(tweenScaleArray[1], tweenTimeArray[1]);
            var sSize3 = tempRender.transform.DOScale(tweenScaleArray[2], tweenTimeArray[2]);
            // The renderer's lifetime is tied to the scale chain: completing the fourth step
            // returns it to the pool.
            var sSize4 = tempRender.transform.DOScale(tweenScaleArray[3], tweenTimeArray[3]).OnComplete(() => { Recycle(tempRender); });

            sequence2 = DOTween.Sequence();
            sequence2.Append(sSize1);
            sequence2.Append(sSize2);
            sequence2.Append(sSize3);
            sequence2.Append(sSize4);

            // Restarting the close coroutine ensures only one DelayClose runs at a time.
            if (closeCoroutine != null)
            {
                StopCoroutine(closeCoroutine);
            }
            closeCoroutine = StartCoroutine(DelayClose());

            m_IsAnimLock = true;
            m_IsUpdate = true;
            // The message is dequeued only after the renderer and its tweens are set up.
            makeAlert(tempRender, m_MsgQueue.Dequeue());
        }

        class XSideAlertItem
        {
            public string context;
            public UnityEngine.Color topColor;
            public UnityEngine.Color bottomColor;

            public XSideAlertItem(string context, UnityEngine.Color topColor, UnityEngine.Color bottomColor, UnityEngine.Color outLineColor, UnityEngine.Color shadowColor)
            {
                this.context = context;
                this.topColor = topColor;
                this.bottomColor = bottomColor;
            }
        }

        private void makeAlert(AlertRenderer render, XSideAlertItem item)
        {
            render.label.text = item.context;
            render.label.enableVertexGradient = false;  //关闭上下渐变

            // The gradient ends up enabled, using the item's top and bottom colours.
            render.label.enableVertexGradient = true;
            render.label.SetGradientColor(item.topColor, item.bottomColor);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            sequence.Kill();
            sequence2.Kill();
        }
    }
}
