// Stand-in for UnityEngine (the Unity engine, not available here): Material and MaterialPropertyBlock, property values kept by id.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int s_ColorId = Shader.PropertyToID("_Color");
        private static readonly int s_MainTexId = Shader.PropertyToID("_MainTex");

        private ShaderProperties m_Properties = new ShaderProperties();
        private HashSet<string> m_Keywords = new HashSet<string>();
        private Dictionary<string, string> m_Tags = new Dictionary<string, string>();
        private int m_CustomRenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_CustomRenderQueue = source.m_CustomRenderQueue;
            m_Tags = new Dictionary<string, string>(source.m_Tags);
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(s_ColorId); }
            set { SetColor(s_ColorId, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(s_MainTexId); }
            set { SetTexture(s_MainTexId, value); }
        }

        // -1 means the shader's own queue, which is Geometry (2000) here: there is no shader source to read another from.
        public int renderQueue
        {
            get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : 2000; }
            set { m_CustomRenderQueue = value; }
        }

        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.m_Properties = new ShaderProperties();
            copy.m_Properties.CopyFrom(m_Properties);
            copy.m_Keywords = new HashSet<string>(m_Keywords);
            copy.m_Tags = new Dictionary<string, string>(m_Tags);
            return copy;
        }

        public void EnableKeyword(string keyword)
        {
            m_Keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            m_Keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return m_Keywords.Contains(keyword);
        }

        // An empty value removes the override.
        public void SetOverrideTag(string tag, string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                m_Tags.Remove(tag);
            }
            else
            {
                m_Tags[tag] = val;
            }
        }

        // There is no shader source to list properties: a material has the properties it holds a value for.
        public bool HasProperty(string name)
        {
            return m_Properties.Has(Shader.PropertyToID(name));
        }

        public bool HasProperty(int nameID)
        {
            return m_Properties.Has(nameID);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Properties.CopyFrom(mat.m_Properties);
            m_Keywords = new HashSet<string>(mat.m_Keywords);
        }

        // Blends the floats and colours that both materials hold.
        public void Lerp(Material start, Material end, float t)
        {
            t = Mathf.Clamp01(t);
            foreach (KeyValuePair<int, float> pair in start.m_Properties.m_Floats)
            {
                if (end.m_Properties.m_Floats.TryGetValue(pair.Key, out float to))
                {
                    m_Properties.m_Floats[pair.Key] = pair.Value + (to - pair.Value) * t;
                }
            }
            foreach (KeyValuePair<int, Vector4> pair in start.m_Properties.m_Vectors)
            {
                if (end.m_Properties.m_Vectors.TryGetValue(pair.Key, out Vector4 to))
                {
                    Vector4 from = pair.Value;
                    m_Properties.m_Vectors[pair.Key] = new Vector4(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t,
                        from.z + (to.z - from.z) * t, from.w + (to.w - from.w) * t);
                }
            }
        }

        /// <summary>
        /// This stub always returns true and prepares nothing. Unity activates the given pass for
        /// immediate GL drawing and returns false when that pass should not be rendered.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            m_Properties.m_Floats[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(Shader.PropertyToID(name));
        }

        public float GetFloat(int nameID)
        {
            return m_Properties.GetFloat(nameID);
        }

        public void SetInt(string name, int value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetInt(int nameID, int value)
        {
            SetFloat(nameID, value);
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(Shader.PropertyToID(name));
        }

        public int GetInt(int nameID)
        {
            return (int)GetFloat(nameID);
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            m_Properties.m_Vectors[nameID] = ShaderProperties.ToVector(value);
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            return ShaderProperties.ToColor(m_Properties.GetVector(nameID));
        }

        public void SetVector(string name, Vector4 value)
        {
            SetVector(Shader.PropertyToID(name), value);
        }

        public void SetVector(int nameID, Vector4 value)
        {
            m_Properties.m_Vectors[nameID] = value;
        }

        public Vector4 GetVector(string name)
        {
            return GetVector(Shader.PropertyToID(name));
        }

        public Vector4 GetVector(int nameID)
        {
            return m_Properties.GetVector(nameID);
        }

        public void SetTexture(string name, Texture value)
        {
            SetTexture(Shader.PropertyToID(name), value);
        }

        public void SetTexture(int nameID, Texture value)
        {
            m_Properties.m_Textures[nameID] = value;
        }

        public Texture GetTexture(string name)
        {
            return GetTexture(Shader.PropertyToID(name));
        }

        public Texture GetTexture(int nameID)
        {
            return m_Properties.GetTexture(nameID);
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            SetMatrix(Shader.PropertyToID(name), value);
        }

        public void SetMatrix(int nameID, Matrix4x4 value)
        {
            m_Properties.m_Matrices[nameID] = value;
        }

        public Matrix4x4 GetMatrix(string name)
        {
            return GetMatrix(Shader.PropertyToID(name));
        }

        public Matrix4x4 GetMatrix(int nameID)
        {
            return m_Properties.GetMatrix(nameID);
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly ShaderProperties m_Properties = new ShaderProperties();

        public void Clear()
        {
            m_Properties.Clear();
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            m_Properties.m_Floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            return m_Properties.GetFloat(nameID);
        }

        public void SetInt(string name, int value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetInt(int nameID, int value)
        {
            SetFloat(nameID, value);
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            m_Properties.m_Vectors[nameID] = ShaderProperties.ToVector(value);
        }

        public Color GetColor(string name)
        {
            return ShaderProperties.ToColor(m_Properties.GetVector(Shader.PropertyToID(name)));
        }

        public Color GetColor(int nameID)
        {
            return ShaderProperties.ToColor(m_Properties.GetVector(nameID));
        }

        public void SetVector(string name, Vector4 value)
        {
            SetVector(Shader.PropertyToID(name), value);
        }

        public void SetVector(int nameID, Vector4 value)
        {
            m_Properties.m_Vectors[nameID] = value;
        }

        public Vector4 GetVector(int nameID)
        {
            return m_Properties.GetVector(nameID);
        }

        public void SetTexture(string name, Texture value)
        {
            SetTexture(Shader.PropertyToID(name), value);
        }

        public void SetTexture(int nameID, Texture value)
        {
            m_Properties.m_Textures[nameID] = value;
        }
    }
}
