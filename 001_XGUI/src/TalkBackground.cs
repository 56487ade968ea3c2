/*
 * Renders this camera into one RenderTexture shared by all instances and shows it on an optional
 * RawImage. On enable, the image is made transparent and becomes opaque after this camera's first
 * completed render. Update sets camera.enabled from isUpdate, and projected shadows are turned off
 * while this camera renders.
 */
#define UI_BACKGROUND
using UnityEngine;
using UnityEngine.UI;

//用这个脚本得先添加Camera，会自动添加一个Camera组件
//剧情用脚本。
//XY的背景用脚本。
[RequireComponent(typeof(Camera))]
public class TalkBackground : MonoBehaviour
{
    public Material material;
    /// <summary>
    /// 渲染纹理精度
    /// </summary>
    public RenderTextureFormat format = RenderTextureFormat.RGB565;
    /// <summary>
    /// 纹理缩放比例
    /// </summary>
    public float scale = 0.5f;
    /// <summary>
    /// 相机。
    /// </summary>
    public new Camera camera;

    public RawImage rawImage;

    public bool isUpdate;

    /// <summary>
    /// Created by the first instance that is enabled, then reused by every later one.
    /// </summary>
    static RenderTexture s_RenderTexture;

    void OnEnable()
    {
        camera.enabled = true;

        if (!s_RenderTexture) 
		{
			// The size is capped per axis, e.g. a 1920x1080 screen gets 1280x720 and a 1024x768
			// screen gets 1024x720.
			int width = Mathf.Min (Screen.width, 1280);
			int height = Mathf.Min (Screen.height, 720);
			s_RenderTexture = RenderTexture.GetTemporary(width, height, 16, format);
            s_RenderTexture.name = "TalkBackground";
        }
        // A target texture assigned beforehand is kept instead of the shared one.
        if (!camera.targetTexture)
        {
            camera.targetTexture = s_RenderTexture;
		}
		if (rawImage)
		{
			Color c = rawImage.color;
			// Hidden so the image does not show until a frame has been rendered.
			c.a = 0;
			rawImage.color = c;
			rawImage.texture = camera.targetTexture;
		}
    }

    void Awake()
    {
        camera = GetComponent<Camera>();
        camera.useOcclusionCulling = false;
    }

    private void Update()
    {
        camera.enabled = isUpdate;
    }

    bool m_shadowVisibleTemp;
    void OnPreRender()
    {
        // The scene's shadow visibility is saved here and restored in OnPostRender.
        m_shadowVisibleTemp =  XProjShadow.scene.shadowVisible;
        XProjShadow.scene.shadowVisible = false;
    }

    void OnPostRender()
    {
        XProjShadow.scene.shadowVisible = m_shadowVisibleTemp;
		if (rawImage)
		{
			Color c = rawImage.color;
			c.a = 1;
			rawImage.color = c;
		}
    }

    void OnDestroy()
    {
        camera.targetTexture = null;
    }
}
