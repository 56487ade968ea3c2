// Stand-in for UnityEngine (the Unity engine, not available here): AudioSource, AudioListener, AudioRolloffMode, Microphone.
// Plain: nothing is heard. A source plays its clip for the clip's length on the unscaled stand-in time (audio ignores
// timeScale); isPlaying is worked out when read, as the loop does not step engine components. playOnAwake is stored
// only, for the same reason. The microphone is one device whose recording fills its clip (one channel at the asked
// frequency) as the unscaled time passes, from the samples a run sets on Microphone.input (stand-in only), then silence;
// a clip that does not loop stops filling when full, and the device records until End.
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
        private const string Device = "Microphone";

        private static AudioClip s_Clip;
        private static bool s_Loop;
        private static float s_Start;
        private static int s_Filled;

        // What the device hears from the start of each recording; null is silence.
        public static float[] input;

        public static string[] devices
        {
            get { return new[] { Device }; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            s_Clip = AudioClip.Create(Device, lengthSec * frequency, 1, frequency, false);
            s_Loop = loop;
            s_Start = Time.unscaledTime;
            s_Filled = 0;
            return s_Clip;
        }

        public static void End(string deviceName)
        {
            Fill();
            s_Clip = null;
        }

        public static int GetPosition(string deviceName)
        {
            Fill();
            if (s_Clip == null)
            {
                return 0;
            }
            return s_Loop ? s_Filled % s_Clip.samples : s_Filled;
        }

        public static bool IsRecording(string deviceName)
        {
            return s_Clip != null;
        }

        // The samples due by now go into the clip; the loop calls this each frame.
        internal static void Fill()
        {
            if (s_Clip == null)
            {
                return;
            }
            int length = s_Clip.samples;
            int due = (int)((Time.unscaledTime - s_Start) * s_Clip.frequency);
            if (!s_Loop)
            {
                due = Math.Min(due, length);
            }
            int from = Math.Max(s_Filled, due - length);
            if (due <= from)
            {
                return;
            }
            float[] data = new float[due - from];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = input != null && from + i < input.Length ? input[from + i] : 0f;
            }
            s_Clip.SetData(data, from % length);
            s_Filled = due;
        }
    }
}
