/*
 * Timeline track that drives the player's running factor and animator speed. Each clip holds the
 * two factors. The mixer returned by CreateTrackMixer reads every clip input each frame, sums
 * their factors by weight, and writes the result to TinyGameManager.instance.player. The clips
 * allow blending, so overlapping clips crossfade between their values.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class TGPlayerActionBehaviour : PlayableBehaviour
{
	public float runningFactor = 1.0f;
	public float animatorSpeedFactor = 1.0f;
}
[Serializable]
public class TGPlayerActionClip : PlayableAsset, ITimelineClipAsset
{
	public float runningFactor = 1.0f;
	public float animatorSpeedFactor = 1.0f;

	TGPlayerActionBehaviour template = new TGPlayerActionBehaviour ();
	ClipCaps ITimelineClipAsset.clipCaps
	{
		// Blending gives the mixer fractional input weights during overlaps and ease-in/out.
		get { return ClipCaps.Blending; }
	}
	public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
	{
		var playable = ScriptPlayable<TGPlayerActionBehaviour>.Create (graph, template);
		var clone = playable.GetBehaviour ();
		clone.runningFactor = this.runningFactor;
		clone.animatorSpeedFactor = this.animatorSpeedFactor;
		return playable;
	}
}
[Serializable]
public class TGPlayerActionMixer : PlayableBehaviour
{
	/// <summary>
	/// Blends every clip's factors by weight. A 0.5/0.5 crossfade between runningFactor 1 and 2
	/// gives 1.5. Where every weight is 0, both factors fall back to 1 and are still written.
	/// </summary>
	public override void ProcessFrame (Playable playable, FrameData info, object playerData)
	{
		float runningFactor=0;
		float speedFactor = 0;
		float totalWeight = 0;
		int inputCount = playable.GetInputCount ();
		for (int i = 0; i < inputCount; i++)
		{
			// The cast holds because TrackClipType limits this track to TGPlayerActionClip, whose
			// playables carry TGPlayerActionBehaviour.
			ScriptPlayable<TGPlayerActionBehaviour> inputPlayable = (ScriptPlayable<TGPlayerActionBehaviour>)playable.GetInput (i);
			TGPlayerActionBehaviour input = inputPlayable.GetBehaviour ();
			float inputWeight = playable.GetInputWeight (i);
			totalWeight += inputWeight;
			
			// The sum is not divided by totalWeight. A lone clip with runningFactor 2 at weight
			// 0.5 during its ease-in yields 1.0.
			runningFactor += input.runningFactor * inputWeight;
			speedFactor += input.animatorSpeedFactor * inputWeight;

		}

		if (totalWeight <= 0f) {
			runningFactor = 1.0f;
			speedFactor = 1.0f;
		}

		// Unity's null check also treats a destroyed manager or player as missing, and the frame
		// then ends without writing anything.
		if (!TinyGame.TinyGameManager.instance) {
			return;
		}
		if (!TinyGame.TinyGameManager.instance.player) {
			return;
		}
		TinyGame.TinyGameManager.instance.player.runningFactor = runningFactor;
		TinyGame.TinyGameManager.instance.player.Animator_SetSpeed(speedFactor);
	}
}

[TrackColor (0.0f, 1.0f, 0.518f)]
[TrackClipType (typeof (TGPlayerActionClip))]
public class TGPlayerActionTrack : PlayableTrack
{
	public override Playable CreateTrackMixer (PlayableGraph graph, GameObject go, int inputCount)
	{
		// One mixer input is created for each clip on the track.
		return ScriptPlayable<TGPlayerActionMixer>.Create (graph, inputCount);
	}

}
