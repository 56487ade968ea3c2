/*
 * Timeline track for story action clips. Building its mixer also wires each clip to a
 * StoryActionControl and records the positions of its markers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.4581257f, 0.6698113f, 0.4656434f)]
[TrackClipType(typeof(XStoryActionClip))]
public class XStoryActionTrack : TrackAsset
{
	public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
	{
		ScriptPlayable<XStoryActionMixerBehaviour> scriptPlayable = ScriptPlayable<XStoryActionMixerBehaviour>.Create(graph, inputCount);
		XStoryActionMixerBehaviour behaviour = scriptPlayable.GetBehaviour();
		behaviour.markerClips = new Dictionary<string, double>();
		// The control is taken from go, or added to it when absent. The same instance is then
		// written into every clip asset.
		StoryActionControl storyActionControl = go.GetComponent<StoryActionControl>();
		if (storyActionControl == null)
		{
			storyActionControl = go.AddComponent<StoryActionControl>();
		}
		foreach (TimelineClip clip in GetClips())
		{
			XStoryActionClip xStoryActionClip = (XStoryActionClip)clip.asset;
			xStoryActionClip.actionControl = storyActionControl;
			if (xStoryActionClip.storyAction == XStoryActionBehaviour.StoryAction.Marker)
			{
				// Maps the marker's label to its start time in seconds. A later marker with the
				// same label overwrites the earlier one.
				behaviour.markerClips[xStoryActionClip.markerLabel] = clip.start;
			}
		}
		return scriptPlayable;
	}
}
