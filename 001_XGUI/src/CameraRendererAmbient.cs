/*
 * Around each render of this camera, turns off shadows and sets the global _GlobalRimColor to
 * transparent black unless flashColorEnabled is set. OnPostRender restores the shadow quality,
 * antialiasing level and rim color captured in OnPreRender.
 */
using UnityEngine;

public class CameraRendererAmbient : MonoBehaviour
{
    private ShadowQuality _shadowQuality;
    private int _aniTime;
    public static bool s_useShadows = true;
    private static Color GlobalRimColor = new Color(0, 0, 0, 0);
    private static int GlobalRimColor_ID = Shader.PropertyToID("_GlobalRimColor");
    private Color lastGlobalRimColor = new Color(0, 0, 0, 0);

    void Start()
    {
    }

    void OnPreRender()
    {
        //设置了QualitySettings.m_Antialiasing，还是会抗锯齿
        _aniTime = QualitySettings.antiAliasing;
        _shadowQuality = QualitySettings.shadows;
        QualitySettings.shadows = ShadowQuality.Disable;
        
        // Captured before any change so OnPostRender restores whatever was set, including a flash
        // color.
        lastGlobalRimColor = Shader.GetGlobalColor(GlobalRimColor_ID);
        if (!flashColorEnabled)
        {
            Shader.SetGlobalColor(GlobalRimColor_ID, GlobalRimColor);
        }
    }

    void OnPostRender()
    {
        QualitySettings.shadows = _shadowQuality;
        QualitySettings.antiAliasing = _aniTime;
        Shader.SetGlobalColor(GlobalRimColor_ID, lastGlobalRimColor);
        
    }

    public bool flashColorEnabled = false;
}
