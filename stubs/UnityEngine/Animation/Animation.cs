// Stand-in for UnityEngine (the Unity engine, not available here): the legacy Animation component and its AnimationStates.
// Plain: a state's time runs with Time while it plays (computed when read, as the loop does not step engine components);
// a clip that does not loop stops at its end. Nothing is sampled and no events are sent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField]
        private AnimationClip m_Clip;
        [SerializeField]
        private List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField]
        private List<string> m_Names = new List<string>();
        private readonly List<AnimationState> m_States = new List<AnimationState>();

        // The default clip; setting it also gives the component a state for it.
        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                if (value != null && this[value.name] == null)
                {
                    AddClip(value, value.name);
                }
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in States())
                {
                    if (state.name == name)
                    {
                        return state;
                    }
                }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            int index = m_Names.IndexOf(newName);
            if (index < 0)
            {
                m_Clips.Add(clip);
                m_Names.Add(newName);
            }
            else
            {
                m_Clips[index] = clip;
                States()[index].clip = clip;
            }
        }

        public bool Play()
        {
            return m_Clip != null && Play(m_Clip.name);
        }

        // Stops the other states; a state that is already playing is not rewound.
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState state in States())
            {
                if (state != target)
                {
                    state.Stop();
                }
            }
            if (!target.enabled)
            {
                target.Start();
            }
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in States())
            {
                state.Stop();
            }
        }

        // Applies the current pose: nothing to do without a renderer.
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return States().ToArray().GetEnumerator();
        }

        // States follow the serialised clip list, so a copy made by Instantiate gets its own.
        private List<AnimationState> States()
        {
            for (int i = m_States.Count; i < m_Names.Count; i++)
            {
                m_States.Add(new AnimationState(this, m_Clips[i], m_Names[i]));
            }
            return m_States;
        }
    }

    public class AnimationState
    {
        private readonly Animation m_Owner;
        private bool m_Playing;
        private float m_Time;
        private float m_Since;
        private float m_Speed = 1f;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner;
            this.clip = clip;
            this.name = name;
        }

        public string name { get; private set; }

        public AnimationClip clip { get; internal set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                m_Time = time;
                m_Since = Time.time;
                m_Speed = value;
            }
        }

        public float time
        {
            get
            {
                Advance();
                return m_Time;
            }
            set
            {
                m_Time = value;
                m_Since = Time.time;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        // On while the state plays; switching it off stops the state where it is.
        public bool enabled
        {
            get
            {
                Advance();
                return m_Playing;
            }
            set
            {
                if (value && !m_Playing)
                {
                    Start();
                }
                else if (!value)
                {
                    m_Time = time;
                    m_Playing = false;
                }
            }
        }

        internal void Start()
        {
            m_Playing = true;
            m_Since = Time.time;
        }

        internal void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        private void Advance()
        {
            if (!m_Playing)
            {
                return;
            }
            if (m_Owner.isActiveAndEnabled)
            {
                m_Time += (Time.time - m_Since) * m_Speed;
            }
            m_Since = Time.time;
            bool loops = clip != null && (clip.isLooping || clip.wrapMode == WrapMode.ClampForever);
            if (!loops && (m_Time >= length || m_Time < 0f))
            {
                Stop();
            }
        }
    }
}
