/*
 * Applies a fast bloom in OnRenderImage, checking its shader and material every frame and copying
 * the image straight through when the effect is not supported. With envset on, the public
 * parameters are overwritten each frame before rendering, so inspector edits then hold only while
 * no preset bloom parameter is found.
 */
using UnityEngine;

namespace XImageEffects
{
    /// <summary>
    /// The fast bloom of the scene and story cameras. With envset, the parameters come from the bloom parameters of the
    /// scene environment's current preset.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class Bloom : PostEffectsBase
    {
        [Range(0f, 1.5f)]
        public float threshold = 0.25f;
        [Range(0f, 2.5f)]
        public float intensity = 0.75f;
        [Range(0.25f, 5.5f)]
        public float blurSize = 1f;
        [Range(1, 4)]
        public int blurIterations = 1;
        public Vector3 tonemapping = new Vector3(2.0f, -0.1f, 0.35f);
        public bool envset;

        public Shader fastBloomShader;

        private Material m_FastBloomMaterial;

        public override bool CheckResources()
        {
            CheckSupport(false);
            m_FastBloomMaterial = CheckShaderAndCreateMaterial(fastBloomShader, m_FastBloomMaterial);
            if (!isSupported)
            {
                ReportAutoDisable();
            }
            return isSupported;
        }

        /// <summary>
        /// The material is destroyed when the component is disabled, so it does not outlive the
        /// component.
        /// </summary>
        private void OnDisable()
        {
            if (m_FastBloomMaterial)
            {
                DestroyImmediate(m_FastBloomMaterial);
            }
        }

        private void ApplyEnvironment()
        {
            XEnvironmentSetting env = XEnvironmentSetting.current;
            if (env == null || env.toParameter == null || env.toParameter.bloomParameter == null)
            {
                // Any missing link in the environment chain leaves the current values as they are.
                return;
            }
            XEnvironmentSetting.BloomParameter parameter = env.toParameter.bloomParameter;
            threshold = parameter.threshold;
            intensity = parameter.intensity;
            blurSize = parameter.blurSize;
            blurIterations = parameter.blurIterations;
            tonemapping = parameter.tonemapping;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (envset)
            {
                ApplyEnvironment();
            }
            if (CheckResources() == false)
            {
                Graphics.Blit(source, destination);
                return;
            }
            // The shader reads blur size from x, threshold from z and intensity from w; y is left
            // at zero.
            m_FastBloomMaterial.SetVector("_Parameter", new Vector4(blurSize, 0f, threshold, intensity));
            m_FastBloomMaterial.SetVector("_Tonemapping", tonemapping);
            // Pass 1 of the shader runs blurIterations times (the inspector keeps this between 1
            // and 4), then pass 0 writes the image shown.
            for (int i = 0; i < blurIterations; i++)
            {
                Graphics.Blit(source, destination, m_FastBloomMaterial, 1);
            }
            Graphics.Blit(source, destination, m_FastBloomMaterial, 0);
        }
    }
}
