/*
 * Timeline track that computes a weighted sum of its clips' values each frame and writes it to the
 * console, with no other effect. Clips allow blending, so the logged value changes smoothly across
 * overlaps.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class TestControlBehaviour : PlayableBehaviour
{
    public float value;
}
[Serializable]
public class TestControlClip : PlayableAsset, ITimelineClipAsset
{
    public float value;
    [SerializeField]
    TestControlBehaviour template = new TestControlBehaviour ();
    ClipCaps ITimelineClipAsset.clipCaps
    {
        get { return ClipCaps.Blending; }
    }
    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TestControlBehaviour>.Create (graph, template);
        var clone = playable.GetBehaviour ();
        clone.value = this.value;
        return playable;
    }
}
public class TestControlMixer : PlayableBehaviour
{
    public override void ProcessFrame (Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount ();
        // With values 4 and 8 at weights 0.25 and 0.75, the sum is 1 + 6 = 7. Where no clip is
        // active, 0 is logged.
        float b = 0.0f;
        for (int i = 0; i < inputCount; i++)
        {
            float weight = playable.GetInputWeight (i);
            ScriptPlayable<TestControlBehaviour> inputPlayable = (ScriptPlayable<TestControlBehaviour>)playable.GetInput (i);
            TestControlBehaviour input = inputPlayable.GetBehaviour ();

            b += input.value * weight;

        }
        // Logs on every graph evaluation, which while playing means every frame.
        Debug.Log (b);
    }
}
[TrackColor (0.0f, 1.0f, 0.518f)]
[TrackClipType (typeof (TestControlClip))]
public class TestControlTrack : PlayableTrack
{
    public override Playable CreateTrackMixer (PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<TestControlMixer>.Create (graph, inputCount);
    }
}
