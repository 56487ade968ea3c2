/*
 * Timeline mixer that switches each clip's AvatarControlBehaviour on or off: every input is hidden
 * when playback starts, then each frame an input is shown while its weight is above zero or its
 * post-playback state is Active.
 */
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class AvatarControlMixerBehaviour : PlayableBehaviour
{
    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {

        int inputCount = playable.GetInputCount();
        for (int i = 0; i < inputCount; i++)
        {
            ScriptPlayable<AvatarControlBehaviour> inputPlayable = (ScriptPlayable<AvatarControlBehaviour>)playable.GetInput(i);

            AvatarControlBehaviour input = inputPlayable.GetBehaviour();

            input.SetActive(false);
        }
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount();
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);

            ScriptPlayable<AvatarControlBehaviour> inputPlayable = (ScriptPlayable<AvatarControlBehaviour>)playable.GetInput(i);
            AvatarControlBehaviour input = inputPlayable.GetBehaviour();

            // With weight 0 and postPlayback Active, the avatar stays shown; with weight 0 and any
            // other state, it is hidden.
            input.SetActive((inputWeight > 0 || input.postPlayback == ActivationControlPlayable.PostPlaybackState.Active));
        }
    }

}
