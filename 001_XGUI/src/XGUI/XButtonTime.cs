/*
 * A button that counts down once per second and writes the remaining seconds into its label
 * through formatStr. At zero it runs onTimeFinish or, if none is set and m_AutoClick is true,
 * invokes its own onClick.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;

namespace XGUI
{
	public class XButtonTime : XButton
	{
		private int m_TimeId;

		private Stopwatch m_Stopwatch;

		public UnityAction onTimeFinish;

		[SerializeField]
		public bool m_AutoClick = true;

		public string formatStr { get; private set; }

		public int timeCount { get; private set; }

		public void SetTime(string format, int time)
		{
			ClearTimer();
			formatStr = format;
			timeCount = time;
			UpdateLabel(time);
			StartTimer(time);
		}

		public void ClearTimer()
		{
			TimerManager.DelTimer(m_TimeId);
			m_TimeId = -1;
		}

		private void UpdateLabel(int time)
		{
			if (!base.transform.IsNull())
			{
				label = string.Format(formatStr, time);
			}
		}

		private void StartTimer(int time)
		{
			if (m_Stopwatch == null)
			{
				m_Stopwatch = new Stopwatch();
			}
			else
			{
				m_Stopwatch.Reset();
			}
			m_Stopwatch.Start();
			TimerManager.DelTimer(m_TimeId);
			m_TimeId = TimerManager.AddTimer(OnTimer, 1f, timeCount);
		}

		private void OnTimer()
		{
			// The remaining time comes from the Stopwatch rather than from counting ticks, so late
			// timer calls don't drift. SetTime(format, 10) with 3.7 s elapsed shows 10 - 3 = 7,
			// and the value is clamped at 0.
			int num = Mathf.Max(timeCount - (int)m_Stopwatch.Elapsed.TotalSeconds, 0);
			UpdateLabel(num);
			if (num <= 0)
			{
				if (onTimeFinish != null)
				{
					onTimeFinish();
				}
				else if (onClick != null && m_AutoClick)
				{
					onClick.Invoke();
				}
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Disabling stops the countdown and drops onTimeFinish, so a caller must assign it
			// again after re-enabling and calling SetTime.
			ClearTimer();
			if (onTimeFinish != null)
			{
				onTimeFinish = null;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			ClearTimer();
			if (onTimeFinish != null)
			{
				onTimeFinish = null;
			}
		}
	}
}
