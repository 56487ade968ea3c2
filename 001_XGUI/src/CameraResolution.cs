/*
 * Renders the attached camera at a reduced resolution into an owned RenderTexture shown through a
 * RawImage, and builds blurred snapshots of the scene in a shared blur texture. LateUpdate drives
 * it each frame: it resizes or releases the scaled target when scaleFactor changes, runs
 * UpdateCapture, which in capture mode renders a copy of the camera and passes the result through
 * Blur, then syncs the RawImage and blurImage through RefreshCapture. The static current field
 * serves DoRenderBlur and the screenshot path. In that path, PrepareCaptureScreen sets a flag that
 * the next LateUpdate turns into a RecordFrame coroutine, and DoRenderBlurByCaptureScreenhot later
 * blurs the stored screenshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraResolution : MonoBehaviour
{
	[Range(0.1f, 1.0f)]
	[SerializeField]
	float m_ScaleFactor = 1f;
	[Range(0.1f, 1.0f)]
	[SerializeField]
	float m_BlurScaleFactor = 0.2f;
	/// <summary>
	/// Factor that ResizeRT last ran for; LateUpdate compares against it so the texture is rebuilt
	/// only once per change.
	/// </summary>
	float m_OldScaleFactor = 1f;

	RenderTexture m_RenderTexture;

	public RenderTexture renderTexture
	{
		get { return m_RenderTexture; }
		set { m_RenderTexture = value; }
	}

	[SerializeField]
	RawImage m_RawImage;

	RenderTexture m_BlurRenderTexture;
	public RenderTexture blurRenderTexture
    {
        get { return m_BlurRenderTexture; }
        set { m_BlurRenderTexture = value; }
    }

	public RawImage rawImage
    {
		get { return m_RawImage; }
		set { m_RawImage = value; }
    }

	// Blur Setting
	public bool isBlur = true;
	/// <summary>
	/// Each step halves the blur buffer: a 1920x1080 source with downsample 2 is blurred at
	/// 480x270.
	/// </summary>
	[Range(0, 2)]
	public int downsample = 2;
	[Range(1, 4)]
	public int blurIterations = 1;
	[Range(0, 10)]
	public float blurSize = 3f;
	public RenderTextureFormat renderTextureFormat = RenderTextureFormat.ARGBHalf;
	public RawImage blurImage { get; set; }
	/// <summary>
	/// When true, UpdateCapture shows blurred frames instead of re-enabling the live camera.
	/// </summary>
	public bool isCapture = false;
	public bool isManualCapture = false;
	public bool captureUpdate = false;
	public bool isSupportDepth = false;
	Material m_BlurMaterial;
	Camera m_Camera;
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one the static methods use.
	/// </summary>
	public static CameraResolution current;
	[HideInInspector]
	public bool captureScreenMark;
	[HideInInspector]
	public Action onCaptureScreenReady;
	public Texture2D CaptureScreen;

	public float scaleFactor
	{
		get { return m_ScaleFactor; }
		// Clamped to 0.1–1, so assigning 1.5 stores 1 and releases the scaled texture on the next
		// LateUpdate.
		set { m_ScaleFactor = Mathf.Clamp(value, 0.1f, 1.0f); }
	}

	public float blurScaleFactor
	{
		get { return m_BlurScaleFactor; }
		set { m_BlurScaleFactor = value; }
	}

	void Awake()
	{
		m_Camera = GetComponent<Camera>();
		current = this;
	}

	void LateUpdate()
	{
		if(!m_Camera)
        {
			return;
        }
		// Depth texture generation is switched off unless isSupportDepth is set.
		if (m_Camera && m_Camera.enabled && m_Camera.depthTextureMode != DepthTextureMode.None && !isSupportDepth)
        {
			m_Camera.depthTextureMode = DepthTextureMode.None;
		}
		// At full scale ResizeRT(0, 0) releases the scaled texture and leaves m_RenderTexture
		// null, so the camera targets the screen again.
		if (scaleFactor == 1)
		{
			if (m_RenderTexture && m_Camera.enabled)
			{
				ResizeRT(0, 0);
			}
		}
		else
		{
			if (!m_RawImage)
			{
				return;
			}
			// Resizes only when the factor changed since the last ResizeRT and the enabled camera
			// draws at least one layer.
			if (m_OldScaleFactor != scaleFactor && m_Camera.cullingMask != 0 && m_Camera.enabled)
			{
				// CeilToInt rounds up: 1081 rows at 0.75 is 810.75, giving 811.
				int width = Mathf.CeilToInt(Screen.width * scaleFactor);
				int height = Mathf.CeilToInt(Screen.height * scaleFactor);
				ResizeRT(width, height);
			}
		}
		UpdateCapture();
		if (m_RawImage)
		{
			// A camera with an empty culling mask draws nothing, so the image is emptied and made
			// transparent unless a manual capture is holding it.
			if (m_Camera.cullingMask == 0 && m_Camera.enabled && isManualCapture == false)
			{
				m_RawImage.texture = null;
				rawImage.color = new Color(1, 1, 1, 0);
			}
			else if (m_RawImage.texture == null && m_RenderTexture)
			{
				// Puts the scaled texture back after something else, such as ClearBlur, emptied
				// the image.
				m_RawImage.texture = m_RenderTexture;
				rawImage.color = new Color(1, 1, 1, 1);
			}
		}
		RefreshCapture();

		if(captureScreenMark)
        {
			// Cleared before starting the coroutine so each request starts exactly one
			// RecordFrame.
			captureScreenMark = false;
			StartCoroutine(RecordFrame());
		}
	}

	/// <summary>
	/// Holds a single callback; calling again before the capture fires replaces the earlier one.
	/// </summary>
	public void PrepareCaptureScreen(Action callback)
    {
		onCaptureScreenReady = callback;
		captureScreenMark = true;
	}

	void UpdateCapture()
	{
		if (isCapture)
		{
			// RenderBlur disables the camera, so without captureUpdate the blur is built once and
			// then kept; with captureUpdate it is rebuilt every frame.
			if (m_Camera.enabled || captureUpdate)
			{
				if (m_Camera.cullingMask == 0)
					return;
				
                RenderBlur();
			}
		}
		else
		{
			// Leaving capture mode re-enables the camera and reattaches the scaled texture to it
			// and to the image.
			if (!m_Camera.enabled)
			{
				m_Camera.enabled = true;
				if (m_RenderTexture)
				{
					m_Camera.targetTexture = m_RenderTexture;
				}
				if (rawImage)
				{
					rawImage.texture = m_RenderTexture;
					rawImage.color = new Color(1, 1, 1, m_RenderTexture ? 1 : 0);
				}
			}
		}
	}

	/// <summary>
	/// Hides the main image but keeps m_BlurRenderTexture, which blurImage can still show.
	/// </summary>
	public void ClearBlur()
    {
		if (rawImage)
		{
			rawImage.texture = null;
			rawImage.color = new Color(1, 1, 1, 0);
		}
		RefreshCapture();
	}

	/// <summary>
	/// Records the factor first so LateUpdate stops resizing for this value, detaches and destroys
	/// the old texture before creating one, and treats a zero size as release only.
	/// </summary>
	void ResizeRT(int width, int height)
	{
		m_OldScaleFactor = scaleFactor;
		if (m_RenderTexture)
		{
			m_Camera.targetTexture = null;
			Destroy(m_RenderTexture);
			m_RenderTexture = null;
		}
		if (width > 0 && height > 0)
		{
			m_RenderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGBHalf);
			m_RenderTexture.name = "CameraResolution.m_RenderTexture";
			m_Camera.targetTexture = m_RenderTexture;
		}
		if (m_RawImage)
		{
			m_RawImage.texture = m_RenderTexture;
			rawImage.color = new Color(1, 1, 1, m_RenderTexture ? 1 : 0);
		}
		RefreshCapture();
	}

	/// <summary>
	/// Creates the blur material lazily on first use; while the shader can't be found it returns
	/// false and Blur leaves destination untouched.
	/// </summary>
	bool CheckMaterial()
	{
		if (m_BlurMaterial == null)
		{
			var blurShader = XShader.GetShader("X_Shader/P_PosEffect/FastBlur");
			if (blurShader)
			{
				m_BlurMaterial = new Material(blurShader);
			}
		}
		return m_BlurMaterial != null;
	}

	/// <summary>
	/// Downsamples with pass 0, then each iteration runs pass 1 and pass 2 into fresh temporaries,
	/// releasing the previous buffer each time, and finally copies to destination. For example,
	/// blurSize 3 with downsample 2 gives widthMod 0.25, so offsets are 0.75 on the first iteration
	/// and 1.75 on the second.
	/// </summary>
	void Blur(RenderTexture source, RenderTexture destination)
	{
		if (!CheckMaterial())
		{
			return;
		}
		if (!isBlur)
		{
			// Unblurred copy, still only reached once the material exists.
			Graphics.Blit(source, destination);
			return;
		}
		float widthMod = 1.0f / (1.0f * (1 << downsample));
		m_BlurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));
		source.filterMode = FilterMode.Bilinear;
		var renderWidth = source.width >> downsample;
		var renderHeight = source.height >> downsample;
		// downsample
		RenderTexture renderBuffer = RenderTexture.GetTemporary(renderWidth, renderHeight, 0, source.format);
		renderBuffer.name = "CameraResolution1";
		renderBuffer.filterMode = FilterMode.Bilinear;
		Graphics.Blit(source, renderBuffer, m_BlurMaterial, 0);
		for (int i = 0; i < blurIterations; i++)
		{
			float iterationOffs = (i * 1.0f);
			m_BlurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));
			// vertical blur
			RenderTexture renderBuffer2 = RenderTexture.GetTemporary(renderWidth, renderHeight, 0, source.format);
			renderBuffer2.name = "CameraResolution2";
			renderBuffer2.filterMode = FilterMode.Bilinear;
			Graphics.Blit(renderBuffer, renderBuffer2, m_BlurMaterial, 1);
			RenderTexture.ReleaseTemporary(renderBuffer);
			renderBuffer = renderBuffer2;
			// horizontal blur
			renderBuffer2 = RenderTexture.GetTemporary(renderWidth, renderHeight, 0, source.format);
			renderBuffer2.name = "CameraResolution3";
			renderBuffer2.filterMode = FilterMode.Bilinear;
			Graphics.Blit(renderBuffer, renderBuffer2, m_BlurMaterial, 2);
			RenderTexture.ReleaseTemporary(renderBuffer);
			renderBuffer = renderBuffer2;
		}
		Graphics.Blit(renderBuffer, destination);
		RenderTexture.ReleaseTemporary(renderBuffer);
	}
	/// <summary>
	/// 外部参照调用
	/// </summary>
	public static void DoRenderBlur(Camera camera)
    {
        if(current == null)
        {
			Debug.Log("No any cameraResolution instance!");
			return;
		}
		current.RenderBlur(camera);
	}
	/// <summary>
	/// Renders the given camera, or the attached one, into the scaled texture or a temporary sized
	/// by blurScaleFactor, blurs it into m_BlurRenderTexture and shows that on both images.
	/// </summary>
	public void RenderBlur(Camera customCam = null)
	{
		// Check Render Size
		int width = Mathf.CeilToInt(Screen.width * blurScaleFactor);
		int height = Mathf.CeilToInt(Screen.height * blurScaleFactor);
		RenderTexture renderTexture = m_RenderTexture ? m_RenderTexture : RenderTexture.GetTemporary(width, height, 24, renderTextureFormat);
		Camera cam = customCam ? customCam : m_Camera;
		if (cam.cullingMask == 0)
			return;
		renderTexture.name = "CameraResolution4";
		// Allocated once at the current blur size and reused until ClearBlurRenderTexture releases
		// it, so later screen size changes don't resize it.
		if (!m_BlurRenderTexture)
		{
			m_BlurRenderTexture = RenderTexture.GetTemporary(width, height, 24, renderTextureFormat);
			m_BlurRenderTexture.name = "CameraResolution5";
		}
		m_BlurRenderTexture.DiscardContents();
		// A throwaway camera copies cam's settings, renders once with MSAA off and is destroyed
		// immediately, leaving cam's own target unchanged.
		GameObject goCapture = new GameObject("BlurCamera");
		Camera camCapture = goCapture.transform.AddComponent<Camera>();
		camCapture.CopyFrom(cam);
		// Stops live rendering; UpdateCapture turns the camera back on when isCapture becomes
		// false.
		m_Camera.enabled = false;
		camCapture.allowMSAA = false;
		
		camCapture.targetTexture = renderTexture;
		camCapture.Render();
		camCapture.targetTexture = null;
		DestroyImmediate(goCapture);
		Blur(renderTexture, m_BlurRenderTexture);
		// Only a pooled temporary is returned; the owned scaled texture is kept.
		if (renderTexture != m_RenderTexture)
		{
			RenderTexture.ReleaseTemporary(renderTexture);
		}
		if (m_RawImage)
		{
			m_RawImage.texture = m_BlurRenderTexture;
			rawImage.color = new Color(1, 1, 1, 1);
		}
		RefreshCapture();
	}

	/// <summary>
	/// Waits for end of frame so the screenshot holds the finished frame, then waits 0.5 s before
	/// calling the callback; exceptions are logged so the callback is still cleared.
	/// </summary>
	public IEnumerator RecordFrame()
    {
		yield return new WaitForEndOfFrame();
		CaptureScreen = ScreenCapture.CaptureScreenshotAsTexture();

		yield return new WaitForSeconds(0.5f);
		if (onCaptureScreenReady != null)
		{
			try
			{
				onCaptureScreenReady();
			}
			catch (Exception e)
			{
				Debug.LogError($"{e}");
			}
			onCaptureScreenReady = null;
		}
	}

    /// <summary>
    /// Copies the stored screenshot into a screen-size temporary, blurs it into the shared blur
    /// texture, then destroys the screenshot so each capture is used once.
    /// </summary>
    public static void DoRenderBlurByCaptureScreenhot()
    {
		if (current == null)
		{
			Debug.Log("No any cameraResolution instance!");
			return;
		}

		var captureScreenShot = current.CaptureScreen;
		if (captureScreenShot == null)
			return;
		RenderTexture renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 24, current.renderTextureFormat);
		Graphics.Blit(captureScreenShot, renderTexture);
		current.RenderBlurByTexture(renderTexture);
		RenderTexture.ReleaseTemporary(renderTexture);
		current.CaptureScreen = null;
		Destroy(captureScreenShot);
	}
	

    /// <summary>
    /// Same blur target and image update as RenderBlur, without rendering a camera or refreshing
    /// blurImage.
    /// </summary>
    public void RenderBlurByTexture(RenderTexture texture)
    {
		int width = Mathf.CeilToInt(Screen.width * blurScaleFactor);
		int height = Mathf.CeilToInt(Screen.height * blurScaleFactor);

		if (!m_BlurRenderTexture)
		{
			m_BlurRenderTexture = RenderTexture.GetTemporary(width, height, 24, renderTextureFormat);
			m_BlurRenderTexture.name = "CameraResolution5";
		}
		m_BlurRenderTexture.DiscardContents();
		Blur(texture, m_BlurRenderTexture);
		if (m_RawImage)
		{
			m_RawImage.texture = m_BlurRenderTexture;
			rawImage.color = new Color(1, 1, 1, 1);
		}
	}

	/// <summary>
	/// Points blurImage at the blur texture and turns near-transparent tints (alpha below 0.9)
	/// opaque white. When its enabled state differs from isCapture, it is enabled only if isCapture
	/// is set and a texture is present.
	/// </summary>
	public void RefreshCapture()
    {
        if (blurImage)
        {
			blurImage.texture = m_BlurRenderTexture;
			if(blurImage.color.a < 0.9f)
            {
				blurImage.color = Color.white;
			}
			if(blurImage.enabled != isCapture)
            {
				blurImage.enabled = isCapture && blurImage.texture != null;
			}
		}
	}

	/// <summary>
	/// Returns the blur texture to the pool; the next blur allocates a new one at the current
	/// screen size.
	/// </summary>
	public void ClearBlurRenderTexture()
    {
		if (m_BlurRenderTexture == null) return;
		RenderTexture.ReleaseTemporary(m_BlurRenderTexture);
		m_BlurRenderTexture = null;
		RefreshCapture();
    }

    void OnPreRender()
    {
        if (m_Camera)
        {
			// The clear color follows the fog color each render, so uncovered background matches
			// the fog.
			m_Camera.backgroundColor = RenderSettings.fogColor;
		}
    }

    void OnDestroy()
	{
        if (m_RenderTexture)
        {
			m_Camera.targetTexture = null;
			Destroy(m_RenderTexture);
			m_RenderTexture = null;
        }
    }
}
