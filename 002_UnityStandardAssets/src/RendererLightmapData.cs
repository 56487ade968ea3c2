/*
 * At Start, copies the stored lightmap index and scale-offset onto this object's Renderer, for
 * both baked and realtime lightmaps, if one exists.
 */
using UnityEngine;

public class RendererLightmapData : MonoBehaviour
{
    public int lightmapIndex;
    public Vector4 lightmapScaleOffset;

    void Start()
    {
        Renderer r = GetComponent<Renderer>();

        if(r != null)
        {
            r.lightmapIndex = lightmapIndex;
            r.lightmapScaleOffset = lightmapScaleOffset;
            r.realtimeLightmapIndex = lightmapIndex;
            r.realtimeLightmapScaleOffset = lightmapScaleOffset;
        }
    }
}
