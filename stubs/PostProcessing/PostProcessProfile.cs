// Stand-in for PostProcessing v2 (Unity's post-processing package, not available here): PostProcessProfile, an asset holding one settings object per effect; plain, nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        // Adds a new settings object of the type; a profile holds at most one per type.
        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            if (HasSettings(typeof(T)))
            {
                throw new InvalidOperationException("Effect already exists in the stack");
            }
            T effect = CreateInstance<T>();
            effect.hideFlags = HideFlags.HideInHierarchy;
            effect.name = typeof(T).Name;
            effect.enabled.value = true;
            settings.Add(effect);
            return effect;
        }

        public void RemoveSettings<T>() where T : PostProcessEffectSettings
        {
            int index = settings.FindIndex(s => s != null && s.GetType() == typeof(T));
            if (index < 0)
            {
                throw new InvalidOperationException("Effect doesn't exist in the profile");
            }
            settings.RemoveAt(index);
        }

        public bool HasSettings<T>() where T : PostProcessEffectSettings
        {
            return HasSettings(typeof(T));
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                if (setting != null && setting.GetType() == typeof(T))
                {
                    outSetting = (T)setting;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }

        private bool HasSettings(Type type)
        {
            return settings.Exists(s => s != null && s.GetType() == type);
        }
    }
}
