/*
 * Sits beside a PlayableDirector and relays story events between its timeline and the game
 * interface. ActionFinish records a finished action code and resumes the director when it is
 * paused on that same code. XStoryActionBehaviour.ConditionMet reads that record back through
 * isFinish, finishCode and currentActionCode. SendBreakMsg sends the message of every flagged
 * XStoryActionClip at once, and OnActionStop reports each stop of the director.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class StoryActionControl : MonoBehaviour
{
	/// <summary>
	/// Code of the last action reported finished; -1 until ActionFinish first runs.
	/// </summary>
	[HideInInspector]
	public double finishCode = -1.0;

	[HideInInspector]
	public bool isFinish;

	/// <summary>
	/// Maps message name to action code and is rebuilt on each SendBreakMsg call. Message names
	/// must be unique across flagged clips, since Add throws on a duplicate key.
	/// </summary>
	private Dictionary<string, double> m_breakSendMsg = new Dictionary<string, double>();

	/// <summary>
	/// Written by ConditionMet for WaitCallBack clips, so it holds the code of the clip the
	/// timeline is waiting on.
	/// </summary>
	public double currentActionCode = -1.0;

	private string messageName = "";

	private PlayableDirector playableDirector;

	private void Awake()
	{
		if (playableDirector == null)
		{
			playableDirector = base.gameObject.GetComponent<PlayableDirector>();
		}
		// Subscribed once here, so OnActionStop runs on every stop of this director.
		playableDirector.stopped += OnActionStop;
	}

	public void ActionFinish(double code)
	{
		isFinish = true;
		finishCode = code;
		if (playableDirector == null)
		{
			playableDirector = base.gameObject.GetComponent<PlayableDirector>();
		}
		// Resumes only when the pause belongs to this code. A finish for code 5 while paused on
		// code 7 is stored, but playback stays paused.
		if (playableDirector.state == PlayState.Paused && currentActionCode == finishCode)
		{
			playableDirector.Resume();
		}
	}

	public void SendBreakMsg()
	{
		m_breakSendMsg.Clear();
		TimelineAsset timelineAsset = playableDirector.playableAsset as TimelineAsset;
		foreach (PlayableBinding output in timelineAsset.outputs)
		{
			XStoryActionTrack xStoryActionTrack = output.sourceObject as XStoryActionTrack;
			if (xStoryActionTrack == null)
			{
				continue;
			}
			foreach (TimelineClip clip in xStoryActionTrack.GetClips())
			{
				XStoryActionClip xStoryActionClip = clip.asset as XStoryActionClip;
				if (!(xStoryActionClip != null) || !xStoryActionClip.breakNeedSendMsg)
				{
					continue;
				}
				double num = -1.0;
				if (!string.IsNullOrEmpty(xStoryActionClip.breakActionCode))
				{
					num = Convert.ToDouble(xStoryActionClip.breakActionCode);
				}
				else if (!string.IsNullOrEmpty(xStoryActionClip.luaActionCode))
				{
					num = Convert.ToDouble(xStoryActionClip.luaActionCode);
				}
				if (string.IsNullOrEmpty(xStoryActionClip.messageName))
				{
					// The default is written back into the clip asset itself.
					xStoryActionClip.messageName = "DO_ACTION";
				}
				m_breakSendMsg.Add(xStoryActionClip.messageName, num);
			}
		}
		foreach (KeyValuePair<string, double> item in m_breakSendMsg)
		{
			if (!string.IsNullOrEmpty(item.Key))
			{
				XSInterface.gameInterface.DoLuaAction(item.Value, item.Key);
			}
		}
	}

	public void SetMessageName(string name)
	{
		messageName = name;
	}

	public void OnActionStop(PlayableDirector playable)
	{
		// Both stop messages carry -1 as their code.
		double arg = -1.0;
		if (XSInterface.gameInterface != null)
		{
			if (!string.IsNullOrEmpty(messageName))
			{
				XSInterface.gameInterface.DoLuaAction(arg, messageName);
			}
			XSInterface.gameInterface.DoLuaAction(arg, "FINISH_TOTALTIMELINE");
		}
	}
}
