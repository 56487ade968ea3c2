/*
 * Static accessors cache the main camera, its transform and the camera tagged GUICamera, finding
 * them again when the cached one is gone. Initialize hooks a pre-render callback that can switch
 * off MSAA on game cameras for Mali GPUs.
 */
using UnityEngine;

public class XCamera
{
    static Camera s_MainCamera = null;

    public static Camera mainCamera
    {
        get
        {
            // The cache is refreshed when the camera is destroyed or inactive in the hierarchy, so
            // an active replacement returned by Camera.main takes over.
            if (s_MainCamera == null || !s_MainCamera.gameObject.activeInHierarchy)
            {
                s_MainCamera = Camera.main;
            }
            return s_MainCamera;
        }
    }

    static Transform s_MainCameraTransform;
    public static Transform mainCameraTransform
    {
        get
        {
            if (null == s_MainCameraTransform || !s_MainCameraTransform.gameObject.activeInHierarchy)
            {
                s_MainCameraTransform = mainCamera ? mainCamera.transform : null;
            }
            return s_MainCameraTransform;
        }
    }

    static Camera s_GUICamera = null;
    public static Camera guiCamera
    {
        get
        {
            // The search repeats only until a camera is found; Camera.allCameras lists enabled
            // cameras, so a disabled GUI camera is not found here.
            if (s_GUICamera == null)
            {
                var cameras = Camera.allCameras;
                foreach (var c in cameras)
                {
                    if (c.CompareTag("GUICamera"))
                    {
                        s_GUICamera = c;
                        break;
                    }
                }
            }
            return s_GUICamera;
        }
    }

    public static bool allowMSAA = true;

    public static void Initialize()
    {
        // Each call subscribes OnPreRender again.
        Camera.onPreRender += OnPreRender;

        //MALI G71 使用Noise和MSAA后手机会偶现灰屏  设置为禁用MSAA
        if (SystemInfo.graphicsDeviceName.ToLower().StartsWith("mali"))
        {
            allowMSAA = false;
        }
    }

    /// <summary>
    /// 渲染前
    /// MALI G71 使用Noise和MSAA后手机会偶现灰屏  设置为禁用MSAA
    /// </summary>
    /// <param name="cam"></param>
    private static void OnPreRender(Camera cam)
    {
        if (cam.cameraType == CameraType.Game)
        {
            // Only lowers the setting: cameras with MSAA already off are left alone, so MSAA is
            // never turned on here.
            if (cam.allowMSAA)
            {
                cam.allowMSAA = allowMSAA;
            }
        }      
    }
}
