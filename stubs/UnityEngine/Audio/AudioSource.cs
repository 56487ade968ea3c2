// Stand-in for UnityEngine (the Unity engine, not available here): AudioSource, AudioListener, AudioRolloffMode, Microphone.
// Plain: nothing is heard. A source plays its clip for the clip's length on the unscaled stand-in time (audio ignores
// timeScale); isPlaying is worked out when read, as the loop does not step engine components. playOnAwake is stored
// only, for the same reason. There is no microphone.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public class AudioSource : Behaviour
    {
        private enum State
        {
            Stopped,
            Playing,
            Paused
        }

        [SerializeField]
        private AudioClip m_Clip;
        private State m_State;
        private float m_StartTime;
        private float m_PausedPosition;
        private float m_OneShotEnd = float.NegativeInfinity;

        // Another clip stops what is playing.
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (!ReferenceEquals(value, m_Clip))
                {
                    m_State = State.Stopped;
                }
                m_Clip = value;
            }
        }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float spatialBlend { get; set; }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public AudioRolloffMode rolloffMode { get; set; }

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                float now = Time.unscaledTime;
                bool main = m_State == State.Playing && m_Clip != null && (loop || now - m_StartTime < m_Clip.length);
                return main || now < m_OneShotEnd;
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        // Counts as playing from the call; the clip itself starts after the delay.
        public void PlayDelayed(float delay)
        {
            if (m_Clip == null)
            {
                return;
            }
            m_State = State.Playing;
            m_StartTime = Time.unscaledTime + Math.Max(delay, 0f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + clip.length);
        }

        public void Stop()
        {
            m_State = State.Stopped;
            m_OneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (isPlaying && m_State == State.Playing)
            {
                m_PausedPosition = Time.unscaledTime - m_StartTime;
                m_State = State.Paused;
            }
        }

        public void UnPause()
        {
            if (m_State == State.Paused)
            {
                m_StartTime = Time.unscaledTime - m_PausedPosition;
                m_State = State.Playing;
            }
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Microphone
    {
        public static string[] devices
        {
            get { return new string[0]; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            return null;
        }

        public static void End(string deviceName)
        {
        }

        public static int GetPosition(string deviceName)
        {
            return 0;
        }

        public static bool IsRecording(string deviceName)
        {
            return false;
        }
    }
}
