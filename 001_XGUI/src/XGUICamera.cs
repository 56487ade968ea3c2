/*
 * Turns off fog and sets the global _GlobalRimColor to transparent black only while the attached
 * camera renders. OnPreRender saves both values and OnPostRender restores them, so the two
 * callbacks must stay paired.
 */
using UnityEngine;

public class XGUICamera : MonoBehaviour
{
        static Color GlobalRimColor = new Color(0, 0, 0, 0);
        static int GlobalRimColor_ID = Shader.PropertyToID("_GlobalRimColor");

        Color lastGlobalRimColor;
        bool m_RevertFogState;

        void OnPreRender()
        {
                m_RevertFogState = RenderSettings.fog;
                RenderSettings.fog = false;

                lastGlobalRimColor = Shader.GetGlobalColor(GlobalRimColor_ID);
                Shader.SetGlobalColor(GlobalRimColor_ID, GlobalRimColor);
        }

        void OnPostRender()
        {
                RenderSettings.fog = m_RevertFogState;

                Shader.SetGlobalColor(GlobalRimColor_ID , lastGlobalRimColor);
        }
}
