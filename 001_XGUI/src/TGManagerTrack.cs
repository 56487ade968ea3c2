/*
 * Timeline track whose clips each make one change to the scene's TinyGameManager when they start
 * playing: set its game state, switch to a named camera, or set the static checkPlayerOutOfSight
 * flag. TGManagerClip copies its inspector fields onto the behaviour it creates in CreatePlayable.
 * The behaviour acts only in OnBehaviourPlay, so nothing runs per frame and nothing is undone when
 * the clip ends.
 */
using System;
using TinyGame;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;


[Serializable]
public class TGManagerBehaviour : PlayableBehaviour
{
    public TGManagerTrackChangeType changeType = TGManagerTrackChangeType.GameState;
    public GameState state;
    public string camereString;
    public bool checkPlayerOutOfSight=false;
    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        // The manager is looked up by type at every clip start; if none is in the scene the clip
        // does nothing.
        var tinyGameManager = UnityEngine.Object.FindObjectOfType<TinyGameManager>();
        if (tinyGameManager == null)
        {
            return;
        }
        switch (changeType)
        {
            case TGManagerTrackChangeType.GameState:
                tinyGameManager.SetState(state);
                break;
            case TGManagerTrackChangeType.SwitchCamera:
                // A null or empty camera name skips the switch entirely.
                if (!String.IsNullOrEmpty(camereString))
                {
                    tinyGameManager.SwitchCamera(camereString);
                }
                break;
            case TGManagerTrackChangeType.CheckPlayerOutOfSight:
                // This is written through the type rather than the found instance, and it is not
                // restored on pause, so the value outlasts the clip.
                TinyGameManager.checkPlayerOutOfSight = checkPlayerOutOfSight;
                break;
        }
    }
}
[Serializable]
public class TGManagerClip : PlayableAsset, ITimelineClipAsset
{
    public TGManagerTrackChangeType changeType = TGManagerTrackChangeType.GameState;
    public GameState state;
    public string camereString;
    public bool checkPlayerOutOfSight=false;
    TGManagerBehaviour template = new TGManagerBehaviour ();
    ClipCaps ITimelineClipAsset.clipCaps
    {
        // No blending or extrapolation caps, so overlapping clips on this track are not
        // crossfaded.
        get { return ClipCaps.None; }
    }
    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TGManagerBehaviour>.Create (graph, template);
        var clone = playable.GetBehaviour ();
        // Each graph build copies the clip's current settings, so inspector edits apply on the
        // next rebuild.
        clone.changeType = this.changeType;
        clone.state = this.state;
        clone.camereString = this.camereString;
        clone.checkPlayerOutOfSight = this.checkPlayerOutOfSight;
        return playable;
    }
}

[TrackColor (0.0f, 1.0f, 0.518f)]
[TrackClipType (typeof (TGManagerClip))]
public class TGManagerTrack : PlayableTrack
{
}
