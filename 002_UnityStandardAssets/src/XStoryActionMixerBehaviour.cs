/*
 * Drives story actions on an XStoryActionTrack during play. Each frame it walks the clip inputs
 * and skips any with zero weight or already executed. For jumps, pauses and plays it checks the
 * clip's condition, sends the clip's message once through the game interface, and then acts on the
 * director. Marker clips only feed the markerClips label-to-time table that the track fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class XStoryActionMixerBehaviour : PlayableBehaviour
{
	public Dictionary<string, double> markerClips;

	private PlayableDirector director;

	public override void OnPlayableCreate(Playable playable)
	{
		// The graph's resolver is the owning PlayableDirector, which Pause uses.
		director = (playable.GetGraph().GetResolver() as PlayableDirector);
	}

	public override void ProcessFrame(Playable playable, FrameData info, object playerData)
	{
		// Nothing runs in edit mode, so scrubbing in the editor sends no messages and moves no
		// time.
		if (!Application.isPlaying)
		{
			return;
		}
		int inputCount = playable.GetInputCount();
		for (int i = 0; i < inputCount; i++)
		{
			float inputWeight = playable.GetInputWeight(i);
			ScriptPlayable<XStoryActionBehaviour> scriptPlayable = (ScriptPlayable<XStoryActionBehaviour>)playable.GetInput(i);
			XStoryActionBehaviour behaviour = scriptPlayable.GetBehaviour();
			if (!(inputWeight > 0f) || behaviour.clipExecuted)
			{
				continue;
			}
			switch (behaviour.storyAction)
			{
			case XStoryActionBehaviour.StoryAction.JumpToTime:
			{
				if (!behaviour.ConditionMet())
				{
					behaviour.clipExecuted = true;
					break;
				}
				// An empty luaActionCode sends -1. Any other value must parse as a number.
				double num4 = -1.0;
				if (!string.IsNullOrEmpty(behaviour.luaActionCode))
				{
					num4 = Convert.ToDouble(behaviour.luaActionCode);
				}
				if (!behaviour.isSendMessage)
				{
					if (string.IsNullOrEmpty(behaviour.messageName))
					{
						behaviour.messageName = "DO_ACTION";
					}
					// With no game interface, isSendMessage stays false, and the send is retried
					// on the next frame the clip is active.
					if (XSInterface.gameInterface != null)
					{
						XSInterface.gameInterface.DoLuaAction(num4, behaviour.messageName);
						behaviour.isSendMessage = true;
					}
				}
				(playable.GetGraph().GetResolver() as PlayableDirector).time = behaviour.timeToJumpTo;
				// Left false so the jump repeats each time the clip is reached. With WaitCallBack
				// on code 7 and timeToJumpTo 2, playback loops back to 2 until ActionFinish(7)
				// makes ConditionMet return false once, which marks the clip done.
				behaviour.clipExecuted = false;
				break;
			}
			case XStoryActionBehaviour.StoryAction.JumpToMaker:
			{
				if (!behaviour.ConditionMet())
				{
					behaviour.clipExecuted = true;
					break;
				}
				double num5 = -1.0;
				if (!string.IsNullOrEmpty(behaviour.luaActionCode))
				{
					num5 = Convert.ToDouble(behaviour.luaActionCode);
				}
				if (!behaviour.isSendMessage)
				{
					if (string.IsNullOrEmpty(behaviour.messageName))
					{
						behaviour.messageName = "DO_ACTION";
					}
					if (XSInterface.gameInterface != null)
					{
						XSInterface.gameInterface.DoLuaAction(num5, behaviour.messageName);
						behaviour.isSendMessage = true;
					}
				}
				// The label must be a key in markerClips, or the indexer throws
				// KeyNotFoundException.
				double time = markerClips[behaviour.markerToJumpTo];
				(playable.GetGraph().GetResolver() as PlayableDirector).time = time;
				behaviour.clipExecuted = false;
				break;
			}
			case XStoryActionBehaviour.StoryAction.Pause:
				if (behaviour.ConditionMet())
				{
					double num3 = -1.0;
					if (!string.IsNullOrEmpty(behaviour.luaActionCode))
					{
						num3 = Convert.ToDouble(behaviour.luaActionCode);
					}
					if (!behaviour.isSendMessage)
					{
						if (string.IsNullOrEmpty(behaviour.messageName))
						{
							behaviour.messageName = "DO_ACTION";
						}
						if (XSInterface.gameInterface != null)
						{
							XSInterface.gameInterface.DoLuaAction(num3, behaviour.messageName);
							behaviour.isSendMessage = true;
						}
					}
					director.Pause();
					// ConditionMet runs a second time here. Unless a matching finish has already
					// arrived, it returns true, so the clip is marked done while ActionFinish
					// later resumes the director.
					behaviour.clipExecuted = behaviour.ConditionMet();
				}
				else
				{
					// A finish that arrived before the clip was just consumed: the clip is done.
					behaviour.clipExecuted = true;
				}
				break;
			case XStoryActionBehaviour.StoryAction.Play:
				if (behaviour.ConditionMet())
				{
					double num = -1.0;
					if (!string.IsNullOrEmpty(behaviour.luaActionCode))
					{
						num = Convert.ToDouble(behaviour.luaActionCode);
					}
					if (!behaviour.isSendMessage)
					{
						if (string.IsNullOrEmpty(behaviour.messageName))
						{
							behaviour.messageName = "DO_ACTION";
						}
						if (XSInterface.gameInterface != null)
						{
							XSInterface.gameInterface.DoLuaAction(num, behaviour.messageName);
							behaviour.isSendMessage = true;
						}
					}
					// Same rule as Pause, but the director is not stopped.
					behaviour.clipExecuted = behaviour.ConditionMet();
				}
				break;
			}
		}
	}
}
