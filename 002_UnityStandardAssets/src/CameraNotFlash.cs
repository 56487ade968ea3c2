/*
 * Sets the global rim colour shader property to transparent black while this camera renders, then
 * restores the value it held before.
 */
using UnityEngine;

public class CameraNotFlash : MonoBehaviour
{
    static Color GlobalRimColor = new Color(0, 0, 0, 0);
    static int GlobalRimColor_ID = Shader.PropertyToID("_GlobalRimColor");
    private Color lastGlobalRimColor;

    private void OnPreRender()
    {
        // Read again every frame, so the restore uses whatever value is current.
        lastGlobalRimColor = Shader.GetGlobalColor(GlobalRimColor_ID);
        Shader.SetGlobalColor(GlobalRimColor_ID, GlobalRimColor);
    }

    private void OnPostRender()
    {
        Shader.SetGlobalColor(GlobalRimColor_ID, lastGlobalRimColor);
    }
}
