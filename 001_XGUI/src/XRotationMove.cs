/*
 * Moves obj each frame along a circle or ellipse centered on Point's local position, advancing an
 * angle by speed times the frame time. With motion type None it leaves obj alone. HalfEllipse
 * swings the angle back and forth between 0 and 0.0535 instead of letting it keep growing.
 * Destroying this component also destroys obj.
 */
using UnityEngine;

/// <summary>
/// 自身旋转
/// </summary>
public class XRotationMove : MonoBehaviour
{

    [Tooltip("速度")]
    public float speed = 0.05f;
    [Tooltip("要移动的物体")]
    public GameObject obj;
    [Tooltip("角度")]
    float angle;
    public enum motiontype
    {       
        None = 1, HalfEllipse = 2, Ellipse = 3, Circle = 4,
    };
    [Tooltip("半径")]
    public float Circular_R;
    [Tooltip("原点")]
    public GameObject Point;
    [Tooltip("运动类型")]
    public motiontype motiontype_m = motiontype.None;

    [Tooltip("长轴长")]
    public float Ellipse_a;
    [Tooltip("短轴长")]
    public float Ellipse_b;
    private bool isturn = false;
    void Update()
    {
        switch (motiontype_m)
        {
            case motiontype.HalfEllipse:
                // The direction flips only after angle passes an end, so it can overshoot 0.0535
                // or go below 0 by one frame's step before turning back.
                if (angle>=0.0535)
                {
                    isturn = true;
                }else if (angle <= 0)
                {
                    isturn = false;
                }
                if (isturn)
                {
                    angle -= Time.deltaTime * speed;
                }
                else
                {
                    angle += Time.deltaTime * speed;
                }
                Move(Ellipse_X(Ellipse_a, angle), Ellipse_Y(Ellipse_b, angle));
                break;
            case motiontype.Ellipse:
                angle += Time.deltaTime * speed;
                Move(Ellipse_X(Ellipse_a, angle), Ellipse_Y(Ellipse_b, angle));
                break;
            case motiontype.Circle:
                angle += Time.deltaTime * speed;
                // Circle passes 0 as the center offset because Move adds Point's position
                // afterward.
                Move(Circular_X(0, Circular_R, angle), Circular_Y(0, Circular_R, angle));
                break;
        }
    }
    private void Move(float x, float y)//平面自身旋转
    {
        // Adds Point's local x and y to the offset and sets z to 0, so Point's own z is dropped.
        if (obj != null) 
            obj.transform.localPosition = new Vector3(x + Point.transform.localPosition.x, y + Point.transform.localPosition.y, 0);
    }
    /// <summary>
    /// 圆
    /// </summary>
    /// <param name="a"></param>中心点x
    /// <param name="r"></param>半径
    /// <param name="angle"></param>角度
    /// <returns></returns>
    float Circular_X(float a, float r, float angle)
    {
        //转换度数
        return a + r * Mathf.Cos(angle * 57.29578f);
    }
    float Circular_Y(float b, float r, float angle)
    {
        //转换度数
        return b + r * Mathf.Sin(angle * 57.29578f);
    }
    /// <summary>
    /// 椭圆
    /// </summary>
    /// <param name="a"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    float Ellipse_X(float a, float angle)
    {
        // Ellipse_a scales the x extent and Ellipse_b the y extent. The angle is scaled by
        // 57.29578 before Cos and Sin, as in the circle helpers.
        return a * Mathf.Cos(angle * 57.29578f);
    }
    float Ellipse_Y(float b, float angle)
    {
        return b * Mathf.Sin(angle * 57.29578f);
    }
    void OnDestroy()
    {
        // Setting None stops Update from moving obj before obj is destroyed along with this
        // component.
        motiontype_m = motiontype.None;
        if (obj != null)
        {
            Destroy(obj);
        }
    }
}
