/*
 * Sets the global shader float _DisabledXEnvColor to 1 only while this camera renders, and back to
 * 0 after it.
 */
using XImageEffects;
using UnityEngine;

//跳过XEnvColor在所有摄像机前的操作
//EnvColor.cs 隔帧去激活的时候由于此脚本与CameraUnreal.cs 的渲染顺序不定 会出现当前帧要还原2次XEnvColor 或者 不进行还原的情况
public class CameraFakeEnvControll : MonoBehaviour {

    void OnPreRender()
    {
        Shader.SetGlobalFloat(_DisabledXEnvColor, 1.0f);
    }

    void OnPostRender()
    {
        Shader.SetGlobalFloat(_DisabledXEnvColor, 0.0f);
    }

    private static int _DisabledXEnvColor = Shader.PropertyToID("_DisabledXEnvColor");
}
