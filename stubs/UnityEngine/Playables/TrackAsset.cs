// Stand-in for UnityEngine (the Unity engine, not available here): UnityEngine.Timeline's TrackAsset, PlayableTrack, GroupTrack and
// AnimationTrack, with the TrackColor, TrackClipType and TrackBindingType attributes.
// The game never builds timelines (they are scene or bundle data), so CreateClip<T> is kept as the way a test or a view
// fills a track. Muting takes effect when the director next builds its graph, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        internal readonly Type m_ClipType;

        public TrackClipTypeAttribute(Type clipClass)
        {
            m_ClipType = clipClass;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type)
        {
        }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        private const double k_DefaultClipDuration = 5.0;

        [SerializeField]
        private List<TimelineClip> m_Clips = new List<TimelineClip>();
        [SerializeField]
        internal List<TrackAsset> m_Children = new List<TrackAsset>();
        [SerializeField]
        internal TrackAsset m_ParentTrack;

        public bool muted { get; set; }

        internal bool mutedInHierarchy
        {
            get { return muted || (m_ParentTrack != null && m_ParentTrack.mutedInHierarchy); }
        }

        internal List<TimelineClip> clips
        {
            get { return m_Clips; }
        }

        internal double end
        {
            get
            {
                double end = 0.0;
                foreach (TimelineClip clip in m_Clips)
                {
                    end = Math.Max(end, clip.start + clip.duration);
                }
                return end;
            }
        }

        public IEnumerable<TimelineClip> GetClips()
        {
            return m_Clips;
        }

        public IEnumerable<TrackAsset> GetChildTracks()
        {
            return m_Children;
        }

        // The new clip starts where the track's clips end and lasts as long as its asset (five seconds when that is unknown).
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            Type[] allowed = Array.ConvertAll((TrackClipTypeAttribute[])GetType().GetCustomAttributes(typeof(TrackClipTypeAttribute), true), a => a.m_ClipType);
            if (allowed.Length > 0 && !Array.Exists(allowed, t => t.IsAssignableFrom(typeof(T))))
            {
                throw new InvalidOperationException("Clips of type " + typeof(T).Name + " are not permitted on tracks of type " + GetType().Name + ".");
            }
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = typeof(T).Name;
            double length = asset.duration;
            TimelineClip clip = new TimelineClip();
            clip.asset = asset;
            clip.displayName = typeof(T).Name;
            clip.start = end;
            clip.duration = length > 0.0 && !double.IsInfinity(length) ? length : k_DefaultClipDuration;
            m_Clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver)
        {
        }

        // A track is played through its mixer, which the timeline builds; the track itself makes no playable.
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            return default(Playable);
        }

        public override IEnumerable<PlayableBinding> outputs
        {
            get { yield return new PlayableBinding(name, this); }
        }
    }

    public class PlayableTrack : TrackAsset
    {
    }

    // A group only holds tracks; it has no clips and no output.
    public class GroupTrack : TrackAsset
    {
        public override IEnumerable<PlayableBinding> outputs
        {
            get { yield break; }
        }
    }

    // Plain: its clips are data (the AnimationClip to play); the bound Animator is not sampled.
    [TrackClipType(typeof(AnimationPlayableAsset))]
    [TrackBindingType(typeof(Animator))]
    public class AnimationTrack : TrackAsset
    {
    }
}
