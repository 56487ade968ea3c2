// Stand-in for UnityEngine (the Unity engine, not available here): UnityEngine.Timeline's TimelineClip, ITimelineClipAsset, ClipCaps,
// AnimationPlayableAsset and ActivationControlPlayable (its PostPlaybackState only).
// A clip is placed by its start and duration (seconds); tests and views set them after TrackAsset.CreateClip<T>.
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Blending = 1 << 4
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    [Serializable]
    public class TimelineClip
    {
        internal TimelineClip()
        {
        }

        public Object asset { get; set; }

        public string displayName { get; set; }

        public double start { get; set; }

        public double duration { get; set; }

        internal double end
        {
            get { return start + duration; }
        }

        // Unity blends clip assets that do not say otherwise.
        internal bool canBlend
        {
            get
            {
                ITimelineClipAsset clipAsset = asset as ITimelineClipAsset;
                return clipAsset == null || (clipAsset.clipCaps & ClipCaps.Blending) != 0;
            }
        }
    }

    // Plain: the clip is data for the story code to swap; playing it samples nothing.
    public class AnimationPlayableAsset : PlayableAsset
    {
        public AnimationClip clip { get; set; }

        public override double duration
        {
            get { return clip != null && clip.length > 0f ? clip.length : base.duration; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Create(graph, 0);
        }
    }

    public class ActivationControlPlayable : PlayableBehaviour
    {
        public enum PostPlaybackState
        {
            Active,
            Inactive,
            Revert
        }
    }
}
