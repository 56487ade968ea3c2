/*
 * Shows text alerts one at a time. ShowAlert queues each message, and checkShow, when no animation
 * holds the lock, builds a renderer from the XAlert base, fills it with the oldest message and
 * animates it. One sequence fades the alert in and then fades it out after a delay, recycling it
 * at the end, while a second sequence pops its scale.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Ease = DG.Tweening.Ease;

namespace XGUI
{
	public class XMagicalAlert : XAlert
    {
        Sequence sequence,sequence2;

        private Queue<XMagicalAlertItem> m_MsgQueue;

        private XMagicalAlertItem m_Item;

		/// <summary>
		/// Add alert to the show queue
		/// </summary>
		/// <param name="context">Context.</param>
		public void ShowAlert(string context)
        {
            if (m_MsgQueue == null)
                m_MsgQueue = new Queue<XMagicalAlertItem>();

            m_Item = new XMagicalAlertItem(context);
            m_MsgQueue.Enqueue(m_Item);
			checkShow();
		}

		/// <summary>
		/// Check whether bring up an new Message alert
		/// </summary>
		protected override void checkShow()
		{
			// Returns while an alert is animating. m_IsAnimLock, set below, keeps the rest of the
			// queue waiting.
			if (m_MsgQueue.Count == 0)
				return;
			if (m_IsAnimLock)
				return;

			//CreateAlertItem
			AlertRenderer tempRender;
			CreateAlertItem(out tempRender);
            tempRender.canvasGroup.alpha = 1f;
            tempRender.transform.localPosition = posList[0];
            // Starts at half scale. sequence2 grows it to 1.3 over 0.15 seconds, then settles it
            // to 1 over 0.4 seconds.
            tempRender.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            tempRender.canvasGroup.DOKill(false);
            // Alpha is already 1, so this first fade only holds the alert for m_FadeTime before
            // the delayed fade out, which recycles the renderer when it completes.
            Tween tween = tempRender.canvasGroup.DOFade(1, m_FadeTime);
            Tween tween2 = tempRender.canvasGroup.DOFade(0, m_FadeTime).SetDelay(m_DelayTime);
            tween2.OnComplete(() =>
            {
                Recycle(tempRender);
            });
            sequence = DOTween.Sequence();
            sequence.Append(tween);
            sequence.Append(tween2);

            Tween scale1 = tempRender.transform.DOScale(1.3f, 0.15f);
            Tween scale2 = tempRender.transform.DOScale(1f, 0.4f);
            sequence2 = DOTween.Sequence();
            sequence2.Append(scale1);
            sequence2.Append(scale2);

            // Any previous close coroutine is stopped so that only one DelayClose runs.
            if (closeCoroutine != null)
                StopCoroutine(closeCoroutine);
            closeCoroutine = StartCoroutine(DelayClose());

            m_IsAnimLock = true;
            m_IsUpdate = true;
            makeAlert(tempRender, m_MsgQueue.Dequeue());
		}


		/// <summary>
		/// 生成Alert，填充消息上去
		/// </summary>
		/// <param name="render"></param>
		/// <param name="item"></param>
		private void makeAlert(AlertRenderer render, XMagicalAlertItem item)
        {
            render.label.text = item.context;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            sequence.Kill(false);
            sequence2.Kill(false);
        }


        private class XMagicalAlertItem
        {
            public string context;
            public XMagicalAlertItem(string context)
            {
                this.context = context;
            }

        }
    }
}
