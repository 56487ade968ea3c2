/*
 * Splits a camera's drawing in two while its PostEffectsBase component is enabled: the camera
 * keeps only the layers in layer, and a child camera built in Start, with copied settings and one
 * step higher depth, draws every other layer over that output without clearing it. Update switches
 * between this split and the culling mask the camera had at Start.
 */
using UnityEngine;
using XImageEffects;

[RequireComponent(typeof(Camera))]
public class BloomLayer : MonoBehaviour
{

    Camera m_Camera;


    Camera m_PPECamera;

    public LayerMask layer;

    PostEffectsBase m_PostEffectsBase;


    LayerMask m_LastLayer;

    void Start()
    {

        m_Camera = GetComponent<Camera>();


        m_PostEffectsBase = GetComponent<PostEffectsBase>();


        m_LastLayer = m_Camera.cullingMask;

        GameObject pgo = new GameObject("PPECamera" + GetInstanceID());
        pgo.transform.SetParent(transform);

        pgo.transform.localPosition = Vector3.zero;
        pgo.transform.localRotation = Quaternion.identity;
        pgo.transform.localScale = Vector3.one;

        m_PPECamera = pgo.AddComponent<Camera>();

        m_PPECamera.CopyFrom(m_Camera);

        m_PPECamera.clearFlags = CameraClearFlags.Nothing;

        m_PPECamera.depth = m_Camera.depth + 1;

        m_PPECamera.useOcclusionCulling = false;

        m_PPECamera.allowMSAA = false;

        m_PPECamera.allowHDR = false;

        if (GetComponent<CameraNotFog>())
        {
            m_PPECamera.gameObject.AddComponent<CameraNotFog>();
        }
    }

    void OnPreRender()
    {
        // Copied each frame so the child writes into the same target as the camera, including a
        // texture assigned after Start.
        m_PPECamera.targetTexture = m_Camera.targetTexture;
        m_PPECamera.cullingMask = ~layer;
    }


    void Update()
    {
        m_PPECamera.enabled = false;

        if (m_Camera.enabled && m_PostEffectsBase.enabled)
        {
            m_PPECamera.enabled = true;
        }

        m_Camera.cullingMask = m_PostEffectsBase.enabled ? layer : m_LastLayer;
    }

    void OnDisable()
    {
        if (m_PPECamera)
            m_PPECamera.targetTexture = null;
    }
}
