/*
 * Places this object each frame on a circle of the given radius around _CenterPos, at initAngles
 * plus _Turn's local Z angle in degrees. A radius of 100 and a total angle of 0 put it at
 * (center.x + 100, center.y).
 */
using UnityEngine;

/// <summary>
/// 用于模拟console选项排序成圆
/// </summary>
public class XSlipTurnCell : MonoBehaviour
{
    public float radius;
    public float initAngles;
    public Vector3 _CenterPos;
    public Transform _Turn;
    void Start()
    {

    }

    void Update()
    {
        float angle = initAngles + _Turn.localEulerAngles.z;
        float fx = _CenterPos.x + radius * Mathf.Cos(angle * 3.14f / 180.0f);
        float fy = _CenterPos.y + radius * Mathf.Sin(angle * 3.14f / 180.0f);
        transform.localPosition = new Vector3(fx, fy, 0);
    }
}
