// Stand-in for UnityEngine (the Unity engine, not available here): PlayableBehaviour, PlayableAsset, PlayableBinding and IPropertyCollector.
// OnBehaviourDelay is never called, as in Unity, where the delayed state is obsolete.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    /// <summary>
    /// Unlike Unity's PlayableBehaviour, there is no OnGraphStart, OnGraphStop or PrepareFrame to
    /// override, and IPropertyCollector declares none of Unity's methods.
    /// </summary>
    public abstract class PlayableBehaviour
    {
        public virtual void OnPlayableCreate(Playable playable)
        {
        }

        public virtual void OnPlayableDestroy(Playable playable)
        {
        }

        public virtual void OnBehaviourPlay(Playable playable, FrameData info)
        {
        }

        public virtual void OnBehaviourPause(Playable playable, FrameData info)
        {
        }

        public virtual void OnBehaviourDelay(Playable playable, FrameData info)
        {
        }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        internal PlayableBehaviour CloneBehaviour()
        {
            return (PlayableBehaviour)MemberwiseClone();
        }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        public virtual double duration
        {
            get { return double.PositiveInfinity; }
        }

        public virtual IEnumerable<PlayableBinding> outputs
        {
            get { return Array.Empty<PlayableBinding>(); }
        }
    }

    public struct PlayableBinding
    {
        private readonly string m_StreamName;
        private readonly Object m_SourceObject;

        internal PlayableBinding(string streamName, Object sourceObject)
        {
            m_StreamName = streamName;
            m_SourceObject = sourceObject;
        }

        public string streamName
        {
            get { return m_StreamName; }
        }

        public Object sourceObject
        {
            get { return m_SourceObject; }
        }
    }

    public interface IPropertyCollector
    {
    }
}
