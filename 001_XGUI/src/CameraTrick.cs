/*
 * Post-processing effect that, while dynamic blur is on, blurs every rendered frame with a size
 * that ramps from 0 up to a peak and back down, moving to the next parameter entry after each
 * cycle; otherwise frames pass through unchanged. OnRenderImage first applies any pending reset,
 * then advances the ramp in BlurVarDyn before running the downsample and blur passes in Blur.
 * ResetParameter and BlurVarDyn index into parameter, so it needs at least one entry.
 */
using UnityEngine;

public class CameraTrick : MonoBehaviour
{
	/// <summary>
	/// mblurSpeed is the ramp time in seconds each way, and mblurMaxSize is the peak blur size.
	/// </summary>
	[System.Serializable]
	public class BlurParameter
    {
		public float mblurSpeed;
		public float mblurMaxSize;
    }

	[Range(0, 2)]
	public int downsample;
	[Range(1, 4)]
	public int blurIterations = 1;
	[Range(0, 10)]
	public float blurSizeMax = 3f;
	public float blurRate = 2;
	public BlurParameter[] parameter = new BlurParameter[1];

	float totaltime = 0;
	int curBlurIndex = 0;

	Material m_BlurMaterial;

	private float blurSize = 0;
	/// <summary>
	/// Starts false, so until ResetParameter runs the first frames ramp down from totaltime 0.
	/// </summary>
	private bool isIncreasing;
	public bool isReset = false;

	[SerializeField]
	private bool m_isDynamicBlur = false;
	public bool IsDynamicBlur
    {
		set
        {
			// Any assignment, even of the current value, restarts the cycle from the first entry.
			m_isDynamicBlur = value;
			ResetParameter();
		}
		get
        {
			return m_isDynamicBlur;
        }
    }

	void Start()
	{
		
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// One-shot reset request, served on the next rendered frame.
		if (isReset)
		{
			ResetParameter();
			isReset = false;
		}

		if(m_isDynamicBlur)
        {
			BlurVarDyn();
			Blur(source, destination);
		}
        else
        {
			Graphics.Blit(source, destination);
		}
	}

	/// <summary>
	/// Moves totaltime by the frame time and scales it to a size. With blurRate 2 and blurSizeMax
	/// 3, 1 s in gives 3 * 1 / 2 = 1.5. At the top it turns downward, and at 0 it advances to the
	/// next entry, wrapping to 0. On those turning frames it returns early, so blurSize keeps its
	/// previous value for that frame.
	/// </summary>
	void BlurVarDyn()
    {
		if (isIncreasing == true)
		{
			totaltime += Time.deltaTime;
			if (totaltime > blurRate)
			{
				totaltime = blurRate;
				isIncreasing = false;
				return;
			}
			blurSize = blurSizeMax * totaltime / blurRate;
		}
		else
		{
			totaltime -= Time.deltaTime;
			if (totaltime <= 0)
			{
				isIncreasing = true;
				totaltime = 0;
				curBlurIndex++;
				if (curBlurIndex >= parameter.Length)
				{
					curBlurIndex = 0;
				}
				blurSizeMax = parameter[curBlurIndex].mblurMaxSize;
				blurRate = parameter[curBlurIndex].mblurSpeed;
				return;
			}
			blurSize = blurSizeMax * totaltime / blurRate;
		}
	}

	public void ResetParameter()
    {
		blurSize = 0;
		isIncreasing = true;
		curBlurIndex = 0;
		blurSizeMax = parameter[curBlurIndex].mblurMaxSize;
		blurRate = parameter[curBlurIndex].mblurSpeed;
		totaltime = 0;
	}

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
	/// Same pass sequence as a fast blur: pass 0 downsamples, then passes 1 and 2 per iteration
	/// with offsets growing by 1, even when blurSize is 0.
	/// </summary>
	void Blur(RenderTexture source, RenderTexture destination)
	{
		if (!CheckMaterial())
		{
			return;
		}
		float widthMod = 1.0f / (1.0f * (1 << downsample));
		m_BlurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));
		source.filterMode = FilterMode.Bilinear;
		var renderWidth = source.width >> downsample;
		var renderHeight = source.height >> downsample;
		// downsample
		RenderTexture renderBuffer = RenderTexture.GetTemporary(renderWidth, renderHeight, 0, source.format);
		renderBuffer.name = "CameraTrick1";
		renderBuffer.filterMode = FilterMode.Bilinear;
		Graphics.Blit(source, renderBuffer, m_BlurMaterial, 0);
		for (int i = 0; i < blurIterations; i++)
		{
			float iterationOffs = (i * 1.0f);
			m_BlurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));
			// vertical blur
			RenderTexture renderBuffer2 = RenderTexture.GetTemporary(renderWidth, renderHeight, 0, source.format);
			renderBuffer2.name = "CameraTrick2";
			renderBuffer2.filterMode = FilterMode.Bilinear;
			Graphics.Blit(renderBuffer, renderBuffer2, m_BlurMaterial, 1);
			RenderTexture.ReleaseTemporary(renderBuffer);
			renderBuffer = renderBuffer2;
			// horizontal blur
			renderBuffer2 = RenderTexture.GetTemporary(renderWidth, renderHeight, 0, source.format);
			renderBuffer2.name = "CameraTrick3";
			renderBuffer2.filterMode = FilterMode.Bilinear;
			Graphics.Blit(renderBuffer, renderBuffer2, m_BlurMaterial, 2);
			RenderTexture.ReleaseTemporary(renderBuffer);
			renderBuffer = renderBuffer2;
		}
		Graphics.Blit(renderBuffer, destination);
		RenderTexture.ReleaseTemporary(renderBuffer);
	}

}
