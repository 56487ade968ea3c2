/*
 * Swaps the texture ramp of a sibling ColorCorrectionRamp by asset name and forwards a saturation
 * value to it. Setting assetName cancels any pending load, then takes the texture straight from
 * AssetCache, loads it in a coroutine, or clears the ramp for an empty name. The texture is
 * released when the name is emptied or the component is destroyed, but only while AssetCache still
 * holds it.
 */
using System.Collections;
using System.Collections.Generic;
using XImageEffects;
using UnityEngine;
using AssetManagement;

// camera质量本让色表开关
public class CCRampReplace : MonoBehaviour {
    private ColorCorrectionRamp m_ColorCorrectionRamp;
    private Texture m_Texture;
    private string m_AssetName;
    private float m_ReplaceSaturation;

	void Start () {
        m_ColorCorrectionRamp = GetComponent<ColorCorrectionRamp>();
    }

    public string assetName
    {
        get { return m_AssetName; }
        set
        {
            // 传入值和已有值相同则不处理
            if (value == m_AssetName)
                return;

            // 传入值为空，销毁原有贴图
            if (string.IsNullOrEmpty(value) && m_Texture != null && AssetCache.ContainsRawObject(m_Texture))
            {
                AssetUtility.DestroyAsset(m_Texture, 0f);
            }

            // 重置各项值
            m_AssetName = value;
            // Cancels a load still running for an earlier name, so it cannot assign its texture
            // after this one.
            StopAllCoroutines();
            // Before Start has found the ColorCorrectionRamp, or when there is none, only the name
            // is stored and nothing loads.
            if (m_ColorCorrectionRamp == null)
                return;

            // 传入值不为空，加载新的资源
            if (!string.IsNullOrEmpty(m_AssetName))
            {
                StartCoroutine(LoadCoroutines());
            }
            // 之前没有ramp，本身设置为null
            else if (m_ColorCorrectionRamp != null)
            {
                m_ColorCorrectionRamp.replaceTextureRamp = null;
            }
        }
    }

    public float replaceSaturation
    {
        get { return m_ReplaceSaturation; }
        set
        {
            m_ReplaceSaturation = value;
            if (m_ColorCorrectionRamp != null)
                m_ColorCorrectionRamp.replaceSaturation = value;
        }
    }

    IEnumerator LoadCoroutines()
    {
        // 本身已缓存，直接赋值
        if (AssetCache.ContainsRawObject(m_AssetName))
        {
            m_Texture = AssetCache.GetRawObject<Texture>(m_AssetName);
            m_ColorCorrectionRamp.replaceTextureRamp = m_Texture;
            yield break;
        }

        // 未缓存的情况下，加载渐变色表贴图
        AssetInternalLoader loader = AssetUtility.LoadAsset<Texture>(m_AssetName);
        // A null loader, or one that finishes with an Error, leaves the ramp as it was.
        if (loader == null) yield break;

        yield return loader;
        if (string.IsNullOrEmpty(loader.Error))
        {
            m_Texture = loader.GetRawObject<Texture>();
            m_ColorCorrectionRamp.replaceTextureRamp = m_Texture;
        }
    }

    void OnDestroy()
    {
        // 对象销毁的情况下，如果缓存中有对象则释放贴图
        if (m_Texture && AssetCache.ContainsRawObject(m_Texture))
        {
            AssetUtility.DestroyAsset(m_Texture, 0f);
        }
    }
}
