using UnityEngine;

/// <summary>
/// Screen distortion image effect: the camera image is drawn through the distortion shader, which
/// scrolls NoiseTexture by DistortTimeFactor and offsets the image by up to DistortStrength.
/// </summary>
public class DistortEffect : MonoBehaviour
{
    public float DistortTimeFactor = 0.15f;
    public float DistortStrength = 0.01f;
    public Texture NoiseTexture;

    private Material m_Material;

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (m_Material == null)
        {
            Shader shader = XShader.GetShader("X_Shader/P_PosEffect/DistortEffect");
            if (shader == null)
            {
                Graphics.Blit(source, destination);
                return;
            }
            m_Material = new Material(shader);
        }
        m_Material.SetTexture("_NoiseTex", NoiseTexture);
        m_Material.SetFloat("_DistortTimeFactor", DistortTimeFactor);
        m_Material.SetFloat("_DistortStrength", DistortStrength);
        Graphics.Blit(source, destination, m_Material);
    }
}
