/*
 * Drives an orbit camera rig: each LateUpdate moves the rig's parent onto m_Target, turns the root
 * for yaw and the Pivot child for pitch toward m_RotateAngles, and eases the camera child along
 * its local -Z to a distance. Drag and pinch callbacks write those angles and the zoom distance
 * and pause following. FollowCount turns following back on two seconds after the last input. While
 * following, the angles drift toward cameraTarget's rotation and the distance comes from
 * cameraTarget's local Z.
 */
using UnityEngine;

public class XSCameraFollow : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_RotateAngles = Vector3.zero; // 摄像机角度

    public Transform m_CamTransform;
    public Transform m_Transform;
    public Transform m_Pivot;
    public GameObject canvas; // 绑定操作事件的UI取景
    public Transform cameraTarget; // 相机目标
    Vector3 lastTailPos;
    public Transform m_Target;

    private float m_TailFollowEnabledDistance = 0.2f; // 触发跟随的距离
    public float m_TailFollowRotateSpeed = 0.1f; // 跟随速度

    public float m_TurnSmoothing = 5; // 转向平滑系数
    private float m_AttackToTargetSpeed = 6; // 摄像机朝向目标的时候的插值速度

    #region 相机移动相关数据
    private float m_ZoomRotateXMin = -5f; // 相机缩放旋转 X 最小值
    private float m_ZoomRotateXMax = 73f; // 相机缩放旋转 X 最大值
    private float m_ZoomRotateYMin = -360f; // 相机缩放旋转 Y 最小值
    private float m_ZoomRotateYMax = 360f; // 相机缩放选装 Y 最大值
    public float m_ZoomTime = 0.2f; // 相机缩放持续时间
    private float m_FollowSmooth;
    private float dragY; // 上下方向
    private float dragX; // 左右方向
    private float m_CurrentDist; // 当前镜头到目标的距离
    private float m_TargetDist; // 镜头期望到达目标的距离
    private float m_OriginalDist; // 镜头初始距离

    private float m_XAngleZoomBeginValue = -1; // 变焦开始时的镜头X角度
    private float m_XAngleZoomValue = 25;  // 镜头X角度变焦值
    private float m_ZoomRangeMin = 10f; // 镜头拉近的范围
    private float m_ZoomRangeMax = 30f; // 镜头拉远的范围
    #endregion

    private float currentVelocity = 0f;

    private bool isFollow = true;

    private float rate = 2f; //每次操作间隔时长

    /// <summary>
    /// UpdateControll returns early while this is false; this class does not set it.
    /// </summary>
    public bool start;
    public void Awake()
    {
        if (XSInterface.gameInterface != null && canvas)
        {
            // Drag and pinch input exist only when the host interface is present and a canvas is
            // assigned; otherwise the camera only follows.
            XSInterface.gameInterface.AddTouchDrag(canvas, OnDrag);
            XSInterface.gameInterface.AddTouchPinch(canvas, OnPinch);
            XSInterface.gameInterface.AddNoDrawingView(canvas);
        }
        // 将摄像机绑定到旋转中心上
        m_Transform = transform;
        // The rig expects children named Pivot and Pivot/CameraPos/Camera, and UpdateControll uses
        // both.
        m_Pivot = m_Transform.Find("Pivot");
        m_CamTransform = m_Transform.Find("Pivot/CameraPos/Camera");
        //获取初始距离
        m_RotateAngles.z = 20;
        m_OriginalDist = m_RotateAngles.z;

        m_CurrentDist = m_OriginalDist;
        m_TargetDist = m_OriginalDist;
    }

    private void LateUpdate()
    {
        // The distance target is refreshed first, the rig is moved to the target, then rotation
        // and zoom are eased. The idle timer is checked last, so a resumed follow acts on the next
        // frame.
        UpdateZmooth(Time.deltaTime);
        FollowToTarget(Time.deltaTime);
        UpdateControll(Time.deltaTime);
        FollowCount();
    }

    private void UpdateControll(float delta)
    {
        if (cameraTarget == null)
        {
            return;
        }
        if (!start)
        {
            return;
        }
        if (isFollow)
        {
            // With the default speed 0.1 at 60 fps, each frame closes about 0.17% of the angle
            // gap, so the drift is slow.
            m_RotateAngles.y = Mathf.LerpAngle(m_RotateAngles.y, cameraTarget.eulerAngles.y, delta * m_TailFollowRotateSpeed);
            m_RotateAngles.x = Mathf.LerpAngle(m_RotateAngles.x, cameraTarget.eulerAngles.x, delta * m_TailFollowRotateSpeed);
        }

        var remoteTurn = m_RotateAngles.x;
        var rotationTurn = m_RotateAngles.y;

        Quaternion rotationQ = Quaternion.Euler(new Vector3(0, rotationTurn, 0));
        Quaternion yunTaiRotationQ = Quaternion.Euler(new Vector3(remoteTurn, 0, 0));
        m_Transform.localRotation = Quaternion.Slerp(m_Transform.rotation, rotationQ, m_TurnSmoothing * delta);
        m_Pivot.localRotation = Quaternion.Lerp(m_Pivot.localRotation, yunTaiRotationQ, m_TurnSmoothing * delta);

        m_CurrentDist = Mathf.SmoothDamp(m_CurrentDist, m_TargetDist, ref currentVelocity, m_ZoomTime);

        m_CamTransform.localPosition = Vector3.Lerp(m_CamTransform.localPosition, -Vector3.forward * m_CurrentDist, m_TurnSmoothing * delta);//这个才是对m_CamTransform的具体影响
    }
    private void OnDrag(UnityEngine.EventSystems.PointerEventData data)
    {
        // Drag steps are clamped to [-80, 120] pixels and divided by 8, giving -10 to 15 degrees
        // per event; delta.x 200 gives a 15 degree yaw step.
        var ypos = Mathf.Max(Mathf.Min(-data.delta.y, 120f), -80) / 8;
        var xpos = Mathf.Max(Mathf.Min(data.delta.x, 120f), -80) / 8;
        SimpleControll(xpos, ypos, 0);
        curTime = Time.time;
        isFollow = false;
    }

    private void OnPinch(float delta)
    {
        float dist = delta > 0 ? Mathf.Min(1, delta) : Mathf.Max(-1, delta);
        SimpleControll(0, 0, dist);
        isFollow = false;
        curTime = Time.time;
    }

    float curTime;
    /// <summary>
    /// 相机跟随目标
    /// </summary>
    void FollowToTarget(float delta)
    {
        // Moves the parent, not this transform, so the rig needs a parent and m_Target must be
        // assigned.
        m_Transform.parent.position = m_Target.position;
    }
    /// <summary>
    /// 操作间隔结束后恢复跟随
    /// </summary>
    void FollowCount()
    {
        if (Time.time - curTime > rate)
        {
            isFollow = true;
            curTime = Time.time;
        }
    }

    public void SimpleControll(float x, float y, float z)
    {
        if (y != 0)
        {
            // Pitch is clamped to [-5, 73]: 70 + 5 = 75 becomes 73.
            m_RotateAngles.x = Mathf.Clamp((m_RotateAngles.x + y) % 360, m_ZoomRotateXMin, m_ZoomRotateXMax);
        }

        if (x != 0)
        {
            m_RotateAngles.y = Mathf.Clamp((m_RotateAngles.y + x) % 360, m_ZoomRotateYMin, m_ZoomRotateYMax);
        }
        if (z != 0)
        {
            // Zoom starts from the shorter of the original and target distances. With original 28,
            // target 15 and pinch +1, the result is 16, clamped to [10, 30].
            if (m_OriginalDist > m_TargetDist)
            {
                m_OriginalDist = m_TargetDist;
            }
            m_OriginalDist = Mathf.Clamp(m_OriginalDist + z, m_ZoomRangeMin, m_ZoomRangeMax);
            m_RotateAngles.z = m_OriginalDist;
        }
    }

    void UpdateZmooth(float delta)
    {
        // Runs only on every fifth frame, so both pinch zoom and the followed distance reach
        // m_TargetDist at that rate.
        if (Time.frameCount % 5 != 0)
            return;
        if (cameraTarget == null)
        {
            return;
        }
        // 获得角色距离镜头的落差深度
        if (isFollow)
        {
            // A cameraTarget local Z of -40 gives 40, clamped to 30.
            m_RotateAngles.z = -cameraTarget.transform.localPosition.z;
            m_RotateAngles.z = Mathf.Clamp(m_RotateAngles.z, m_ZoomRangeMin, m_ZoomRangeMax);
        }

        m_TargetDist = m_RotateAngles.z;
    }
}
