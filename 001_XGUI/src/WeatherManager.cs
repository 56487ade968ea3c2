/*
 * Switches the scene between default, wet and snowy looks. It does this by toggling global shader
 * keywords, setting the skybox exposure and the tint of a background skybox renderer, and writing
 * a global weather parameter vector. The enum SetWeather applies the end state at once through
 * OnChange. The int overload starts two coroutines that run side by side: one fades exposure and
 * tint over 20 seconds, and the other ramps the wet or snow channel of the vector over rainTime or
 * snowTime. SetSkylight only records state and reapplies the weather look.
 */
using UnityEngine;
using System.Collections;
using SelneRo.Scene;

public class WeatherManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last WeatherManager to wake is the one Instance returns.
	/// </summary>
	private static WeatherManager s_Instance;

	private Weather m_CurWeather = Weather.Default;
    private Weather m_LastWeather = Weather.Default;

    private Skylight m_CurSkylight = Skylight.Day;
    private Skylight m_LastSkylight = Skylight.Day;

    /// <summary>
    /// Maps normalized elapsed time to a blend weight in both coroutines. Each loop ends only once
    /// the curve returns 1 or more.
    /// </summary>
    public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public enum Weather { Default, Wetness, Snow }

    public enum Skylight { Day = 1, Night = 2}

    public float snowTime = 8f;
    public float rainTime = 4f;
    public static WeatherManager Instance
    {
        get { return s_Instance; }
    }

    public static string wetnessEffectName = "cj_xiayu_eff.prefab";
    public static string snowEffectName = "cj_xiaxue_eff.prefab";
    
    private static string s_ShaderKeyword_WEATHER_WETNESS = "_WEATHER_WETNESS";
    private static string s_ShaderKeyword_WEATHER_SNOW = "_WEATHER_SNOW";
    private static string s_ShaderID_Exposure = "_Exposure";

    private static string s_ShaderID_selnero_weatherParams  = "selnero_weatherParams";
    private static int ShaderTintColor = Shader.PropertyToID("_TintColor");

    private PrefabLoader m_CameraEffect;

    /// <summary>
    /// Clears both weather keywords so a new instance starts from the default look.
    /// </summary>
    private void Awake()
    {
        s_Instance = this;
        if (Shader.IsKeywordEnabled(s_ShaderKeyword_WEATHER_WETNESS))
            Shader.DisableKeyword(s_ShaderKeyword_WEATHER_WETNESS);
        if (Shader.IsKeywordEnabled(s_ShaderKeyword_WEATHER_SNOW))
            Shader.DisableKeyword(s_ShaderKeyword_WEATHER_SNOW);
    }

	public PrefabLoader cameraEffect
	{
		get
		{
			// Looked up once among the main camera's children, then cached.
			return m_CameraEffect ?? (m_CameraEffect = XCamera.mainCamera.GetComponentInChildren<PrefabLoader>());
		}
	}

	public void SetWeather(Weather weather)
    {
        m_LastWeather = m_CurWeather;
        m_CurWeather  = weather;
        OnChange();
    }

	/// <summary>
	/// Keywords switch immediately; only exposure and tint are faded.
	/// </summary>
	private IEnumerator SetWeatherEx(Weather weather)
	{
		m_LastWeather = m_CurWeather;
		m_CurWeather = weather;

		if (Shader.IsKeywordEnabled(s_ShaderKeyword_WEATHER_WETNESS))
			Shader.DisableKeyword(s_ShaderKeyword_WEATHER_WETNESS);
		if (Shader.IsKeywordEnabled(s_ShaderKeyword_WEATHER_SNOW))
			Shader.DisableKeyword(s_ShaderKeyword_WEATHER_SNOW);


		var skyMat = RenderSettings.skybox;
		if (m_CurWeather == Weather.Wetness)
		{
			Shader.EnableKeyword(s_ShaderKeyword_WEATHER_WETNESS);
		}
		else if (m_CurWeather == Weather.Snow)
		{
			Shader.EnableKeyword(s_ShaderKeyword_WEATHER_SNOW);
		}
		Material oldSyk2Material = null;
		Color fromColor = Color.black;
		if(XSInterface.gameInterface != null)
		{
			var rd2 =  XSInterface.gameInterface.FindXSceneObject(typeof(Renderer), "Background/skybox") as Renderer;
			if (rd2 && rd2.sharedMaterial)
			{
				oldSyk2Material = rd2.sharedMaterial;
				fromColor = oldSyk2Material.GetColor(ShaderTintColor);
			}
		}

        // Every weather other than Wetness, including Default and Snow, uses the second tint.
        Color toColor;
        if (m_CurWeather == Weather.Wetness)
			toColor = new Color(0.3f, 0.3f, 0.3f, 0.49f);
		else
			toColor = new Color(0.51f, 0.49f,0.49f, 0.49f);

		float stime = Time.time, totalTime = 20f;
		for (; ; )
		{
			// Exposure lerps from the value read this frame rather than a fixed start, so each
			// step closes part of the remaining gap. Tint lerps from the color captured before the
			// loop. With the default linear curve, t is 0.5 at 10 s.
			var t = curve.Evaluate((Time.time - stime) / totalTime);
			if(skyMat && skyMat.HasProperty(s_ShaderID_Exposure))
			{
				var last = skyMat.GetFloat(s_ShaderID_Exposure);
				var cur = 0f;
				if (m_CurWeather == Weather.Wetness)
				{
					cur = Mathf.Lerp(last, 0.432f, t);
				}
				else
				{
					cur = Mathf.Lerp(last, 0.7f, t);
				}
				skyMat.SetFloat(s_ShaderID_Exposure, cur);
			}

			if(oldSyk2Material != null && oldSyk2Material.HasProperty(ShaderTintColor))
				oldSyk2Material.SetColor(ShaderTintColor, Color.Lerp(fromColor, toColor, t));

			if (t >= 1f)
				break;
			yield return 0;
		}
	}

	public void SetWeather(int weather)
	{
		StartCoroutine(StartSetWeather(weather));
    }

	public bool IsWetness()
    {
        return m_CurWeather == Weather.Wetness;
    }

	/// <summary>
	/// Weather 1 (Wetness) uses rainTime; every other value, including 0 for Default, uses
	/// snowTime.
	/// </summary>
	private IEnumerator StartSetWeather(int weather)
	{
		// SetWeatherEx runs up to its first yield inside StartCoroutine, so m_CurWeather is
		// already updated when the loop below reads it.
		StartCoroutine(SetWeatherEx((Weather)weather));
		// All four channels start at 0.01. Only x or y is then raised from 0.1 toward 1, so
		// Default leaves the vector at 0.01 throughout. For example, with rainTime 4, after 2 s t
		// is 0.5 and x becomes 0.55.
		Vector4 weatherParams = new Vector4(0.01f, 0.01f, 0.01f, 0.01f);
		Shader.SetGlobalVector(s_ShaderID_selnero_weatherParams, weatherParams);
		float stime = Time.time;
		var totalTime = weather == 1 ? rainTime : snowTime;
		for (; ; )
		{
			var t = curve.Evaluate((Time.time - stime) /  totalTime);
			var cur = Mathf.Lerp(0.1f, 1f, t);
			if (m_CurWeather == Weather.Wetness)
				weatherParams.x = cur;

			if (m_CurWeather == Weather.Snow)
				weatherParams.y = cur;

			Shader.SetGlobalVector(s_ShaderID_selnero_weatherParams, weatherParams);

			if (t >= 1f)
				break;
			yield return 0;
		}
	}

    /// <summary>
    /// OnChange reads only the weather, so this call reapplies the current weather look.
    /// </summary>
    public void SetSkylight(Skylight skylight)
    {
        m_LastSkylight = m_CurSkylight;
        m_CurSkylight = skylight;
        OnChange();

    }

	
    /// <summary>
    /// Applies the final look of the current weather in one step, using the same exposure and tint
    /// targets as SetWeatherEx. It clears both keywords first, then enables at most one.
    /// </summary>
    private void OnChange()
    {
		if (Shader.IsKeywordEnabled(s_ShaderKeyword_WEATHER_WETNESS))
			Shader.DisableKeyword(s_ShaderKeyword_WEATHER_WETNESS);
		if (Shader.IsKeywordEnabled(s_ShaderKeyword_WEATHER_SNOW))
			Shader.DisableKeyword(s_ShaderKeyword_WEATHER_SNOW);

        var material = RenderSettings.skybox;
        if(material && material.HasProperty(s_ShaderID_Exposure))
        {
            if (m_CurWeather == Weather.Wetness)
                material.SetFloat(s_ShaderID_Exposure, 0.432f);
            else
                material.SetFloat(s_ShaderID_Exposure, 0.7f);
        }

        if(XSInterface.gameInterface != null)
        {
            var rd2 =  XSInterface.gameInterface.FindXSceneObject(typeof(Renderer), "Background/skybox") as Renderer;
            if (rd2 && rd2.sharedMaterial)
            {
                Material material2 = rd2.sharedMaterial;
                if(material2.HasProperty(ShaderTintColor))
                {
                    if (m_CurWeather == Weather.Wetness)
                        material2.SetColor(ShaderTintColor, new Color(0.3f, 0.3f, 0.3f, 0.49f));
                    else
                        material2.SetColor(ShaderTintColor, new Color(0.51f, 0.49f,0.49f, 0.49f));
                }
            }
        }
        

        if (m_CurWeather == Weather.Wetness)
            Shader.EnableKeyword(s_ShaderKeyword_WEATHER_WETNESS);
        else if (m_CurWeather == Weather.Snow)
        {
            Shader.EnableKeyword(s_ShaderKeyword_WEATHER_SNOW);
        }
    }

    void ChangeCameraEffect()
    {
        // Default weather leaves the name empty.
        string name = string.Empty;
        
        if (m_CurWeather == Weather.Wetness)
            name = wetnessEffectName;
        else if (m_CurWeather == Weather.Snow)
        {
            name = snowEffectName;
        }

        Vector3 pos = new Vector3();
        // With no focus target, the position sampled is the origin.
        if(ETBoundAgent.focusTarget != null)
            pos = ETBoundAgent.focusTarget.position;
        
        string regionName = SelneRo.Scene.SceneUtil.GetPointNavAreaName(pos.x, pos.y, pos.z);
        // Inside an area named Indoor the name goes to lastAssetName; elsewhere it goes to
        // assetName.
        if (regionName == "Indoor")
        {
            cameraEffect.lastAssetName = name;
        }
        else
        {
            cameraEffect.assetName = name;
        }
    }
}
