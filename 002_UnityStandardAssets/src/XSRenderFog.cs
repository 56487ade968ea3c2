/*
 * Each frame writes its fog color and linear start and end distances into the global
 * RenderSettings, overwriting earlier changes.
 */
using UnityEngine;

public class XSRenderFog : MonoBehaviour
{
    public Color color;
    public float start;
    public float end;


    public void Update()
    {
        RenderSettings.fogColor = color;
        RenderSettings.fogStartDistance = start;
        RenderSettings.fogEndDistance = end;
    }
}
