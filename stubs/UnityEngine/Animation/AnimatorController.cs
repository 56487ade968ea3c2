// Stand-in for UnityEngine (the Unity engine, not available here): RuntimeAnimatorController, AnimatorOverrideController and Avatar.
// With no state graph, each clip of a controller stands for one state of the same name; the first clip is the default state.
// A controller asset file is text: one state clip a line, "name [length]", and for an override controller
// "name [length] = override [length]" where the state's clip is overridden; "#" starts a comment line. An override
// controller over a controller file names it on a line "@<asset name>" and then lists only "state = override [length]":
// override controllers over the same base share its clips, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] m_Clips = new AnimationClip[0];

        protected RuntimeAnimatorController()
        {
        }

        // Stand-in only: a controller asset built from its clips.
        public RuntimeAnimatorController(string name, params AnimationClip[] clips)
        {
            this.name = name;
            m_Clips = clips ?? new AnimationClip[0];
        }

        public virtual AnimationClip[] animationClips
        {
            get { return (AnimationClip[])m_Clips.Clone(); }
        }

        // The clip that the state of this name plays, after overrides.
        internal virtual AnimationClip FindStateClip(string stateName)
        {
            foreach (AnimationClip clip in m_Clips)
            {
                if (clip != null && clip.name == stateName)
                {
                    return clip;
                }
            }
            return null;
        }

        internal virtual string defaultStateName
        {
            get { return m_Clips.Length > 0 && m_Clips[0] != null ? m_Clips[0].name : null; }
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private RuntimeAnimatorController m_Controller;
        private Dictionary<AnimationClip, AnimationClip> m_Overrides = new Dictionary<AnimationClip, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            m_Controller = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public int overridesCount
        {
            get { return OriginalClips().Length; }
        }

        public override AnimationClip[] animationClips
        {
            get
            {
                AnimationClip[] clips = OriginalClips();
                for (int i = 0; i < clips.Length; i++)
                {
                    clips[i] = Resolve(clips[i]);
                }
                return clips;
            }
        }

        // Reads the override of the original clip of that name, or the original clip when none is set.
        public AnimationClip this[string name]
        {
            get { return Resolve(FindOriginal(name)); }
            set { SetOverride(FindOriginal(name), value); }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { return Resolve(clip); }
            set { SetOverride(clip, value); }
        }

        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            foreach (AnimationClip clip in OriginalClips())
            {
                m_Overrides.TryGetValue(clip, out AnimationClip value);
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(clip, value));
            }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides)
            {
                SetOverride(pair.Key, pair.Value);
            }
        }

        internal override AnimationClip FindStateClip(string stateName)
        {
            return m_Controller == null ? null : Resolve(m_Controller.FindStateClip(stateName));
        }

        internal override string defaultStateName
        {
            get { return m_Controller == null ? null : m_Controller.defaultStateName; }
        }

        internal override Object CloneAsset()
        {
            AnimatorOverrideController copy = (AnimatorOverrideController)base.CloneAsset();
            copy.m_Overrides = new Dictionary<AnimationClip, AnimationClip>(m_Overrides);
            return copy;
        }

        private AnimationClip[] OriginalClips()
        {
            return m_Controller == null ? new AnimationClip[0] : m_Controller.animationClips;
        }

        private AnimationClip FindOriginal(string name)
        {
            foreach (AnimationClip clip in OriginalClips())
            {
                if (clip != null && clip.name == name)
                {
                    return clip;
                }
            }
            return null;
        }

        private AnimationClip Resolve(AnimationClip original)
        {
            if ((object)original != null && m_Overrides.TryGetValue(original, out AnimationClip value) && value != null)
            {
                return value;
            }
            return original;
        }

        // Only clips of the controller can be overridden; others are ignored, as in Unity.
        private void SetOverride(AnimationClip original, AnimationClip value)
        {
            if ((object)original == null || System.Array.IndexOf(OriginalClips(), original) < 0)
            {
                return;
            }
            if (value == null)
            {
                m_Overrides.Remove(original);
            }
            else
            {
                m_Overrides[original] = value;
            }
        }
    }

    /// <summary>
    /// Unlike Unity's Avatar, which has members such as isValid, isHuman and humanDescription, this
    /// stub adds nothing to Object, so an avatar here has no properties to read.
    /// </summary>
    public class Avatar : Object
    {
    }

    internal static class AnimatorControllerFiles
    {
        internal static RuntimeAnimatorController Read(string name, string text, bool asOverride, Func<string, Type, Object> load)
        {
            RuntimeAnimatorController named = null;
            List<AnimationClip> clips = new List<AnimationClip>();
            List<KeyValuePair<AnimationClip, AnimationClip>> overrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("@"))
                {
                    named = load(line.Substring(1).Trim(), typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                    if (named == null)
                    {
                        throw new ArgumentException("Base controller not found: " + line);
                    }
                    continue;
                }
                string[] sides = line.Split('=');
                AnimationClip clip = Clip(sides[0]);
                if (named != null)
                {
                    clip = named.FindStateClip(clip.name);
                }
                else
                {
                    clips.Add(clip);
                }
                if (sides.Length > 1)
                {
                    overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(clip, Clip(sides[1])));
                }
            }
            RuntimeAnimatorController controller = named ?? new RuntimeAnimatorController(name, clips.ToArray());
            if (!asOverride)
            {
                return controller;
            }
            AnimatorOverrideController result = new AnimatorOverrideController(controller);
            result.name = name;
            result.ApplyOverrides(overrides);
            return result;
        }

        private static AnimationClip Clip(string text)
        {
            string[] parts = text.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            AnimationClip clip = new AnimationClip();
            clip.name = parts[0];
            if (parts.Length > 1)
            {
                clip.length = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
            }
            return clip;
        }
    }
}
