// Stand-in for UnityEngine (the Unity engine, not available here): AnimationClip and AnimationEvent, clips as data (length, frame rate, events).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        private List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        // Read-only in Unity (it follows from the curves); settable here so views and tests can give a clip its length.
        public float length { get; set; }

        public float frameRate { get; set; } = 60f;

        public bool legacy { get; set; }

        public WrapMode wrapMode { get; set; }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set
            {
                m_Events.Clear();
                if (value != null)
                {
                    foreach (AnimationEvent evt in value)
                    {
                        AddEvent(evt);
                    }
                }
            }
        }

        // Events stay sorted by time, as in Unity.
        public void AddEvent(AnimationEvent evt)
        {
            int index = m_Events.Count;
            while (index > 0 && m_Events[index - 1].time > evt.time)
            {
                index--;
            }
            m_Events.Insert(index, evt);
        }

        internal bool isLooping
        {
            get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; }
        }

        internal override Object CloneAsset()
        {
            AnimationClip copy = (AnimationClip)base.CloneAsset();
            copy.m_Events = new List<AnimationEvent>(m_Events);
            return copy;
        }
    }

    public class AnimationEvent
    {
        public float time { get; set; }

        public string functionName { get; set; }

        public string stringParameter { get; set; }

        public SendMessageOptions messageOptions { get; set; }
    }
}
