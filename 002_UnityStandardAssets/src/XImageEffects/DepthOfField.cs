using UnityEngine;

namespace XImageEffects
{
    /// <summary>
    /// The depth-of-field effect of the cameras the game builds at run time; only its shader is set by the game.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class DepthOfField : PostEffectsBase
    {
        public Shader dofHdrShader;

        private Material m_DofHdrMaterial;

        public override bool CheckResources()
        {
            CheckSupport(true);
            m_DofHdrMaterial = CheckShaderAndCreateMaterial(dofHdrShader, m_DofHdrMaterial);
            if (!isSupported)
            {
                ReportAutoDisable();
            }
            return isSupported;
        }

        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (CheckResources() == false)
            {
                Graphics.Blit(source, destination);
                return;
            }
            Graphics.Blit(source, destination, m_DofHdrMaterial);
        }
    }
}
