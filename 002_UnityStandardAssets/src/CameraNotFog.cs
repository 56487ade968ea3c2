/*
 * Turns scene fog off only while this camera renders, then restores the earlier fog flag.
 */
using UnityEngine;

public class CameraNotFog : MonoBehaviour
{
    bool m_RevertFogState;
    void OnPreRender()
    {
        m_RevertFogState = RenderSettings.fog;
        RenderSettings.fog = false;
    }
    void OnPostRender()
    {
        RenderSettings.fog = m_RevertFogState;
    }
}
