using System;
using UnityEngine;

/// <summary>
/// The root component of a game scene, on its GameObject "XScene"; the last one enabled is the active scene.
/// </summary>
public class XScene : MonoBehaviour
{
    // The QualityManager key of the scene materials' custom quality.
    public const string GLOBAL_SCENE_MAT_QUALITY = "GLOBAL_SCENE_MAT_QUALITY";

    public static XScene activeXScene;

    public bool isLoading;

    void OnEnable()
    {
        activeXScene = this;
    }

    void OnDisable()
    {
        if (activeXScene == this)
        {
            activeXScene = null;
        }
    }

    // The object at the path below the scene root: its component of that type, or the GameObject when type is null or GameObject.
    public UnityEngine.Object FindObject(Type type, string relative)
    {
        Transform found = transform.Find(relative);
        if (found == null)
        {
            return null;
        }
        return type == null || type == typeof(GameObject) ? (UnityEngine.Object)found.gameObject : found.GetComponent(type);
    }

    // The dither pattern that streamed-in renderers fade with.
    public static void Streaming_SetDitherInfo(string textureName, float size)
    {
        Shader.SetGlobalTexture("_DitherTex", XShader.GetTexture(textureName));
        Shader.SetGlobalFloat("_DitherSize", size);
    }

    // Starts the fade-in of streamed renderers around a point: the shaders read the centre, radius and the time window.
    public static void Streaming_PlayFadeinAnimation(float x, float y, float z, float radius, float duration, float delay)
    {
        Shader.SetGlobalVector("_FadeinCenter", new Vector4(x, y, z, radius));
        Shader.SetGlobalVector("_FadeinTime", new Vector4(Time.time + delay, duration, 0f, 0f));
    }
}
