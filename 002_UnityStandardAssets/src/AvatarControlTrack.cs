/*
 * Timeline track that takes only AvatarControlClip clips and blends them with an
 * AvatarControlMixerBehaviour mixer, one input per clip.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0, 0.5f, 1.0f)]
[TrackClipType(typeof(AvatarControlClip))]

public class AvatarControlTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<AvatarControlMixerBehaviour>.Create(graph, inputCount);
    }
}
