/*
 * Holds a 1280x720 reference size and a static isScreenAdapt flag; Start does nothing, and
 * IsSafeAdapter returns true for any orientation.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class WebGLSafeAdapter : MonoBehaviour
{
    //参照的宽高。 设置Canvas的时候 需要使用一样的大小参数。
    Vector2 referenceResolution = new Vector2(1280f, 720f);

    public static bool isScreenAdapt = false;
    //参照Rect
    Rect referenceSafeArea;

    void Start()
    {
    }

    bool IsSafeAdapter(ScreenOrientation screenOrientation)
    {
        return true;
    }
}
