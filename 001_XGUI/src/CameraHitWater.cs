/*
 * Each LateUpdate it asks PelviZaUtility for the water surface value y at the camera position,
 * nudges the MMOCamera pitch while y sits near CameraWaterCenter, and tracks whether the camera is
 * under water. onChange fires only when that state changes. The islimit and isloading flags, set
 * from outside, change which of these steps run.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class CameraHitWater : MonoBehaviour
{
    public Action<bool> onChange;//是否在水下

    public bool isUnderWater { get; private set; } //此摄像机是否在水下
    public float upWaterDis = 1.0f; //摄像机抬起高度

    private float CameraWaterDis = 0.3f; //摄像机视角上下浮动

    private float CameraWaterCenter = 1.7f; //摄像机视角中心点

    private float offstY = 0.2f; //摄像机浮动

    public bool islimit;//摄像机是否处于碰撞状态
    public bool isloading;//主摄像机是否在loading

    private Transform m_Transform;
    private MMOCamera m_MMOCamera;

    void Start()
    {
        islimit = false;
        isloading = false;
        m_Transform = transform;
        m_MMOCamera = transform.GetComponentInParent<MMOCamera>();
    }

    void LateUpdate()
    {
        UpdateCheckRay();
    }

    private void UpdateCheckRay()
    {
        
        Vector3 pos = m_Transform.position;
        float y;
        if (PelviZa.PelviZaUtility.CalculateWaterSurface(pos.x, pos.y, pos.z, out y)) //判断当前地图是否有BAO曲面
        {
            // While islimit is set and y is below 2.0 (1.7 + 0.3), pitch rises by 10 each frame
            // and the underwater state is not updated.
            if (y < CameraWaterCenter + CameraWaterDis && islimit) //判断玩家在水中且正处于被树剔除的状态
            {
                m_MMOCamera.SetControllValuesImmediately(m_MMOCamera.RotateAngles.x + 10f, m_MMOCamera.RotateAngles.y, m_MMOCamera.RotateAngles.z);
                return;
            }
            if (!isloading)
            {
                // Band [1.7, 2.0) lowers pitch by 5; band (1.4, 1.7) raises it by 10.
                if (y >= CameraWaterCenter && y < CameraWaterCenter + CameraWaterDis)
                {
                    m_MMOCamera.SetControllValuesImmediately(m_MMOCamera.RotateAngles.x - 5f, m_MMOCamera.RotateAngles.y, m_MMOCamera.RotateAngles.z);
                }
                else if (y < CameraWaterCenter && y > CameraWaterCenter - CameraWaterDis)
                {
                    m_MMOCamera.SetControllValuesImmediately(m_MMOCamera.RotateAngles.x + 10f, m_MMOCamera.RotateAngles.y, m_MMOCamera.RotateAngles.z);
                }
            }
            
            // Enters the underwater state below 0.2 but leaves it only at 1.0 or more; for y = 0.5
            // the state stays as it was.
            if (y >= offstY)
            {
                if (isUnderWater && y >= upWaterDis)
                {
                    isUnderWater = false;
                    CallEvent(false);
                }
            }
            else
            {
                if (!isUnderWater)
                {
                    isUnderWater = true;
                    CallEvent(true);
                }
            }
        }
        else //不存在BAO曲面判断 并且当前水下状态的话就改变状态
        {
            if (isUnderWater)
            {
                isUnderWater = false;
                CallEvent(false);
            }
        }
    }

    private void CallEvent(bool bol)
    {
        if (onChange != null)
        {
            // A listener exception is logged so the check keeps running each frame.
            try
            {
                onChange(bol);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }

    void OnDisable()
    {
        // Resets the flags without raising onChange.
        isUnderWater = false;
        islimit = false;
        isloading = false;
    }

    void OnDestroy()
    {
        onChange = null;
    }
}
