/*
 * Each frame, every tween clip with positive weight is evaluated at its own progress. Positions
 * are summed by weight and rotations are folded in by a running slerp, then both are written to
 * the bound transform. Destroying the playable clears the first-frame capture, so a rebuilt graph
 * takes a new one.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Blends the weighted tween clips of the track onto the bound transform; what the clips leave of the weight goes to the
/// pose the transform had on the track's first frame.
/// </summary>
public class XSTransformTweenMixerBehaviour : PlayableBehaviour
{
    private bool m_FirstFrameHappened;
    private Vector3 m_DefaultPosition;
    private Quaternion m_DefaultRotation;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        Transform binding = playerData as Transform;
        if (binding == null)
        {
            return;
        }
        if (!m_FirstFrameHappened)
        {
            m_DefaultPosition = binding.position;
            m_DefaultRotation = binding.rotation;
            m_FirstFrameHappened = true;
        }

        Vector3 blendedPosition = Vector3.zero;
        Quaternion blendedRotation = m_DefaultRotation;
        float totalWeight = 0f;
        int inputCount = playable.GetInputCount();
        for (int i = 0; i < inputCount; i++)
        {
            float weight = playable.GetInputWeight(i);
            if (weight <= 0f)
            {
                continue;
            }
            ScriptPlayable<XSTransformTweenBehaviour> input = (ScriptPlayable<XSTransformTweenBehaviour>)playable.GetInput(i);
            XSTransformTweenBehaviour behaviour = input.GetBehaviour();
            double duration = ((Playable)input).GetDuration();
            // Progress is local time over clip length, clamped to 0..1: 0.5 s into a 2 s clip
            // gives 0.25, and a clip of no length counts as finished.
            float progress = duration > 0.0 ? Mathf.Clamp01((float)(((Playable)input).GetTime() / duration)) : 1f;
            behaviour.Evaluate(progress, m_DefaultPosition, m_DefaultRotation, out Vector3 position, out Quaternion rotation);
            blendedPosition += position * weight;
            // Each new rotation is slerped in by its share of the weight so far: with weights 0.5
            // and 0.5, the second gets 0.5/1 and lands halfway.
            blendedRotation = totalWeight <= 0f ? rotation : Quaternion.Slerp(blendedRotation, rotation, weight / (totalWeight + weight));
            totalWeight += weight;
        }
        if (totalWeight <= 0f)
        {
            return;
        }
        if (totalWeight < 1f)
        {
            // Partial weight eases from the captured pose toward the weighted mean: a total of 0.4
            // moves 40% of the way.
            binding.position = Vector3.Lerp(m_DefaultPosition, blendedPosition / totalWeight, totalWeight);
            binding.rotation = Quaternion.Slerp(m_DefaultRotation, blendedRotation, totalWeight);
        }
        else
        {
            binding.position = blendedPosition / totalWeight;
            binding.rotation = blendedRotation;
        }
    }

    public override void OnPlayableDestroy(Playable playable)
    {
        m_FirstFrameHappened = false;
    }
}
