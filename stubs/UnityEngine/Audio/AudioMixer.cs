// Stand-in for UnityEngine (the Unity engine, not available here): UnityEngine.Audio AudioMixer and AudioMixerGroup, holding
// their groups and the values set on their exposed parameters.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        // Stand-in only: a mixer asset with its groups by path ("Master", "Master/Music").
        public AudioMixer(string name, params string[] groupPaths)
        {
            this.name = name;
            foreach (string path in groupPaths)
            {
                m_Groups.Add(new AudioMixerGroup(this, path));
            }
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return m_Groups.FindAll(g => g.m_Path.IndexOf(subPath ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        }

        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Values.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string m_Path;

        internal AudioMixerGroup(AudioMixer mixer, string path)
        {
            audioMixer = mixer;
            m_Path = path;
            int slash = path.LastIndexOf('/');
            name = slash < 0 ? path : path.Substring(slash + 1);
        }

        public AudioMixer audioMixer { get; private set; }
    }
}
