// Stand-in for UnityEngine (the Unity engine, not available here): UnityEngine.Timeline's TimelineAsset and the timeline playable
// that schedules its clips.
// The game never builds timelines (they are scene or bundle data), so CreateTrack<T> is kept as the way a test or a view
// makes one: ScriptableObject.CreateInstance<TimelineAsset>(), CreateTrack<T>, then track.CreateClip<T>.
// Playing: each unmuted output track gets its mixer (CreateTrackMixer, built before the clips) and one input per clip
// (the clip asset's CreatePlayable). A clip is active while start <= time < end; holding the last frame keeps the clips
// that end at the timeline's end active. Overlapping clips that allow blending cross-fade over the overlap with Unity's
// default ease-in-out curve. Each evaluation pauses the clips that left the playhead, plays those that entered it,
// then calls ProcessFrame on each track's active clips and then on its mixer, with the track's binding as playerData.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        [SerializeField]
        private List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public override double duration
        {
            get
            {
                double end = 0.0;
                foreach (TrackAsset track in GetOutputTracks())
                {
                    if (!track.mutedInHierarchy)
                    {
                        end = Math.Max(end, track.end);
                    }
                }
                return end;
            }
        }

        public override IEnumerable<PlayableBinding> outputs
        {
            get
            {
                foreach (TrackAsset track in GetOutputTracks())
                {
                    foreach (PlayableBinding binding in track.outputs)
                    {
                        yield return binding;
                    }
                }
            }
        }

        public IEnumerable<TrackAsset> GetRootTracks()
        {
            return m_Tracks;
        }

        // Every track but the groups, parents before their children, in order.
        internal List<TrackAsset> GetOutputTracks()
        {
            List<TrackAsset> list = new List<TrackAsset>();
            AddOutputTracks(m_Tracks, list);
            return list;
        }

        private static void AddOutputTracks(List<TrackAsset> tracks, List<TrackAsset> list)
        {
            foreach (TrackAsset track in tracks)
            {
                if (!(track is GroupTrack))
                {
                    list.Add(track);
                }
                AddOutputTracks(track.m_Children, list);
            }
        }

        public T CreateTrack<T>(string trackName) where T : TrackAsset, new()
        {
            return CreateTrack<T>(null, trackName);
        }

        public T CreateTrack<T>(TrackAsset parent, string trackName) where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            track.name = trackName ?? typeof(T).Name;
            track.m_ParentTrack = parent;
            if (parent != null)
            {
                parent.m_Children.Add(track);
            }
            else
            {
                m_Tracks.Add(track);
            }
            return track;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            ScriptPlayable<TimelinePlayable> root = ScriptPlayable<TimelinePlayable>.Create(graph);
            root.GetBehaviour().Compile(graph, this, go);
            return root;
        }
    }

    internal sealed class TimelinePlayable : PlayableBehaviour
    {
        private sealed class RuntimeClip
        {
            internal TimelineClip m_Clip;
            internal PlayableNode m_Node;
            internal int m_Input;
            internal double m_BlendIn;
            internal double m_BlendOut;
            internal bool m_Active;
        }

        private sealed class RuntimeTrack
        {
            internal TrackAsset m_Track;
            internal PlayableNode m_Mixer;
            internal readonly List<RuntimeClip> m_Clips = new List<RuntimeClip>();
        }

        private readonly List<RuntimeTrack> m_Tracks = new List<RuntimeTrack>();

        internal void Compile(PlayableGraph graph, TimelineAsset timeline, GameObject go)
        {
            foreach (TrackAsset track in timeline.GetOutputTracks())
            {
                if (!track.mutedInHierarchy)
                {
                    m_Tracks.Add(CompileTrack(graph, track, go));
                }
            }
        }

        private static RuntimeTrack CompileTrack(PlayableGraph graph, TrackAsset track, GameObject go)
        {
            List<TimelineClip> clips = track.clips;
            RuntimeTrack runtime = new RuntimeTrack { m_Track = track };
            Playable mixer = default(Playable);
            try
            {
                mixer = track.CreateTrackMixer(graph, go, clips.Count);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            runtime.m_Mixer = mixer.m_Node ?? Playable.Create(graph, clips.Count).m_Node;
            runtime.m_Mixer.SetInputCount(clips.Count);
            for (int i = 0; i < clips.Count; i++)
            {
                PlayableAsset asset = clips[i].asset as PlayableAsset;
                if (asset == null)
                {
                    continue;
                }
                Playable source = default(Playable);
                try
                {
                    source = asset.CreatePlayable(graph, go);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (source.m_Node == null)
                {
                    continue;
                }
                source.m_Node.m_Duration = clips[i].duration;
                runtime.m_Mixer.Connect(i, source.m_Node);
                runtime.m_Clips.Add(new RuntimeClip { m_Clip = clips[i], m_Node = source.m_Node, m_Input = i });
            }
            ComputeBlends(runtime.m_Clips);
            return runtime;
        }

        // Where a blending clip starts inside another and ends after it, the overlap is the first one's blend-out and
        // the second one's blend-in.
        private static void ComputeBlends(List<RuntimeClip> clips)
        {
            // Only overlaps between clips give blends here. A clip's own ease-in and ease-out
            // durations and its custom mix curves, which Unity also applies, are ignored.
            foreach (RuntimeClip a in clips)
            {
                foreach (RuntimeClip b in clips)
                {
                    TimelineClip first = a.m_Clip;
                    TimelineClip second = b.m_Clip;
                    if (a == b || !first.canBlend || !second.canBlend)
                    {
                        continue;
                    }
                    if (first.start < second.start && second.start < first.end && first.end < second.end)
                    {
                        double overlap = first.end - second.start;
                        a.m_BlendOut = Math.Max(a.m_BlendOut, overlap);
                        b.m_BlendIn = Math.Max(b.m_BlendIn, overlap);
                    }
                }
            }
        }

        private static bool IsActive(TimelineClip clip, double time, bool hold)
        {
            return clip.start <= time && (time < clip.end || (hold && time <= clip.end));
        }

        private static float Weight(RuntimeClip runtime, double time)
        {
            TimelineClip clip = runtime.m_Clip;
            float weight = 1f;
            if (runtime.m_BlendIn > 0.0 && time < clip.start + runtime.m_BlendIn)
            {
                weight *= EaseInOut((time - clip.start) / runtime.m_BlendIn);
            }
            if (runtime.m_BlendOut > 0.0 && time > clip.end - runtime.m_BlendOut)
            {
                weight *= EaseInOut((clip.end - time) / runtime.m_BlendOut);
            }
            return weight;
        }

        private static float EaseInOut(double x)
        {
            float t = Mathf.Clamp01((float)x);
            return t * t * (3f - 2f * t);
        }

        internal void SetPlaying(bool playing)
        {
            foreach (RuntimeTrack track in m_Tracks)
            {
                if (playing)
                {
                    track.m_Mixer.SetPlaying(true);
                }
                foreach (RuntimeClip clip in track.m_Clips)
                {
                    if (clip.m_Active)
                    {
                        clip.m_Node.SetPlaying(playing);
                    }
                }
                if (!playing)
                {
                    track.m_Mixer.SetPlaying(false);
                }
            }
        }

        internal void Evaluate(GraphData graph, double time, bool hold)
        {
            foreach (RuntimeTrack track in m_Tracks)
            {
                foreach (RuntimeClip clip in track.m_Clips)
                {
                    if (clip.m_Active && !IsActive(clip.m_Clip, time, hold))
                    {
                        clip.m_Active = false;
                        clip.m_Node.m_Time = Math.Min(Math.Max(time - clip.m_Clip.start, 0.0), clip.m_Clip.duration);
                        track.m_Mixer.m_Weights[clip.m_Input] = 0f;
                        clip.m_Node.SetPlaying(false);
                    }
                }
            }
            foreach (RuntimeTrack track in m_Tracks)
            {
                track.m_Mixer.m_Time = time;
                foreach (RuntimeClip clip in track.m_Clips)
                {
                    if (IsActive(clip.m_Clip, time, hold))
                    {
                        clip.m_Active = true;
                        // The clip's local time ignores clipIn and timeScale, unlike Unity, where
                        // it is (time - start) * timeScale + clipIn.
                        clip.m_Node.m_Time = time - clip.m_Clip.start;
                        track.m_Mixer.m_Weights[clip.m_Input] = Weight(clip, time);
                        clip.m_Node.SetPlaying(graph.m_Playing);
                    }
                }
            }
            foreach (RuntimeTrack track in m_Tracks)
            {
                if (!graph.m_Valid)
                {
                    return;
                }
                object binding = graph.m_Director.GetGenericBinding(track.m_Track);
                foreach (RuntimeClip clip in track.m_Clips)
                {
                    if (clip.m_Active)
                    {
                        clip.m_Node.ProcessFrame(binding);
                    }
                }
                track.m_Mixer.ProcessFrame(binding);
            }
        }
    }
}
