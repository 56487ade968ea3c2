// Stand-in for UnityEngine (the Unity engine, not available here): AudioClip with its samples really stored, and AudioType.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's AudioType has many more values than the four defined in this stub.
    /// </summary>
    public enum AudioType
    {
        UNKNOWN = 0,
        MPEG = 13,
        OGGVORBIS = 14,
        WAV = 20
    }

    public sealed class AudioClip : Object
    {
        private float[] m_Data;

        private AudioClip()
        {
        }

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? samples / (float)frequency : 0f; }
        }

        /// <summary>
        /// The stream argument is ignored in this stub, and every clip holds all its samples in
        /// memory.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
            {
                throw new ArgumentException("AudioClip.Create: length, channels and frequency must be greater than zero.");
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.m_Data = new float[lengthSamples * channels];
            return clip;
        }

        // Interleaved samples from offsetSamples on; a read past the end wraps to the start, as in Unity.
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0)
            {
                return false;
            }
            int start = (offsetSamples * channels) % m_Data.Length;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = m_Data[(start + i) % m_Data.Length];
            }
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0)
            {
                return false;
            }
            int start = (offsetSamples * channels) % m_Data.Length;
            for (int i = 0; i < data.Length && i < m_Data.Length; i++)
            {
                m_Data[(start + i) % m_Data.Length] = data[i];
            }
            return true;
        }

        internal override Object CloneAsset()
        {
            AudioClip copy = (AudioClip)base.CloneAsset();
            copy.m_Data = (float[])m_Data.Clone();
            return copy;
        }
    }
}
