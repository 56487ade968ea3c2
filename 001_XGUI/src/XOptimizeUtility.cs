/*
 * Provides static helpers that attach and configure rendering, audio and quality components on
 * game objects, and also small text and number formatting helpers. Several shader setters share
 * one pattern: if XShader has already initialised they assign the shader at once, and otherwise
 * they subscribe a lambda to XShader.onShaderInitFinish that assigns it later. That lambda holds
 * on to the component instance. The bloom quality helpers walk every camera under an object,
 * including inactive ones, and set the same flags on each before calling UpdateQuality.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using XImageEffects;
using System.Text;
using XGUI;
using System.Security.Policy;
using UnityEngine.UI;

/// <summary>
/// 优化方案处理的方法统一放在这个类
/// </summary>
public class XOptimizeUtility
{
    #region 文本
    public static int GetSubStringLen(string str)
    {
        // Each ASCIIEncoding byte stands for one character, and anything outside ASCII becomes a
        // single substitute byte. The count therefore equals the string length: "abc" gives 3. A
        // null string throws inside GetBytes.
        System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        int tempLen = 0;
        byte[] s = ascii.GetBytes(str);
        for (int i = 0; i < s.Length; i++)
        {
            tempLen += 1;
        }
        return tempLen;
    }
    /// <summary>
    /// 现在服务器的富文本符号有时候会出现不一样，所以要再替换一次，[u]→&
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string GetGsubString(string str)
    {
        // Only the exact three-character token "[u]" is replaced, and every occurrence of it is:
        // "a[u]b[u]" becomes "a&b&".
        return str.Replace("[u]", "&");
    }
    #endregion

    #region Shader
    /// <summary>
    /// 创建PEv2
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static PostProcessLayer CreatePPV2(GameObject go, out PostProcessHandle handle)
    {
        // The handle is created and returned first. Resource initialisation may happen later, once
        // the shaders have finished loading.
        handle = PostProcessUtility.ApplyPPVToCamera(go);
        if (XShader.isInitSuccessful)
        {
            PostProcessUtility.Init(XShader.GetOther("PostProcessResources") as PostProcessResources);
        }
        else
        {
            // Each call made before initialisation adds another subscriber, so every such call
            // runs Init again when the event fires.
            XShader.onShaderInitFinish += () =>
            {
                PostProcessUtility.Init(XShader.GetOther("PostProcessResources") as PostProcessResources);
            };
        }
        return handle.layer;
    }    

    /// <summary>
    /// 使用优化资源
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static XImageEffects.Bloom CreateBloom(GameObject go)
    {
        XImageEffects.Bloom bloom = go.TryGetComponent<XImageEffects.Bloom>();
        if(XShader.isInitSuccessful)
        {
            // The Bloom component is returned right away, and its shader may still be unset until
            // onShaderInitFinish fires.
            bloom.fastBloomShader = XShader.GetShader("X_Shader/P_PosEffect/FastBloom");
        }
        else
        {
            XShader.onShaderInitFinish += () =>
            {
                bloom.fastBloomShader = XShader.GetShader("X_Shader/P_PosEffect/FastBloom");
            };
        }      
        return bloom;
    }

    public static BloomPlus CreateBloomPlus(GameObject go)
    {
        BloomPlus bloom = go.TryGetComponent<BloomPlus>();

        // Unlike CreateBloom, these lookups run immediately and do not check
        // XShader.isInitSuccessful or wait for the init event.
        bloom.lensFlareShader = XShader.GetShader("Hidden/LensFlareCreate");
        bloom.screenBlendShader = XShader.GetShader("Hidden/BlendForBloom");
        bloom.blurAndFlaresShader = XShader.GetShader("Hidden/BlurAndFlares");
        bloom.brightPassFilterShader = XShader.GetShader("Hidden/BrightPassFilter2");
        return bloom;
    }

    /// <summary>
    /// 使用优化资源
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static ColorCorrectionRamp CreateCorrectionRamp(GameObject go)
    {
        ColorCorrectionRamp correctionRamp = go.TryGetComponent<ColorCorrectionRamp>();
        // The lookup runs immediately, with no wait for XShader initialisation.
        correctionRamp.shader = XShader.GetShader("X_Shader/P_PosEffect/ColorCorrectionEffect");
        return correctionRamp;
    }

    /// <summary>
    /// 使用优化资源
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static XImageEffects.DepthOfField CreateDepthOfField(GameObject go)
    {
        XImageEffects.DepthOfField depthOfField = go.TryGetComponent<XImageEffects.DepthOfField>();
        // The lookup runs immediately, with no wait for XShader initialisation.
        depthOfField.dofHdrShader = XShader.GetShader("X_Shader/P_PosEffect/DepthOfFieldHdr");
        return depthOfField;
    }

    public static CameraUnreal CreateCameraUnreal(GameObject go)
    {
        CameraUnreal cameraEffect = go.TryGetComponent<CameraUnreal>();
        if (XShader.isInitSuccessful)
        {
            cameraEffect.shader = XShader.GetShader("X_Shader/P_PosEffect/PosEffectCameraUnreal");
        }
        else
        {
            XShader.onShaderInitFinish += () =>
            {
                cameraEffect.shader = XShader.GetShader("X_Shader/P_PosEffect/PosEffectCameraUnreal");
            };
        }
        return cameraEffect;
    }

    /// <summary>
    /// 开启关闭骨骼动态插件
    /// </summary>
    /// <param name="value"></param>
    public static void DynamicBoneEnabled(GameObject go, bool value)
    {
        // GetComponentsInChildren without an include-inactive argument skips inactive objects, so
        // bones on disabled children keep their current state.
        DynamicBone[] list = go.GetComponentsInChildren<DynamicBone>();
        for (int i = 0; i < list.Length; i++)
        {
            list[i].enabled = value;
        }
    }
    #endregion

    #region AudioSourceMixer
    public static void AudioMixerGroupInit(GameObject go, string groupName)
    {
        AudioSource[] list = go.GetComponentsInChildren<AudioSource>();
        for (int i = 0; i < list.Length; i++)
        {
            // Sources that already have a mixer group are left alone, so a group routed by hand is
            // never overwritten.
            if(list[i].outputAudioMixerGroup == null)
            {
                // When groupName is null or empty, each source looks up a group named after its
                // own GameObject. If the lookup gives nothing, the source stays unrouted.
                var group = AudioManager.GetMixerGroup(!string.IsNullOrEmpty(groupName) ? groupName : list[i].gameObject.name);
                if (group)
                {
                    list[i].outputAudioMixerGroup = group;
                }
            }
        }
    }
    #endregion

    #region 粒子质量
    public static ParticleQualityComponent InitSceneParticleQuality(GameObject go, bool async = true)
    {
        ParticleQualityComponent pC = go.TryGetComponent<ParticleQualityComponent>();
        // The async flag is set on whichever component TryGetComponent returns, so a component
        // that already exists gets overwritten too.
        pC.async = async;
        return pC;
    }
    #endregion

    #region 效果物理系统隔离
    public static void BloomQualityInit(GameObject go, bool isUI, int qualityType = 1, bool checkPostState = false)
    {
        // Passing true includes inactive cameras, so they are configured before they are enabled.
        Camera[] cameras = go.GetComponentsInChildren<Camera>(true);
        for (int i = 0; i < cameras.Length; i++)
        {
            var bq = cameras[i].TryGetComponent<BloomQuality>();
            bq.isUI = isUI;
            bq.checkPostState = checkPostState;
            // Only 1, 2 and 3 are mapped to a type. Any other value leaves bloomType as it was,
            // and UpdateQuality still runs with the new isUI and checkPostState.
            if (qualityType == 1)
            {
                bq.bloomType = BloomQuality.BloomType.HM;
            }
            else if (qualityType == 2)
            {
                bq.bloomType = BloomQuality.BloomType.HML;
            }
            else if (qualityType == 3)
            {
                bq.bloomType = BloomQuality.BloomType.M;
            }
            bq.UpdateQuality();
        }
    }

    public static void BloomQualitySetPostState(GameObject go, bool checkPostState = false)
    {
        Camera[] cameras = go.GetComponentsInChildren<Camera>(true);
        for (int i = 0; i < cameras.Length; i++)
        {
            var bq = cameras[i].TryGetComponent<BloomQuality>();
            // Only checkPostState changes here, and isUI and bloomType keep the values
            // BloomQualityInit set.
            bq.checkPostState = checkPostState;
            bq.UpdateQuality();
        }
    }
    #endregion

    #region 截取字符串
    public static string StrCutter(string pstr, int Num)
    {
        string str;
        str = pstr;
        // This keeps the first Num characters: "abcdef" with Num 3 gives "abc". Strings of Num
        // characters or fewer come back unchanged. Num must not be negative once it is below the
        // length.
        if (pstr.Length > Num)
        {
            str = pstr.Substring(0, Num);
        }
        else
        {
            return str;
        }
        return str;
    }
    #endregion

    #region 使用QA
    public static void InitDebug()
    {
        //使用QualityAssurance工具
        SRDebug.Init();
    }
    #endregion

    #region 格式化战力
    public static string FormatFightModulus(string pStr)
    {
        //将pStr分组
        char[] pcharValue = pStr.ToCharArray();
        string pnewValue = string.Empty;
        for (int i = 0; i < pcharValue.Length; i++)
        {
            pnewValue += pcharValue[i].ToString();
            if (i != pcharValue.Length - 1)
            {
                // Commas go after the fifth and eighth characters, but never after the final one.
                // "1234567890" becomes "12345,678,90", and "12345" stays "12345".
                if (i == 4 || i == 7)
                {
                    pnewValue += ",";
                }
            }
        }
        return pnewValue;
    }
    #endregion

    #region Other
    public static string FloatToString(float value)
    {
        string str = value.ToString();
        // Exponent output such as "1E+07" is parsed as a double and formatted again, which gives
        // "10000000".
        if (str.Contains("E") || str.Contains("e"))
        {
            str = System.Double.Parse(str, System.Globalization.NumberStyles.Float).ToString();
        }
        return str;
    }
    #endregion
}
