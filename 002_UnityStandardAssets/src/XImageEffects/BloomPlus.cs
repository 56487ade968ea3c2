/*
 * Renders the bloom in OnRenderImage through four materials, one per shader, checking them every
 * frame and copying the image unchanged when the effect is not supported. The bright-pass
 * threshold, blur spread and intensity are read from the public fields each frame, so changes show
 * at once.
 */
using UnityEngine;

namespace XImageEffects
{
    /// <summary>
    /// The bloom with lens flares of the UI avatar stages: a bright pass, blurred bloomBlurIterations times with the
    /// separable spread, blended over the image with bloomIntensity.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class BloomPlus : PostEffectsBase
    {
        public float bloomIntensity = 0.5f;
        public float bloomThreshold = 0.5f;
        [Range(1, 4)]
        public int bloomBlurIterations = 2;
        public float sepBlurSpread = 2.5f;

        public Shader lensFlareShader;
        public Shader screenBlendShader;
        public Shader blurAndFlaresShader;
        public Shader brightPassFilterShader;

        private Material m_LensFlareMaterial;
        private Material m_ScreenBlend;
        private Material m_BlurAndFlaresMaterial;
        private Material m_BrightPassFilterMaterial;

        public override bool CheckResources()
        {
            CheckSupport(false);
            m_ScreenBlend = CheckShaderAndCreateMaterial(screenBlendShader, m_ScreenBlend);
            m_LensFlareMaterial = CheckShaderAndCreateMaterial(lensFlareShader, m_LensFlareMaterial);
            m_BlurAndFlaresMaterial = CheckShaderAndCreateMaterial(blurAndFlaresShader, m_BlurAndFlaresMaterial);
            m_BrightPassFilterMaterial = CheckShaderAndCreateMaterial(brightPassFilterShader, m_BrightPassFilterMaterial);
            if (!isSupported)
            {
                ReportAutoDisable();
            }
            return isSupported;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Without support, the frame is still copied through, so the camera keeps showing an
            // image without bloom.
            if (CheckResources() == false)
            {
                Graphics.Blit(source, destination);
                return;
            }
            // The same threshold goes into all four components of _Threshhold, the property name
            // the bright-pass shader is given.
            m_BrightPassFilterMaterial.SetVector("_Threshhold", new Vector4(bloomThreshold, bloomThreshold, bloomThreshold, bloomThreshold));
            Graphics.Blit(source, destination, m_BrightPassFilterMaterial);
            for (int i = 0; i < bloomBlurIterations; i++)
            {
                // Each iteration runs pass 4 twice, first with a vertical offset of sepBlurSpread
                // and then with a horizontal one; at the default of 2 iterations that is four blur
                // blits.
                m_BlurAndFlaresMaterial.SetVector("_Offsets", new Vector4(0f, sepBlurSpread, 0f, 0f));
                Graphics.Blit(source, destination, m_BlurAndFlaresMaterial, 4);
                m_BlurAndFlaresMaterial.SetVector("_Offsets", new Vector4(sepBlurSpread, 0f, 0f, 0f));
                Graphics.Blit(source, destination, m_BlurAndFlaresMaterial, 4);
            }
            // The blend strength is set just before the final blit through the screen-blend
            // material.
            m_ScreenBlend.SetFloat("_Intensity", bloomIntensity);
            Graphics.Blit(source, destination, m_ScreenBlend);
        }
    }
}
