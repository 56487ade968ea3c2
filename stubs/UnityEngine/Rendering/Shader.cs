// Stand-in for UnityEngine (the Unity engine, not available here): Shader, with property ids, global keywords and global properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();
        private static readonly ShaderProperties s_Globals = new ShaderProperties();

        private Shader(string name)
        {
            this.name = name;
        }

        public int maximumLOD { get; set; } = -1;

        // Ids are handed out in order of first use; the same name always gives the same id.
        public static int PropertyToID(string name)
        {
            lock (s_PropertyIds)
            {
                if (!s_PropertyIds.TryGetValue(name ?? string.Empty, out int id))
                {
                    id = s_PropertyIds.Count + 1;
                    s_PropertyIds[name ?? string.Empty] = id;
                }
                return id;
            }
        }

        // No shader is missing here: each name gives one Shader, the same on every call.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            lock (s_Shaders)
            {
                // Unity gives null for a shader it does not have, but here any name gives a
                // Shader, and a cached Shader that IsAlive rejects is replaced by a new one under
                // the same name.
                if (!s_Shaders.TryGetValue(name, out Shader shader) || !IsAlive(shader))
                {
                    shader = new Shader(name);
                    s_Shaders[name] = shader;
                }
                return shader;
            }
        }

        public static void EnableKeyword(string keyword)
        {
            s_GlobalKeywords.Add(keyword);
        }

        public static void DisableKeyword(string keyword)
        {
            s_GlobalKeywords.Remove(keyword);
        }

        public static bool IsKeywordEnabled(string keyword)
        {
            return s_GlobalKeywords.Contains(keyword);
        }

        public static void SetGlobalFloat(string name, float value)
        {
            SetGlobalFloat(PropertyToID(name), value);
        }

        public static void SetGlobalFloat(int nameID, float value)
        {
            s_Globals.m_Floats[nameID] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            return s_Globals.GetFloat(PropertyToID(name));
        }

        public static float GetGlobalFloat(int nameID)
        {
            return s_Globals.GetFloat(nameID);
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            SetGlobalVector(PropertyToID(name), value);
        }

        public static void SetGlobalVector(int nameID, Vector4 value)
        {
            s_Globals.m_Vectors[nameID] = value;
        }

        public static void SetGlobalTexture(string name, Texture value)
        {
            s_Globals.m_Textures[PropertyToID(name)] = value;
        }

        public static Vector4 GetGlobalVector(string name)
        {
            return s_Globals.GetVector(PropertyToID(name));
        }

        public static Vector4 GetGlobalVector(int nameID)
        {
            return s_Globals.GetVector(nameID);
        }

        public static void SetGlobalColor(string name, Color value)
        {
            SetGlobalColor(PropertyToID(name), value);
        }

        public static void SetGlobalColor(int nameID, Color value)
        {
            s_Globals.m_Vectors[nameID] = ShaderProperties.ToVector(value);
        }

        public static Color GetGlobalColor(string name)
        {
            return GetGlobalColor(PropertyToID(name));
        }

        public static Color GetGlobalColor(int nameID)
        {
            return ShaderProperties.ToColor(s_Globals.GetVector(nameID));
        }

    }
}
