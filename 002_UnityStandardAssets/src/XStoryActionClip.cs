/*
 * Timeline clip asset for story actions. CreatePlayable builds an XStoryActionBehaviour from the
 * template and copies the clip's settings onto it. Edits to the asset fields therefore reach the
 * behaviour each time the graph is built.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class XStoryActionClip : PlayableAsset, ITimelineClipAsset
{
	public XStoryActionBehaviour template = new XStoryActionBehaviour();

	public XStoryActionBehaviour.StoryAction storyAction;

	public XStoryActionBehaviour.Condition condition;

	public string markerToJumpTo = "";

	public string markerLabel = "";

	public float timeToJumpTo;

	public string luaActionCode = "";

	/// <summary>
	/// Not copied to the behaviour. StoryActionControl.SendBreakMsg reads it straight from the
	/// asset and prefers it over luaActionCode.
	/// </summary>
	public string breakActionCode = "";

	public bool breakNeedSendMsg;

	public string messageName = "";

	/// <summary>
	/// Filled in by XStoryActionTrack.CreateTrackMixer with the StoryActionControl it finds or
	/// adds.
	/// </summary>
	public StoryActionControl actionControl;

	public ClipCaps clipCaps => ClipCaps.None;

	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		ScriptPlayable<XStoryActionBehaviour> scriptPlayable = ScriptPlayable<XStoryActionBehaviour>.Create(graph, template);
		XStoryActionBehaviour behaviour = scriptPlayable.GetBehaviour();
		behaviour.storyAction = storyAction;
		behaviour.timeToJumpTo = timeToJumpTo;
		behaviour.markerToJumpTo = markerToJumpTo;
		behaviour.markerLabel = markerLabel;
		behaviour.condition = condition;
		behaviour.luaActionCode = luaActionCode;
		behaviour.actionControl = actionControl;
		behaviour.messageName = messageName;
		behaviour.breakNeedSendMsg = breakNeedSendMsg;
		return scriptPlayable;
	}
}
