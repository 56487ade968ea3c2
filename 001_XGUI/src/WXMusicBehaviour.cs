/*
 * Per-clip playable behaviour that carries the music name and volume WXMusicAsset sets before
 * creation. Its overridden Timeline callbacks, from play and pause to per-frame processing, do no
 * work.
 */
using UnityEngine;
using UnityEngine.Playables;

public class WXMusicBehaviour : PlayableBehaviour
{
    public string wxMusicName;
    public float wxMusicvolume;

    public override void OnBehaviourDelay(Playable playable, FrameData info)
    {
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
    }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
    }

    public override void OnPlayableDestroy(Playable playable)
    {
    }
}
