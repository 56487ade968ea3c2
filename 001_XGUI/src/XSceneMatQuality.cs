using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class XSceneMatQuality : MonoBehaviour
{
    public enum MaterialQuality
    {
        None,
        Low,
        Mid,
        Hih,
    }
	private Dictionary<Material, List<Renderer>> m_AllMaterial = null;
    private MaterialQuality m_MaterialQuality = MaterialQuality.None;
    public MaterialQuality materialQuality
    {
        get {
            return m_MaterialQuality;
        }
        set {
            if(m_MaterialQuality == value) {
               return;
            }
            m_MaterialQuality = value;
            UpdateMaterial();
        }
    }
    
    private XStreamScene m_XStreamScene;
    public int memorySize = 2 * 1024; // 2G
    void Start ()
    {
        var water = gameObject.GetComponentsInChildren<UnityStandardAssets.Water.WaterBase>();
        foreach(var w in water)
        {
            var quality = w.gameObject.TryGetComponent<WaterQuality>();
        }

        var water2 = gameObject.GetComponentsInChildren<UnityStandardAssets.Water.Water>();
        foreach(var w in water2)
        {
            var quality = w.gameObject.TryGetComponent<WaterQuality>();
        }

        m_XStreamScene = gameObject.GetComponent<XStreamScene>();
        QualityManager.onChange += OnQualityChange;
        SetManagerQuality(QualityManager.currentLevel);

        var terrains = gameObject.GetComponentsInChildren<Terrain>();
        for(int i = 0; i < terrains.Length; ++i){
            var terrain = terrains[i];
            terrain.heightmapPixelError = 200f;
            terrain.drawTreesAndFoliage = false;

            if(terrain.terrainData){
                terrain.terrainData.baseMapResolution = 16;
            }
        }
    }
    void OnQualityChange(QualityManager.QualityLevel last, QualityManager.QualityLevel cur)
    {
        SetManagerQuality(cur);
    }
    public void SetManagerQuality(QualityManager.QualityLevel level)
    {
        if(SystemInfo.systemMemorySize <= memorySize)
        {
            level = QualityManager.GetCustomQuality(XScene.GLOBAL_SCENE_MAT_QUALITY, level);
            if(level == QualityManager.QualityLevel.Low || level == QualityManager.QualityLevel.SLow)
            {
                materialQuality = MaterialQuality.Low;
            }
            else if(level == QualityManager.QualityLevel.High || level == QualityManager.QualityLevel.Shigh)
            {
                materialQuality = MaterialQuality.Hih;
            }
            else
            {
                materialQuality = MaterialQuality.Mid;
            }
            if(m_XStreamScene)
            {
                m_XStreamScene.currentLoadLevel = XStreamScene.LoadLevel.Lowest;
		    }
        }
        else
        {
            level = QualityManager.GetCustomQuality(XScene.GLOBAL_SCENE_MAT_QUALITY, level);
            if(level == QualityManager.QualityLevel.Low || level == QualityManager.QualityLevel.SLow)
            {
                materialQuality = MaterialQuality.Low;
                if(m_XStreamScene)
                {
                    m_XStreamScene.currentLoadLevel = XStreamScene.LoadLevel.Lowest;
                }
            }
            else if(level == QualityManager.QualityLevel.High || level == QualityManager.QualityLevel.Shigh)
            {
                materialQuality = MaterialQuality.Hih;
                if(m_XStreamScene)
                {
                    m_XStreamScene.currentLoadLevel = XStreamScene.LoadLevel.High;
                }
            }
            else
            {
                materialQuality = MaterialQuality.Mid;
                if(m_XStreamScene)
                {
                    m_XStreamScene.currentLoadLevel = XStreamScene.LoadLevel.High;
                }
            }
        }
    }
    void UpdateMaterial()
    {
        Shader shader = XShader.GetShader("X_Shader/B_Scene/Building-Full-PBR");
        SetShaderLodLinear(shader);

        shader = XShader.GetShader("X_Shader/B_Scene/Terrain-Full-PBR");
        SetShaderLodLinear(shader);

        shader = XShader.GetShader("X_Shader/B_Scene/t4m_terrain01");
        SetShaderLodLinear(shader);

        shader = XShader.GetShader("X_Shader/B_Scene/Cloud Parallax");
        SetShaderLodLinear(shader);

        if(XEnvironmentSetting.shadersName != null)
        {
            for(int i = 0; i < XEnvironmentSetting.shadersName.Length; ++i)
            {
                shader = XShader.GetShader(XEnvironmentSetting.shadersName[i]);
                if(shader)
                {
                    if (materialQuality == MaterialQuality.Hih)
                    {
                        shader.maximumLOD = 300;
                    }
                    else if (materialQuality == MaterialQuality.Mid)
                    {
                        shader.maximumLOD = 300;
                    }
                    else
                    {
                        shader.maximumLOD = 200;
                    }
                }
            }
        }
    }

    void SetShaderLodLinear(Shader shader)
    {
        if(shader)
        {
            if (materialQuality == MaterialQuality.Hih)
            {
                shader.maximumLOD = 300;
            }
            else if(materialQuality == MaterialQuality.Mid)
            {
                shader.maximumLOD = 200;
            }
            else
            {
                shader.maximumLOD = 100;
            }
        }
    }
    void OnDestroy()
    {
        QualityManager.onChange -= OnQualityChange;
    }
}
