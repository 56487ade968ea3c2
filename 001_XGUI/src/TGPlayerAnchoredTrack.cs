/*
 * Timeline track whose clip moves a root transform every frame so that a chosen anchored transform
 * is placed on the player, keeping the offset between root and anchor. When the clip pauses, it
 * destroys any PositionConstraint on the anchored object. The clip resolves both transforms from
 * exposed references through the playing director's resolver.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TinyGame;
using UnityEngine.Animations;

[Serializable]
public class TGPlayerAnchoredBehaviour : PlayableBehaviour
{
    public Transform timelineRoot;
    public Transform anchored;
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        if (anchored == null)
        {
            return;
        }
        var player = UnityEngine.Object.FindObjectOfType<TPlayerEntity>();
        if (player == null)
        {
            return;
        }
        // If the root is at (10,0,0), the anchor at (12,0,0) and the player at (0,0,5), the root
        // moves to (-2,0,5). An anchor that moves with the root then sits at the player.
        timelineRoot.position = player.transform.position + (timelineRoot.position - anchored.position);
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        if (anchored == null)
        {
            return;
        }
        // Only the anchored object's own PositionConstraint is removed, and Destroy takes effect
        // at the end of the frame.
        var constraint = anchored.GetComponent<PositionConstraint>();
        if (constraint)
        {
            UnityEngine.Object.Destroy(constraint);
        }
    }
}
[Serializable]
public class TGPlayerAnchoredClip : PlayableAsset, ITimelineClipAsset
{
    public ExposedReference<Transform> timelineRoot;
    public ExposedReference<Transform> anchored;
    TGPlayerAnchoredBehaviour template = new TGPlayerAnchoredBehaviour();
    /// <summary>
    /// This property implements the interface publicly. With no caps, the clips do not blend.
    /// </summary>
    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }
    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TGPlayerAnchoredBehaviour>.Create(graph, template);
        var clone = playable.GetBehaviour();
        if (clone != null) {
            // Resolution goes through the graph's resolver, so the references bind to objects in
            // the scene that plays the timeline.
            clone.timelineRoot= timelineRoot.Resolve(graph.GetResolver());
            clone.anchored = anchored.Resolve(graph.GetResolver());
        }
        return playable;
    }
}

[TrackColor(0.0f, 1.0f, 0.518f)]
[TrackClipType(typeof(TGPlayerAnchoredClip))]
public class TGPlayerAnchoredTrack : PlayableTrack
{

}
