/*
 * Runtime state of one story action clip, which XStoryActionMixerBehaviour reads and updates each
 * frame.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class XStoryActionBehaviour : PlayableBehaviour
{
	public enum StoryAction
	{
		Marker = 0,
		JumpToTime = 1,
		JumpToMaker = 2,
		Pause = 3,
		Play = 4
	}

	public enum Condition
	{
		Always = 0,
		Never = 1,
		WaitCallBack = 2,
		CallLuaAction = 3
	}

	public StoryAction storyAction;

	public Condition condition;

	public string markerToJumpTo;

	public string markerLabel;

	public float timeToJumpTo;

	/// <summary>
	/// Once true, the mixer skips this clip. Jump actions set it back to false after they jump.
	/// </summary>
	public bool clipExecuted;

	public bool breakNeedSendMsg;

	public string luaActionCode;

	public string messageName = "";

	/// <summary>
	/// Set after the clip's message is sent, so each behaviour instance sends at most once.
	/// </summary>
	public bool isSendMessage;

	public StoryActionControl actionControl;

	public bool ConditionMet()
	{
		switch (condition)
		{
		case Condition.Always:
			return true;
		case Condition.Never:
			return false;
		// Records the awaited code. It reports false once, clearing the flag, when
		// StoryActionControl holds a finish for that code. An empty code or any other state
		// returns true.
		case Condition.WaitCallBack:
			if (!string.IsNullOrEmpty(luaActionCode))
			{
				actionControl.currentActionCode = Convert.ToDouble(luaActionCode);
				if (actionControl.isFinish && actionControl.finishCode == Convert.ToDouble(luaActionCode))
				{
					actionControl.isFinish = false;
					return false;
				}
			}
			return true;
		case Condition.CallLuaAction:
			return true;
		default:
			return false;
		}
	}
}
