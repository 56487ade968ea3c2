/*
 * Pushes its fog colour and its start and end distances into the global render settings each time
 * it is enabled.
 */
using UnityEngine;
using XNode;

public class FogSetting : MonoBehaviour
{
    public Color fogColor = Color.white;
    public float fogStartDistance;
    public float fogEndDistance = 300f;

    private void OnEnable()
    {
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogStartDistance = fogStartDistance;
        RenderSettings.fogEndDistance = fogEndDistance;
    }
}
