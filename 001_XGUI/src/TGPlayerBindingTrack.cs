/*
 * Timeline track that parents the player under a given transform for the length of a clip. On play
 * it records the player's current parent, reparents the player while keeping its world pose, and
 * snaps it to the new parent's origin. Each frame it re-zeroes the local position while that
 * parent still holds the player. On pause it puts the player back under the recorded parent. The
 * clip resolves the parent from an exposed reference.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TinyGame;

[Serializable]
public class TGPlayerBindingBehaviour : PlayableBehaviour
{
    public Transform parent;
    /// <summary>
    /// Set in OnBehaviourPlay and read in OnBehaviourPause, so the restore depends on play having
    /// run first.
    /// </summary>
    Transform playerTransParent;
    Transform playerTrans;
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        if (parent == null)
        {
            return;
        }
        var player = UnityEngine.Object.FindObjectOfType<TPlayerEntity>();
        if (player == null)
        {
            return;
        }
        // If something else reparented the player during the clip, the per-frame snap stops.
        if(player.transform.parent != parent)
        {
            return;
        }
        player.transform.localPosition=Vector3.zero;
    }
    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        if (parent == null)
        {
            return;
        }
        var player = UnityEngine.Object.FindObjectOfType<TPlayerEntity>();
        if (player == null)
        {
            return;
        }
        playerTransParent = player.transform.parent;
        playerTrans = player.transform;
        // World pose is kept on the reparent, so the player keeps its world rotation and scale;
        // only the position is then zeroed.
        player.transform.SetParent(parent,true);
        player.transform.localPosition = Vector3.zero;
    }
    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        if (parent == null)
        {
            return;
        }
        // When play found no player, nothing was recorded and there is nothing to restore. A
        // recorded null parent returns the player to the scene root.
        if (playerTrans == null)
        {
            return;
        }
        // World position stays on restore, so the player remains at wherever the parent last held
        // it.
        playerTrans.SetParent(playerTransParent,true);
    }
}
[Serializable]
public class TGPlayerBindingClip : PlayableAsset, ITimelineClipAsset
{
    public ExposedReference<Transform> parent;
    TGPlayerBindingBehaviour template = new TGPlayerBindingBehaviour ();
    ClipCaps ITimelineClipAsset.clipCaps
    {
        get { return ClipCaps.None; }
    }
    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TGPlayerBindingBehaviour>.Create (graph, template);
        var clone = playable.GetBehaviour ();
        clone.parent = parent.Resolve(graph.GetResolver());
        return playable;
    }
}

[TrackColor (0.0f, 1.0f, 0.518f)]
[TrackClipType (typeof (TGPlayerBindingClip))]
public class TGPlayerBindingTrack : PlayableTrack
{
    
}
