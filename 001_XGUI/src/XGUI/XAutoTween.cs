/*
 * Bobs each direct child up and back in turn, each starting delayduration after the previous one,
 * and repeats the wave indefinitely. PlayAutoAnim caches the children on first use. When the last
 * child's tween completes, it schedules itself again after callduration; StopPlay and OnDestroy
 * end the loop.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace XGUI
{
	public class XAutoTween : MonoBehaviour
	{
		public float minPercentage = 0.5f;

		public float maxPercentage = 0.65f;

		public float duration = 0.24f;

		public float delayduration = 0.22f;

		public float callLerp;

		private float callduration;

		private Tween callTween;

		private List<Transform> tweenTranss;

		private void Start()
		{
		}

		private void Update()
		{
		}

		public void getTweenTrans()
		{
			tweenTranss = new List<Transform>();
			foreach (Transform item in base.transform)
			{
				tweenTranss.Add(item);
			}
			// Five children with the defaults and callLerp 0 give 5 * 0.22 = 1.1 s of pause before
			// the next wave. The list is built once, so children added later are not animated.
			callduration = (float)tweenTranss.Count * (delayduration + callLerp);
		}

		public void PlayAutoAnim()
		{
			if (tweenTranss == null)
			{
				getTweenTrans();
			}
			int num = 0;
			foreach (Transform tweenTrans in tweenTranss)
			{
				num++;
				// Completing a running tween first returns the child to its resting y, because a
				// finished two-loop yoyo ends where it started; the new target is then taken from
				// that resting y.
				tweenTrans.DOKill(true);
				Tween tween = tweenTrans.DOLocalMoveY(tweenTrans.localPosition.y + maxPercentage, duration).SetDelay((num - 1) * delayduration).SetLoops(2, LoopType.Yoyo);
				if (num == tweenTranss.Count)
				{
					tween.OnComplete(delegate
					{
						if (callTween != null)
						{
							callTween.Kill(true);
							callTween = null;
						}
						callTween = DOVirtual.DelayedCall(callduration, delegate
						{
							PlayAutoAnim();
						});
					});
				}
			}
		}

		public void StopPlay()
		{
			if (tweenTranss != null)
			{
				foreach (Transform tweenTrans in tweenTranss)
				{
					tweenTrans.DOKill(true);
				}
				if (callTween != null)
				{
					callTween.Kill();
					callTween = null;
				}
			}
		}

		private void OnDestroy()
		{
			StopPlay();
		}
	}
}
