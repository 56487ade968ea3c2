/*
 * Gives its Graphic a new material built from the GuideMask shader and writes the mask type,
 * screen width and origin vector into it as shader properties.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 目前没使用到
/// </summary>
public class XGuideMask : MonoBehaviour
{
    Graphic graphic;

    void Awake()
    {
        graphic = GetComponent<Graphic>();
    }

    int maskType;
    float screenWidth;
    Vector4 vector4;
    void Start()
    {
        Shader shader = XShader.GetShader("X_Shader/G_GUI/GuideMask");
        if (shader != null)
        {
            Material mat = new Material(shader);
            if (graphic)
            {
                graphic.material = mat;
            }
            SetMat();
        }
    }

    /// <summary>
    /// Values passed before Start are stored and written again once Start assigns the material. If
    /// the shader is missing, Start does not reapply them.
    /// </summary>
    public void SetMaterial(int _maskType, float _screenWidth, Vector4 _vector4)
    {
        maskType = _maskType;
        screenWidth = _screenWidth;
        vector4 = _vector4;
        SetMat();
    }

    void SetMat()
    {
        graphic.material.SetFloat("_MaskType", maskType);
        graphic.material.SetFloat("_ScreenWidth", screenWidth);
        graphic.material.SetVector("_Origin", vector4);
    }
}
