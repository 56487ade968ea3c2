/*
 * Blends scene lighting toward inspector targets over totalTime seconds. Start launches one
 * coroutine, which first captures the current sun intensity, the skybox exposure and tint, the fog
 * settings, the HighFog range and the tint of a named skybox renderer's material. Each frame it
 * then maps elapsed time through curve and lerps every setting from its captured value to its
 * target. When restore is set, OnDisable writes the captured values back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class XSWeather : MonoBehaviour
{
	public float totalTime = 2;								//总时间

	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);//补间曲线 

	public float sumIntensity;								//sun 强度 

	private float oldSumIntensity;

	public float skyExposure = 0.2f;						//skybox Exposure

	private float oldskyExposure;

	public Color skyColor = Color.white;					//skybox tint 

	private Color oldskyTint = Color.white;

	private static int ShaderExposure = Shader.PropertyToID("_Exposure");

	private static int ShaderTint = Shader.PropertyToID("_Tint");

	private static int ShaderTintColor = Shader.PropertyToID("_TintColor");

	public Color oldSykColor = Color.white;					//后期 syk2 材质的 tint 颜色修改

	private Color oldSyk2TintColor = Color.white;

	private Material oldSyk2Material;

	public bool sysFogChange = false;						//场景使用系统fog 

	public Vector2 sysFog = Vector2.zero;

	public Color sysFogColor = Color.white;					//fog Exponential 模式使用

	private Vector2 oldsysFogValue;

	private Color oldfogColor;

	public bool heightFogChange = false;					//系统没有完美的 fog 效果 使用 HighFog 插件

	public Vector2 heightFog = Vector2.zero;

	public Vector2 oldhightFogValue = Vector2.zero;

	public bool restore = false;							//结束后是否恢复

	void Start()
	{
		StartCoroutine(UpdateTime());
	}

	IEnumerator UpdateTime()
	{
		var startime = Time.time;

		// These defaults are used when there is no sun or suitable skybox, so the lerps still have
		// a start value.
		oldSumIntensity = 1;

		if (RenderSettings.sun)
		{
			oldSumIntensity = RenderSettings.sun.intensity;
		}

		oldskyExposure = 1f;

		oldskyTint = Color.white;

		var skyMat = RenderSettings.skybox;

		if (skyMat && skyMat.HasProperty(ShaderExposure) && skyMat.HasProperty(ShaderTint))
		{
			skyMat = RenderSettings.skybox;

			oldskyExposure = skyMat.GetFloat(ShaderExposure);

			oldskyTint = skyMat.GetColor(ShaderTint);

		}
		else
		{
			// The material is cleared so the loop never writes to a skybox that lacks _Exposure or
			// _Tint.
			skyMat = null;
		}

		oldfogColor = RenderSettings.fogColor;

		oldsysFogValue = new Vector2(RenderSettings.fogStartDistance, RenderSettings.fogEndDistance);

		var hFog = HighFog.Insatnce;

		// The HighFog range is captured only while both fields are non-positive, so a positive
		// inspector value becomes the starting range instead.
		if (hFog && oldhightFogValue.x <= 0 && oldhightFogValue.y <= 0)
		{
			oldhightFogValue = new Vector2();

			oldhightFogValue.Set(hFog.start, hFog.end);
		}

		if (null != XSInterface.gameInterface)
		{
			//可能需要游戏提供方法 游戏场景暂时天空盒名字节点名"Background/skybox"
			var obj = XSInterface.gameInterface.FindXSceneObject(typeof(Renderer), "Background/skybox") as Renderer;

			if (obj && obj.sharedMaterial)
			{
				// This is a shared material, so tint changes reach every renderer that uses it.
				oldSyk2Material = obj.sharedMaterial;

				if (oldSyk2Material.HasProperty(ShaderTintColor))
				{
					oldSyk2TintColor = oldSyk2Material.GetColor(ShaderTintColor);
				}
			}
		}

		while (true)
		{
			// Example: with totalTime 2 and the default linear curve, 1 second in gives k 0.5, so
			// a sun going from 1 to 0.4 is at 0.7. Mathf.Lerp and Color.Lerp clamp k to the range
			// 0 to 1.
			var k = curve.Evaluate((Time.time - startime) / totalTime);

			if (RenderSettings.sun)
			{
				RenderSettings.sun.intensity = Mathf.Lerp(oldSumIntensity, sumIntensity, k);
			}

			if (skyMat)
			{
				skyMat.SetFloat(ShaderExposure, Mathf.Lerp(oldskyExposure, skyExposure, k));

				skyMat.SetColor(ShaderTint, Color.Lerp(oldskyTint, skyColor, k));
			}

			if (oldSyk2Material && oldSyk2Material.HasProperty(ShaderTintColor))
			{
				oldSyk2Material.SetColor(ShaderTintColor, Color.Lerp(oldSyk2TintColor, oldSykColor, k));
			}

			if (sysFogChange)
			{
				RenderSettings.fogColor = Color.Lerp(oldfogColor, sysFogColor, k);

				RenderSettings.fogStartDistance = Mathf.Lerp(oldsysFogValue.x, sysFog.x, k);

				RenderSettings.fogEndDistance = Mathf.Lerp(oldsysFogValue.y, sysFog.y, k);
			}

			if (heightFogChange && hFog)
			{
				hFog.start = Mathf.Lerp(oldhightFogValue.x, heightFog.x, k);

				hFog.end = Mathf.Lerp(oldhightFogValue.y, heightFog.y, k);
			}

			// The coroutine ends only once the curve reaches 1, so a curve that stays below 1
			// keeps writing every frame.
			if (k >= 1)
			{
				yield break;
			}

			yield return 0;
		}
	}

	void OnDisable()
	{
		if (restore)
		{
			StopAllCoroutines();

			var hFog = HighFog.Insatnce;

			if (hFog)
			{
				hFog.start = oldhightFogValue.x;

				hFog.end = oldhightFogValue.y;
			}

			if (RenderSettings.sun)
			{
				RenderSettings.sun.intensity = oldSumIntensity;
			}

			// Fog color and distances are restored even if sysFogChange was off, and HighFog is
			// restored whatever heightFogChange was.
			RenderSettings.fogColor = oldfogColor;

			RenderSettings.fogStartDistance = oldsysFogValue.x;

			RenderSettings.fogEndDistance = oldsysFogValue.y;

			var obj = RenderSettings.skybox;

			if (obj && obj.HasProperty(ShaderExposure) && obj.HasProperty(ShaderTint))
			{
				obj.SetFloat(ShaderExposure, oldskyExposure);

				obj.SetColor(ShaderTint, oldskyTint);
			}

			if (oldSyk2Material && oldSyk2Material.HasProperty(ShaderTintColor))
			{
				oldSyk2Material.SetColor(ShaderTintColor, oldSyk2TintColor);
			}
		}
	}
}
