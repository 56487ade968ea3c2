/*
 * Overrides scene lighting per camera: just before this camera renders, ambient mode becomes flat
 * with ambientLightColor and shadow quality is set from shadowsEnabled. After rendering, the saved
 * ambient light and mode are written back, so other cameras see the scene's own values.
 */
using UnityEngine;
using UnityEngine.Rendering;
using XNode;

public class CameraGIParameter : MonoBehaviour
{
    public Color ambientLightColor = Color.white;

    public bool shadowsEnabled;
    private Color m_LastAmbientLightColor;
    private bool m_LastFogState;
    private AmbientMode m_LastAmbientMode;

    private void OnPreRender()
    {
        // Saved before overwriting so OnPostRender can put it back.
        m_LastAmbientMode = RenderSettings.ambientMode;
        RenderSettings.ambientMode = AmbientMode.Flat;
        m_LastAmbientLightColor = RenderSettings.ambientLight;
        RenderSettings.ambientLight = ambientLightColor;
        if (shadowsEnabled)
        {
            QualitySettings.shadows = ShadowQuality.HardOnly;
            QualitySettings.shadowResolution = ShadowResolution.High;
        }
        else
        {
            QualitySettings.shadows = ShadowQuality.Disable;
        }
    }

    private void OnPostRender()
    {
        RenderSettings.ambientLight = m_LastAmbientLightColor;
        RenderSettings.ambientMode = m_LastAmbientMode;
    }
}
