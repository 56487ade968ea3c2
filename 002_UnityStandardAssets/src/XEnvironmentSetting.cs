/*
 * Drives scene-wide fog, environment colour, sun light, sky and extra materials from a list of
 * day/night and weather presets. Start snapshots the scene's starting values and copies their
 * materials into defaultParameter, and ChangeCheckEnvParameter picks the target preset into
 * toParameter. Each Update pushes the global shader values, blends the live values toward
 * toParameter and runs the weather fade. That fade lowers weatherFadeValue, then switches shader
 * keywords and re-picks the preset. Area calls can override fog values and colours while the
 * weather is NONE. OnDestroy copies the snapshot back into the assigned materials.
 */
using UnityEngine;
using System;
using UnityEngine.Rendering.PostProcessing;

public class XEnvironmentSetting : MonoBehaviour
{
    /// <summary>
    /// Looked up once with Shader.Find into the static shaders array. The array is used only to
    /// apply maximumLOD when materialQuality changes.
    /// </summary>
    public static string[] shadersName = { "X_Shader/B_Scene/Light BlinnPhong RSKY Weather Wind",
                                         "X_Shader/B_Scene/Light BlinnPhong RSKY Weather Mega",
                                         "X_Shader/B_Scene/Light BlinnPhong RSKY Weather",
                                         "X_Shader/B_Scene/Light BlinnPhong RSKY",
                                         "X_Shader/B_Scene/Light BlinnPhong RMC",
                                         "X_Shader/B_Scene/Light BlinnPhong",
                                         "X_Shader/B_Scene/Light BlinnPhong Terrain",
                                         "X_Shader/B_Scene/Light BlinnPhong Terrain Weather",
                                         "X_Shader/B_Scene/wate02",
                                         "X_Shader/B_Scene/Cloud Parallax",
    };
    /// <summary>
    /// Static and shared by all instances. It stays null until the first Start fills it, and
    /// entries whose shader is not found stay null.
    /// </summary>
    public static Shader[] shaders;

    /// <summary>
    /// Property IDs are cached once so the per-frame SetGlobal calls avoid string lookups.
    /// </summary>
    private static int _HFogStartID = Shader.PropertyToID("_HFogStart");
    private static int _HFogEndID = Shader.PropertyToID("_HFogEnd");
    private static int _HFogColor = Shader.PropertyToID("_HFogColor");
    private static int _XEnvColor = Shader.PropertyToID("_XEnvColor");
    private static int _lFogID = Shader.PropertyToID("_lFogPower");
    private static int _XPOINT_LIGHT_POS0 = Shader.PropertyToID("_XPOINT_LIGHT_POS0");
    private static int _XPOINT_LIGHT_COLOR0 = Shader.PropertyToID("_XPOINT_LIGHT_COLOR0");
    private static int X_GLOBAL_XWEATHER_FADE = Shader.PropertyToID("X_GLOBAL_XWEATHER_FADE");
    public float hfogStart = 0.1f;
    public float hfogEnd = 0.1f;
    public Color hfogColor = Color.white;
    public Color envColor = Color.white;
    public float weatherFadeSpeed = 3f;
    public Material skyboxMaterial;
    public Material[] otherMaterials;
    public Light sunSource;
    [Range(0f, 1f)]
    public float lfogPower;
    public DayandNightType dayandNightType;
    /// <summary>
    /// The m_Last fields are compared each frame to detect changes made from the inspector or other
    /// scripts.
    /// </summary>
    private DayandNightType m_LastdayandNightType = DayandNightType.Day;
    public WeatherType weatherType;
    /// <summary>
    /// Starts at NONE, so a component that begins with any other weatherType runs the
    /// fade-and-switch on its first Update.
    /// </summary>
    private WeatherType m_LastWeatherType = WeatherType.NONE;
    [Range(0f, 1f)]
    public float weatherFadeValue;
    public MaterialQuality materialQuality = MaterialQuality.HIGH;
    /// <summary>
    /// Starts at HIGH, so shader LODs are only written once the quality first differs from HIGH.
    /// </summary>
    private MaterialQuality m_LastmaterialQuality = MaterialQuality.HIGH;
    public ObjectActive[] obejctActives;
    public BloomParameter bloomParameter = new BloomParameter();
    public WeatherDayandnight[] parameter = new WeatherDayandnight[1];
    /// <summary>
    /// 区域中间体，用于存放特殊区域数据
    /// </summary>
    private WeatherDayandnight areaParameter = new WeatherDayandnight();
    [System.NonSerialized, HideInInspector]
    public WeatherDayandnight toParameter;
    [System.NonSerialized, HideInInspector]
    public WeatherDayandnight defaultParameter;
    private bool isUseAreaParameter = false;
    private bool isUseAreaColorParameter = false;

    public static XEnvironmentSetting current;

    private void Start()
    {
        if (shaders == null)
        {
            InitShaders();
        }
        defaultParameter = new WeatherDayandnight();
        if (skyboxMaterial)
        {
            // A copy is stored because skyboxMaterial itself is lerped in place later; the copy
            // keeps the starting properties.
            defaultParameter.skyboxMaterial = new Material(skyboxMaterial);
        }
        if (otherMaterials != null && otherMaterials.Length > 0)
        {
            defaultParameter.otherMaterials = new Material[otherMaterials.Length];
            for (int i = 0; i < otherMaterials.Length; i++)
            {
                Material tempMaterial = null;
                if (otherMaterials[i])
                {
                    tempMaterial = new Material(otherMaterials[i]);
                }
                defaultParameter.otherMaterials[i] = tempMaterial;
            }
        }
        if (sunSource)
        {
            defaultParameter.sunColor = sunSource.color;
            defaultParameter.sunIntensity = sunSource.intensity;
        }
        defaultParameter.hfogColor = hfogColor;
        defaultParameter.hfogStart = hfogStart;
        defaultParameter.hfogEnd = hfogEnd;
        defaultParameter.lfogColor = RenderSettings.fogColor;
        defaultParameter.lfogStart = RenderSettings.fogStartDistance;
        defaultParameter.lfogEnd = RenderSettings.fogEndDistance;
        defaultParameter.envColor = envColor;
        // Arrays and class instances are stored by reference, so the snapshot shares these objects
        // rather than copying them.
        defaultParameter.obejctActives = obejctActives;
        defaultParameter.bloomParameter = bloomParameter;
        defaultParameter.lfogPower = lfogPower;
        // Runs after the snapshot is filled because defaultParameter is its last fallback.
        ChangeCheckEnvParameter();
        // Each preset's materials are replaced with copies. toParameter still points at the same
        // preset object, so it sees the copies.
        for (int i = 0; i < parameter.Length; i++)
        {
            if (parameter[i].skyboxMaterial)
            {
                parameter[i].skyboxMaterial = new Material(parameter[i].skyboxMaterial);
            }
            if (parameter[i].otherMaterials != null && parameter[i].otherMaterials.Length > 0)
            {
                for (int j = 0; j < parameter[i].otherMaterials.Length; j++)
                {
                    if (parameter[i].otherMaterials[j] != null)
                    {
                        parameter[i].otherMaterials[j] = new Material(parameter[i].otherMaterials[j]);
                    }
                }
            }
        }
        // Applies the component's own activation list once at start; presets' lists are applied
        // every frame in EnvParameterUpdate.
        if (obejctActives != null && obejctActives.Length > 0)
        {
            foreach (var item in obejctActives)
            {
                if (item.gameObject)
                {
                    item.gameObject.SetActive(item.active);
                }
            }
        }
    }

    private void InitShaders()
    {
        shaders = new Shader[shadersName.Length];
        for (int i = 0; i < shadersName.Length; i++)
        {
            shaders[i] = Shader.Find(shadersName[i]);
        }
    }

    private void OnEnable()
    {
        current = this;
    }

    private void Update()
    {
        // Keeps start at or below end. Example: start 5, end 3 gives start = min(5,3) = 3, then
        // end = max(3,3) = 3.
        hfogStart = Mathf.Min(hfogStart, hfogEnd);
        hfogEnd = Mathf.Max(hfogStart, hfogEnd);
        Shader.SetGlobalFloat(_HFogStartID, hfogStart);
        Shader.SetGlobalFloat(_HFogEndID, hfogEnd);
        Shader.SetGlobalColor(_HFogColor, hfogColor);
        Shader.SetGlobalColor(_XEnvColor, envColor);
        Shader.SetGlobalFloat(_lFogID, lfogPower);
        // Blending runs before the weather fade, and the fade value is published only after
        // OnWeatherUpdate has clamped it.
        EnvParameterUpdate();
        OnWeatherUpdate();
        MaterialQualityUpdate();
        Shader.SetGlobalFloat(X_GLOBAL_XWEATHER_FADE, weatherFadeValue);
    }

    /// <summary>
    /// On a weather change, weatherFadeValue falls at five times the current preset's speed. Once
    /// it reaches zero, or at once if the speed is 0, the keywords switch, the preset is re-picked
    /// and the type is recorded. With a speed of 3 and a 0.02 s frame, it drops 0.3 per frame, so a
    /// full fade-out takes 4 frames. It then rises 0.06 per frame, about 17 frames, but only while
    /// the weather is not NONE.
    /// </summary>
    private void OnWeatherUpdate()
    {
        if (toParameter == null)
        {
            return;
        }
        if (m_LastWeatherType != weatherType)
        {
            if (toParameter.weatherChangeSpeed > 0)
            {
                weatherFadeValue -= Time.deltaTime * toParameter.weatherChangeSpeed * 5f;
            }
            // Uses the outgoing preset's speed, since toParameter is re-picked only inside this
            // branch.
            if ((0f >= weatherFadeValue) || toParameter.weatherChangeSpeed == 0f)
            {
                // 切换不需要渐进或强制改变天气的时候
                if (weatherType == WeatherType.NONE)
                {
                    Shader.DisableKeyword("_WEATHER_SNOW");
                    Shader.DisableKeyword("_WEATHER_WETNESS");
                }
                else if (weatherType == WeatherType.WATER || weatherType == WeatherType.WATER2 || weatherType == WeatherType.WATER3)
                {
                    Shader.DisableKeyword("_WEATHER_SNOW");
                    Shader.EnableKeyword("_WEATHER_WETNESS");
                }
                else if (weatherType == WeatherType.SNOW)
                {
                    Shader.DisableKeyword("_WEATHER_WETNESS");
                    Shader.EnableKeyword("_WEATHER_SNOW");
                }
                ChangeCheckEnvParameter();
                m_LastWeatherType = weatherType;
            }
        }
        else if (toParameter.weatherChangeSpeed > 0)
        {
            if(weatherType != WeatherType.NONE)
            {
                weatherFadeValue += Time.deltaTime * toParameter.weatherChangeSpeed;
            }
        }
        weatherFadeValue = Mathf.Clamp01(weatherFadeValue);
    }

    /// <summary>
    /// Maps HIGH, MID and LOW to a maximumLOD of 300, 200 and 100 on every shader that was found.
    /// </summary>
    private void MaterialQualityUpdate()
    {
        if (materialQuality == m_LastmaterialQuality)
        {
            return;
        }
        int lod = 300;
        if (materialQuality == MaterialQuality.MID)
        {
            lod = 200;
        }
        else if (materialQuality == MaterialQuality.LOW)
        {
            lod = 100;
        }
        if(shaders != null)
        {
            foreach (var item in shaders)
            {
                if (item)
                {
                    item.maximumLOD = lod;
                }
            }
        }
        m_LastmaterialQuality = materialQuality;
    }

    /// <summary>
    /// A day/night change re-picks the preset immediately with no fade. Each value then moves a
    /// fraction deltaTime × weatherFadeSpeed of its remaining gap per frame. With a speed of 3 and
    /// a 0.02 s frame that is 6% per frame, and a factor above 1 is clamped by Lerp.
    /// </summary>
    private void EnvParameterUpdate()
    {
        if (m_LastdayandNightType != dayandNightType)
        {
            ChangeCheckEnvParameter();
            m_LastdayandNightType = dayandNightType;
        }
        if (toParameter == null)
        {
            return;
        }
        float weatherChangeSpeed = Time.deltaTime * weatherFadeSpeed;
        if (sunSource)
        {
            sunSource.color = Color.Lerp(sunSource.color, toParameter.sunColor, weatherChangeSpeed);
            sunSource.intensity = Mathf.Lerp(sunSource.intensity, toParameter.sunIntensity, weatherChangeSpeed);
        }
        // Area overrides apply only while the weather is NONE. Colours check
        // isUseAreaColorParameter, and distances and power check isUseAreaParameter.
        hfogColor = Color.Lerp(hfogColor, (weatherType == WeatherType.NONE && isUseAreaColorParameter) ? areaParameter.hfogColor : toParameter.hfogColor, weatherChangeSpeed);
        hfogStart = Mathf.Lerp(hfogStart, (weatherType == WeatherType.NONE && isUseAreaParameter) ? areaParameter.hfogStart : toParameter.hfogStart, weatherChangeSpeed);
        hfogEnd = Mathf.Lerp(hfogEnd, (weatherType == WeatherType.NONE && isUseAreaParameter) ? areaParameter.hfogEnd : toParameter.hfogEnd, weatherChangeSpeed);
        lfogPower = Mathf.Lerp(lfogPower, (weatherType == WeatherType.NONE && isUseAreaParameter) ? areaParameter.lfogPower : toParameter.lfogPower, weatherChangeSpeed);
        if (toParameter.skyboxMaterial && skyboxMaterial)
        {
            // The assigned material is lerped in place, using itself as the start, toward the
            // preset's copy.
            skyboxMaterial.Lerp(skyboxMaterial, toParameter.skyboxMaterial, weatherChangeSpeed);
        }
        // Blended only when both arrays have the same length, pairing materials by index.
        if (otherMaterials != null && toParameter.otherMaterials != null && otherMaterials.Length == toParameter.otherMaterials.Length)
        {
            for (int i = 0; i < otherMaterials.Length; i++)
            {
                if ((otherMaterials[i] != null) && (toParameter.otherMaterials[i] != null))
                {
                    otherMaterials[i].Lerp(otherMaterials[i], toParameter.otherMaterials[i], weatherChangeSpeed);
                }
            }
        }
        // Activation is not faded; objects switch as soon as their state differs from the preset.
        if (toParameter.obejctActives != null && toParameter.obejctActives.Length > 0)
        {
            foreach (var item in toParameter.obejctActives)
            {
                if (item.gameObject && item.gameObject.activeInHierarchy != item.active)
                {
                    item.gameObject.SetActive(item.active);
                }
            }
        }
        RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, (weatherType == WeatherType.NONE && isUseAreaColorParameter) ? areaParameter.lfogColor : toParameter.lfogColor, weatherChangeSpeed);
        RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, (weatherType == WeatherType.NONE && isUseAreaParameter) ? areaParameter.lfogStart : toParameter.lfogStart, weatherChangeSpeed);
        RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, (weatherType == WeatherType.NONE && isUseAreaParameter) ? areaParameter.lfogEnd : toParameter.lfogEnd, weatherChangeSpeed);
        envColor = Color.Lerp(envColor, (weatherType == WeatherType.NONE && isUseAreaColorParameter) ? areaParameter.envColor : toParameter.envColor, weatherChangeSpeed);
    }

    /// <summary>
    /// Picks the first preset matching both day/night and weather, then the first matching
    /// day/night only, then defaultParameter. Example: Night with SNOW against presets [Night+NONE,
    /// Day+SNOW] gives Night+NONE.
    /// </summary>
    private void ChangeCheckEnvParameter()
    {
        toParameter = null;
        if (parameter == null || parameter.Length < 1)
        {
            return;
        }
        foreach (var item in parameter)
        {
            if (item.dayandNightType == dayandNightType && item.weatherType == weatherType)
            {
                toParameter = item;
                break;
            }
        }
        if (toParameter == null)
        {
            foreach (var item in parameter)
            {
                if (item.dayandNightType == dayandNightType)
                {
                    toParameter = item;
                    break;
                }
            }
        }
        if (toParameter == null)
        {
            toParameter = defaultParameter;
        }
    }
    /// <summary>
    /// 获得当前镜子区域实际应在的颜色，用于区域镜子的对于环境色的补色系数获得
    /// </summary>
    public Color GetCurColor()
    {
        // Returns the target colour, not the current blended envColor. The blended value is
        // returned only when no target preset exists.
        if (areaParameter != null && toParameter != null)
        {
            if (weatherType != WeatherType.NONE || !isUseAreaColorParameter)
            {
                return toParameter.envColor;
            }
            else
            {
                return areaParameter.envColor;
            }
        }
        else
        {
            return envColor;
        }
    }
    /// <summary>
    /// 设置区域雾体
    /// </summary>
    public void SetAreaParameter(float plfogStart, float plfogEnd, float phfogStart, float phfogEnd, bool isInArea)
    {
        areaParameter.lfogStart = plfogStart;
        areaParameter.lfogEnd = plfogEnd;
        areaParameter.hfogStart = phfogStart;
        areaParameter.hfogEnd = phfogEnd;
        isUseAreaParameter = isInArea;
    }
    /// <summary>
    /// 设置区域颜色体
    /// </summary>
    public void SetAreaColorParameter(bool useColor, Color plfogColor, Color hfogColor, Color envColor)
    {
        isUseAreaColorParameter = useColor;
        areaParameter.lfogColor = plfogColor;
        areaParameter.hfogColor = hfogColor;
        areaParameter.envColor = envColor;
    }

    /// <summary>
    /// 获得当前天气
    /// </summary>
    public int GetCurWeatherType()
    {
        // Returns the enum's underlying value, for example SNOW gives 2.
        return (int)weatherType;
    }
    /// <summary>
    /// 获得当前白天黑夜
    /// </summary>
    public int GetCurDayandNightType()
    {
        return (int)dayandNightType;
    }

    /// <summary>
    /// The getters expose these numeric values, so the numbering is part of the public results.
    /// </summary>
    public enum MaterialQuality
    {
        LOW = 0,
        MID = 1,
        HIGH = 2,
    }

    public enum DayandNightType
    {
        Day = 0,
        Night = 1,
        Nightfall = 2,
        Water = 3,
    }

    public enum WeatherType
    {
        NONE = 0,
        WATER = 1,
        SNOW = 2,
        WATER2 = 3,
        WATER3 = 4
    }

    [Serializable]
    public class ObjectActive
    {
        public GameObject gameObject;
        public bool active;
    }
    [Serializable]
    public class BloomParameter
    {
        [Tooltip("当前场景或当前天气是否启用柔光")] public bool actived = false;
        [Tooltip("当前天气是否覆盖默认柔光参数")] public bool parActived = false;
        [Range(0.0f, 1.5f)] public float threshold = 0.1f;
        [Range(0f, 2.5f)] public float intensity = 0.9f;
        [Range(0f, 5.5f)] public float blurSize = 3f;
        [Range(0f, 3f)] public int blurIterations = 1;
        public bool tonemappingEnabled = true;
        public Vector3 tonemapping = new Vector3(2.0f, -0.1f, 0.35f);
    }
    [Serializable]
    public class WeatherDayandnight
    {
        public ObjectActive[] obejctActives;
        public DayandNightType dayandNightType;
        public WeatherType weatherType;
        public Material skyboxMaterial;
        public Material[] otherMaterials;
        [Range(0f, 1f)]
        public float lfogPower;
        public PostProcessProfile ppv2;
        /// <summary>
        /// 柔光覆盖
        /// </summary>
        public BloomParameter bloomParameter;

        /// <summary>
        /// Per-preset fade speed for weather changes. A value of 0 switches weather instantly.
        /// </summary>
        public float weatherChangeSpeed = 3f;
        public Color sunColor = Color.white;
        public float sunIntensity = 1f;
        public float hfogStart = 0.1f;
        public float hfogEnd = 0.1f;
        public Color hfogColor = Color.white;
        public float lfogStart = 0.1f;
        public float lfogEnd = 0.1f;
        public Color lfogColor = Color.white;
        public Color envColor = Color.white;
    }

    private void OnDisable()
    {
        // Clears the static reference only if it still points here, so another enabled instance's
        // registration is kept.
        if (current == this)
        {
            current = null;
        }
        Color color = hfogColor;
        // The fog colour keeps its RGB, but alpha 0 is published, and the environment colour is
        // reset to white.
        color.a = 0f;
        Shader.SetGlobalColor(_HFogColor, color);
        Shader.SetGlobalColor(_XEnvColor, Color.white);
        Shader.SetGlobalFloat(_lFogID, 0);
        // Resetting this makes re-enabling with any non-NONE weather run the fade and keyword
        // switch again.
        m_LastWeatherType = WeatherType.NONE;
    }

    private void OnDestroy()
    {
        // Copies the Start snapshot back into the assigned materials, undoing the in-place lerps.
        if (skyboxMaterial && defaultParameter != null && defaultParameter.skyboxMaterial)
        {
            skyboxMaterial.CopyPropertiesFromMaterial(defaultParameter.skyboxMaterial);
        }
        if (otherMaterials != null && defaultParameter != null && defaultParameter.otherMaterials != null)
        {
            // The index follows otherMaterials, and the snapshot array was sized from the same
            // array at Start.
            for (int i = 0; i < otherMaterials.Length; i++)
            {
                if (otherMaterials[i] && defaultParameter.otherMaterials[i])
                {
                    otherMaterials[i].CopyPropertiesFromMaterial(defaultParameter.otherMaterials[i]);
                }
            }
        }
    }
}
