// Stand-in for UnityEngine (the Unity engine, not available here): the property store shared by Material, MaterialPropertyBlock and Shader globals.
using System.Collections.Generic;

namespace UnityEngine
{
    // Floats and ints share one slot, as colours and vectors do, as in Unity.
    internal sealed class ShaderProperties
    {
        internal readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        internal readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        internal readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        internal readonly Dictionary<int, Matrix4x4> m_Matrices = new Dictionary<int, Matrix4x4>();

        internal static Vector4 ToVector(Color c)
        {
            return new Vector4(c.r, c.g, c.b, c.a);
        }

        internal static Color ToColor(Vector4 v)
        {
            return new Color(v.x, v.y, v.z, v.w);
        }

        internal bool Has(int id)
        {
            return m_Floats.ContainsKey(id) || m_Vectors.ContainsKey(id) || m_Textures.ContainsKey(id) || m_Matrices.ContainsKey(id);
        }

        internal float GetFloat(int id)
        {
            return m_Floats.TryGetValue(id, out float value) ? value : 0f;
        }

        internal Vector4 GetVector(int id)
        {
            return m_Vectors.TryGetValue(id, out Vector4 value) ? value : Vector4.zero;
        }

        internal Texture GetTexture(int id)
        {
            return m_Textures.TryGetValue(id, out Texture value) ? value : null;
        }

        internal Matrix4x4 GetMatrix(int id)
        {
            return m_Matrices.TryGetValue(id, out Matrix4x4 value) ? value : Matrix4x4.identity;
        }

        internal void CopyFrom(ShaderProperties other)
        {
            Clear();
            foreach (KeyValuePair<int, float> pair in other.m_Floats)
            {
                m_Floats[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<int, Vector4> pair in other.m_Vectors)
            {
                m_Vectors[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<int, Texture> pair in other.m_Textures)
            {
                m_Textures[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<int, Matrix4x4> pair in other.m_Matrices)
            {
                m_Matrices[pair.Key] = pair.Value;
            }
        }

        internal void Clear()
        {
            m_Floats.Clear();
            m_Vectors.Clear();
            m_Textures.Clear();
            m_Matrices.Clear();
        }
    }
}
