/*
 * At start, turns its RectTransform into a centred 1280×720 box and scales it to fill the canvas
 * along the axis where the screen aspect differs from 16:9.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 可应用在背景
/// 全屏缩放的
/// </summary>
public class XImageAdapt : MonoBehaviour
{
    public bool specialScale = false;
    void Start()
    {
        Graphic graphic = GetComponent<Graphic>();
        // Without a Graphic on this object, the Canvas is taken from the parent instead.
        Canvas canvas = graphic == null ? transform.parent.GetComponent<Canvas>() : graphic.canvas;

        int frameworkWidth = 1280;//占位宽度
        int frameworkHeight = 720;//占位高度
        float fScale = 1;
        float designSize = (float)frameworkWidth / frameworkHeight;
        float driverSize = (float)Screen.width / Screen.height;

        // A screen narrower than the design aspect is matched by height, a wider one by width, and
        // an equal aspect keeps fScale at 1.
        if (designSize > driverSize)
        {
            float AreaHeight = canvas.pixelRect.height / canvas.scaleFactor;
            if (frameworkHeight > AreaHeight)
            {
                fScale = frameworkHeight / AreaHeight;
            }
            else
            {
                // Either branch yields a ratio of at least 1. For example, a canvas area height of
                // 960 or of 540 both give a scale of 1.333.
                fScale = AreaHeight / frameworkHeight;
            }

        }
        else if (designSize < driverSize)//解决安卓挖孔屏要重新算缩放
        {
            float AreaWidth = canvas.pixelRect.width / canvas.scaleFactor;
            if (frameworkWidth > AreaWidth)
            {
                fScale = frameworkWidth / AreaWidth;
            }
            else
            {
                fScale = AreaWidth / frameworkWidth;
            }

        }

        RectTransform trans = transform as RectTransform;
        if (trans != null)
        {
            trans.pivot = new Vector2(0.5f, 0.5f);
            trans.anchorMax = new Vector2(0.5f, 0.5f);
            trans.anchorMin = new Vector2(0.5f, 0.5f);
            trans.sizeDelta = new Vector2(frameworkWidth, frameworkHeight);

            // specialScale widens only the x axis by a further factor of 1.125.
            float specialScaleValue = specialScale ? 1.125f : 1f;
            trans.localScale = new Vector3(fScale * specialScaleValue, fScale, 1);
        }
    }
}
