/*
 * Drives a third-person camera rig: a root that follows a target and carries yaw, a child pivot
 * that carries pitch, and a camera pushed back along the pivot's negative forward axis by a
 * smoothed distance. Input methods such as SimpleControll only write requested angles and distance
 * into m_RotateAngles. UpdateFunc, called from LateUpdate unless internalCallUpdate is off, then
 * moves the root, shortens the distance against walls, turns the rig toward the requested angles
 * and blends distance, field of view and follow rate. Optional layers add turning toward an attack
 * target, swinging behind the target's facing, hiding registered meshes near the view line and
 * hiding the local avatar up close.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;
using PelviZa;

public class MMOCamera : MonoBehaviour
{
    public bool IsUniformVelocity { 
        get => m_isUniformVelocity;
        // Setting this, even to the same value, clears both captured start rotations and both
        // progress counters, so the next uniform-speed turn in UpdateControll starts from the
        // rig's current rotation at progress 0.
        set {
            lastUniformVelocityQuaternion = Quaternion.identity;
            lastUniformVelocityXQuaternion = Quaternion.identity;
            xProgress = 0;
            progress = 0;
            m_isUniformVelocity = value;
        }
    }
    [SerializeField] private bool m_isUniformVelocity;
    public MMOCamera.Control ControlType { get => m_ControlType; set => m_ControlType = value; }
    public Transform Target { get => m_Target; set => m_Target = value; }
    public Transform AttackTarget { get => m_AttackTarget; set => m_AttackTarget = value; }
    public bool AutoLookAttackTarget { get => m_AutoLookAttackTarget; set => m_AutoLookAttackTarget = value; }
    public bool AutoOptimizeAttackTargetView { get => m_AutoOptimizeAttackTargetView; set => m_AutoOptimizeAttackTargetView = value; }
    public Vector3 AutoOptimizeAttackTargetPosition { get => m_AutoOptimizeAttackTargetPosition; set => m_AutoOptimizeAttackTargetPosition = value; }
    public float AutoOptimizeZoomFactor { get => m_AutoOptimizeZoomFactor; set => m_AutoOptimizeZoomFactor = value; }
    public float AttackToTargetDis { get => m_AttackToTargetDis; set => m_AttackToTargetDis = value; }
    public float AttackToTargetSpeed { get => m_AttackToTargetSpeed; set => m_AttackToTargetSpeed = value; }
    public float FollowSmooth { get => m_FollowSmooth; set => m_FollowSmooth = value; }
    public float TargetFollowSmooth { get => m_TargetFollowSmooth; set => m_TargetFollowSmooth = value; }
    public bool FollowSmoothAdjust { get => m_FollowSmoothAdjust; set => m_FollowSmoothAdjust = value; }
    public float FollowSmoothAdjuestSpeed { get => m_FollowSmoothAdjuestSpeed; set => m_FollowSmoothAdjuestSpeed = value; }
    public bool LocalPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
    public bool TailFollow { get => m_TailFollow; set => m_TailFollow = value; }
    public float DelayTime { get => m_DelayTime; set => m_DelayTime = value; }
    public float TailFollowAnglesOffest { get => m_TailFollowAnglesOffest; set => m_TailFollowAnglesOffest = value; }
    public float TailFollowAnglesBack { get => m_TailFollowAnglesBack; set => m_TailFollowAnglesBack = value; }
    public float TailFollowAnglesOffestTwo { get => m_TailFollowAnglesOffestTwo; set => m_TailFollowAnglesOffestTwo = value; }
    public float TailFollowAnglesBackTwo { get => m_TailFollowAnglesBackTwo; set => m_TailFollowAnglesBackTwo = value; }
    public float TailFollowSpeed { get => m_TailFollowSpeed; set => m_TailFollowSpeed = value; }
    public float TailFollowEnabledDistance { get => m_TailFollowEnabledDistance; set => m_TailFollowEnabledDistance = value; }
    public float TailFollowRotateSpeed { get => m_TailFollowRotateSpeed; set => m_TailFollowRotateSpeed = value; }
    public float TailFollowRotateSpeedEx { get => m_TailFollowRotateSpeedEx; set => m_TailFollowRotateSpeedEx = value; }
    public Vector3 RotateAngles { get => m_RotateAngles; set => m_RotateAngles = value; }
    public float TurnSmoothing { get => m_TurnSmoothing; set => m_TurnSmoothing = value; }
    public bool EnabledAngleZoom { get => m_EnabledAngleZoom; set => m_EnabledAngleZoom = value; }
    public float XAngleZoomValue { get => m_XAngleZoomValue; set => m_XAngleZoomValue = value; }
    public float ZoomRangeMin { get => m_ZoomRangeMin; set => m_ZoomRangeMin = value; }
    public float ZoomRangeMax { get => m_ZoomRangeMax; set => m_ZoomRangeMax = value; }
    public float ZoomAddValue { get => m_ZoomAddValue; set => m_ZoomAddValue = value; }
    public float ZoomRotateXMin { get => m_ZoomRotateXMin; set => m_ZoomRotateXMin = value; }
    public float ZoomRotateXMax { get => m_ZoomRotateXMax; set => m_ZoomRotateXMax = value; }
    public float ZoomRotateYMin { get => m_ZoomRotateYMin; set => m_ZoomRotateYMin = value; }
    public float ZoomRotateYMax { get => m_ZoomRotateYMax; set => m_ZoomRotateYMax = value; }
    public float ZoomTime { get => m_ZoomTime; set => m_ZoomTime = value; }
    /// <summary>
    /// 相机当前的距离(3日志)
    /// </summary>
    public float currentDist { get => m_CurrentDist; }
    public float SphereCastRadius { get => m_SphereCastRadius; set => m_SphereCastRadius = value; }
    public bool WallCollisionEnable { get => m_WallCollisionEnable; set => m_WallCollisionEnable = value; }
    public float WallCollisionTime { get => m_WallCollisionTime; set => m_WallCollisionTime = value; }
    public float WallCollisionReturnTime { get => m_WallCollisionReturnTime; set => m_WallCollisionReturnTime = value; }
    public bool fieldOfViewAdjuest { get => m_FieldOfViewAdjuest; set => m_FieldOfViewAdjuest = value; }
    public float fieldOfViewToAdjuest { get => m_FieldOfViewToAdjuest; set => m_FieldOfViewToAdjuest = value; }
    public float adjuestSpeed { get => m_AdjuestSpeed; set => m_AdjuestSpeed = value; }
    public bool joystickMoveMotion { get => m_JoystickMoveMotion; set => m_JoystickMoveMotion = value; }
    public bool simulateCurveMotion { get => m_SimulateCurveMotion; set => m_SimulateCurveMotion = value; }
    public int simulateCurveId { get => m_SimulateCurveId; set => m_SimulateCurveId = value; }
    public float simulateCurveTime { get => m_SimulateCurveTime; set => m_SimulateCurveTime = value; }
    public Transform Pivot => m_Pivot;
    public Transform JoystickFollowTarget => m_JoystickFollowTarget;
    public Camera mcamera => m_camera;
    public float JoystickMoveSpeed { get => m_JoystickMoveSpeed; set => m_JoystickMoveSpeed = value; }
    public float CheckCollideDistance { get => m_CheckCollideDistance; set => m_CheckCollideDistance = value; }
    /// <summary>
    /// Write-only: sets all three half extents of the box swept in UpSceneObjShowOrHide to one
    /// value, so 5 sweeps a 10-unit cube.
    /// </summary>
    public float CheckCollideScale { set => m_CheckCollideScale.Set(value, value, value); }

    [SerializeField]
    private Transform m_Target;
    [SerializeField]
    private Transform m_AttackTarget;
    [SerializeField]
    private bool m_AutoLookAttackTarget;
    [SerializeField]
    private bool m_AutoOptimizeAttackTargetView;
    /// <summary>
    /// True while UpdateControll's attack-view adjustment holds the pitch more than 1 degree below
    /// m_RotateAngles.x; SimpleControll then starts vertical input from the pivot's actual pitch.
    /// </summary>
    private bool m_IsAutoOptimizeAttackViewing;
    /// <summary>
    /// Per-second lerp rate for following the target; 0 makes FollowToTarget snap to the target.
    /// UpdateFollowSmooth pulls it toward m_TargetFollowSmooth every update, at once when
    /// adjustment is off, so direct writes do not last.
    /// </summary>
    [Range(0.0f, 10f)]
    [SerializeField]
    private float m_FollowSmooth;
    [SerializeField]
    private float m_TargetFollowSmooth;
    [SerializeField]
    private bool m_FollowSmoothAdjust;
    [SerializeField]
    private bool m_LocalPosition;
    [SerializeField]
    private bool m_TailFollow;
    [SerializeField]
    private bool m_EnabledAngleZoom;
    [SerializeField]
    private float m_ZoomAddValue;
    /// <summary>
    /// Distance the user chose, kept inside the zoom range and mirrored into m_RotateAngles.z,
    /// which UpdateZmooth reads as the wanted distance.
    /// </summary>
    private float m_OriginalDist;
    /// <summary>
    /// Distance the camera actually sits at; UpdateControll moves it toward m_TargetDist with
    /// SmoothDamp.
    /// </summary>
    private float m_CurrentDist;
    /// <summary>
    /// Wanted distance after zoom offset, attack-target widening, angle zoom and the wall cast in
    /// UpdateZmooth; it can be shorter than m_OriginalDist.
    /// </summary>
    private float m_TargetDist;
    /// <summary>
    /// Set when the last wall cast shortened m_TargetDist; UpdateControll then uses the wall
    /// timings and lets the distance go below m_ZoomRangeMin. Zoom input clears it.
    /// </summary>
    private bool m_WallCollisionSmoothingFlag;
    [SerializeField]
    private bool m_FieldOfViewAdjuest;
    [SerializeField]
    private bool m_SimulateCurveMotion;
    [SerializeField]
    private bool m_JoystickMoveMotion;
    [SerializeField]
    private int m_SimulateCurveId;
    [SerializeField]
    private float m_SimulateCurveTime;
    /// <summary>
    /// Data for the running curve move; UpdateCurveMove sets it to null when the move ends.
    /// </summary>
    private CurveMotionData m_MotionData;
    private float m_CurveMoveCurrentTime;
    /// <summary>
    /// Rig local position when the curve move began; curve offsets are added to it.
    /// </summary>
    private Vector3 m_DefaultCurvePos;
    private Ray m_Ray;
    private RayHitComparer m_RayHitComparer;
    private Transform m_Pivot;
    private Transform m_Transform;
    private Transform m_CamTransform;
    private Camera m_camera;
    /// <summary>
    /// 0 while the local avatar is shown, 1 after UpdatePlayerFade hid it, so the visibility call
    /// is made once per change rather than every frame.
    /// </summary>
    private int m_PlayerHideState;
    /// <summary>
    /// Invoked at the end of every UpdateControll, after rotation and distance are applied for the
    /// frame.
    /// </summary>
    public Action onControllEvent;

    [SerializeField]
    private MMOCamera.Control m_ControlType = MMOCamera.Control.Horizontal | MMOCamera.Control.Vertical | MMOCamera.Control.Zoom;
    [SerializeField]
    private Vector3 m_AutoOptimizeAttackTargetPosition = Vector3.up;
    /// <summary>
    /// Extra distance per unit the attack target lies beyond 5 units from the target: 9 units apart
    /// with 0.4 adds 1.6 in UpdateZmooth.
    /// </summary>
    [SerializeField]
    private float m_AutoOptimizeZoomFactor = 0.4f;
    [SerializeField]
    private float m_AttackToTargetDis = 5f;
    [SerializeField]
    private float m_AttackToTargetSpeed = 6f;
    [SerializeField]
    private float m_FollowSmoothAdjuestSpeed = 3;
    /// <summary>
    /// Seconds tail follow must stay enabled before UpdateControll starts swinging; delayTimer
    /// counts it and restarts when a swing ends or is abandoned.
    /// </summary>
    [SerializeField]
    private float m_DelayTime = 1.5f;
    /// <summary>
    /// A swing starts only when the rig's forward and the target's forward differ by more than this
    /// many degrees. Below m_TailFollowAnglesOffestTwo the swing uses m_TailFollowAnglesBack as its
    /// stop angle and m_TailFollowRotateSpeed; from there up it uses the Two and Ex values, so a
    /// 100 degree gap stops at 1 degree and turns at 120 degrees per second.
    /// </summary>
    [SerializeField]
    private float m_TailFollowAnglesOffest = 60;
    [SerializeField]
    private float m_TailFollowAnglesBack = 20f;
    [SerializeField]
    private float m_TailFollowAnglesOffestTwo = 90;
    [SerializeField]
    private float m_TailFollowAnglesBackTwo = 1;
    [SerializeField]
    private float m_TailFollowSpeed = 0.2f;
    /// <summary>
    /// World units the rig must have moved since the last swing check for another swing step; a
    /// standing target halts the swing.
    /// </summary>
    [SerializeField]
    private float m_TailFollowEnabledDistance = 0.02f;
    [SerializeField]
    private float m_TailFollowRotateSpeed = 90;
    [SerializeField]
    private float m_TailFollowRotateSpeedEx = 120;
    /// <summary>
    /// Requested rig state: x is pitch, y is yaw in degrees, z is the user distance, which Awake
    /// also takes as the starting distance.
    /// </summary>
    [SerializeField]
    private Vector3 m_RotateAngles = Vector3.zero;

    /// <summary>
    /// Turn rate toward the requested angles: a per-second lerp factor, or in uniform-speed mode
    /// the reciprocal of the turn's duration (5 means 0.2 s). At 0 with no input turn pending,
    /// UpdateControll sets the angles directly.
    /// </summary>
    [Range(0.0f, 10f)]
    [SerializeField]
    private float m_TurnSmoothing = 5f;

    /// <summary>
    /// Wanted distance captured on the first update where angle zoom applies, with -1 meaning
    /// unset; angle zoom then shrinks from this captured value, which is kept afterwards.
    /// </summary>
    private float m_XAngleZoomBeginValue = -1;

    /// <summary>
    /// Pitch in degrees at or below which angle zoom pulls the camera in, reaching distance 0 at
    /// pitch 0.
    /// </summary>
    [SerializeField]
    private float m_XAngleZoomValue = 25;

    /// <summary>
    /// Range for the user distance and the clamp on the smoothed distance, except that a wall hit
    /// may go below the minimum and a positive m_ZoomAddValue raises the maximum.
    /// </summary>
    [Range(0.0f, 100f)]
    [SerializeField]
    private float m_ZoomRangeMin = 1f;

    [Range(0.0f, 100f)]
    [SerializeField]
    private float m_ZoomRangeMax = 10f;

    /// <summary>
    /// Pitch limits for input and the SetControllValues methods. Values pass through % 360 first,
    /// which keeps the sign, so -370 becomes -10 before clamping.
    /// </summary>
    [Range(-360f, 360f)]
    [SerializeField]
    private float m_ZoomRotateXMin = -5f;

    [Range(-360f, 360f)]
    [SerializeField]
    private float m_ZoomRotateXMax = 73f;

    [Range(-360f, 360f)]
    [SerializeField]
    private float m_ZoomRotateYMin = -360f;

    [Range(-360f, 360f)]
    [SerializeField]
    private float m_ZoomRotateYMax = 360f;

    [Range(0.0f, 10f)]
    [SerializeField]
    private float m_ZoomTime = 0.2f;

    /// <summary>
    /// Radius of the sphere swept from the pivot toward the camera in UpdateZmooth, so walls
    /// slightly off the line still shorten the distance.
    /// </summary>
    [SerializeField]
    private float m_SphereCastRadius = 0.58f;

    [SerializeField]
    private bool m_WallCollisionEnable = true;

    /// <summary>
    /// SmoothDamp time while a wall pulls the camera in; m_WallCollisionReturnTime applies while it
    /// moves back out.
    /// </summary>
    [Range(0.0f, 10f)]
    [SerializeField]
    private float m_WallCollisionTime = 0.07f;

    [Range(0.0f, 10f)]
    [SerializeField]
    private float m_WallCollisionReturnTime = 0.3f;
    /// <summary>
    /// Maps tween progress 0..1 to the blend from m_TweenStartPos to the follow destination in
    /// FollowToTarget.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_TweenFollowCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// Tween follow state: x is the duration and y the elapsed time. x at 0 means no tween, and
    /// FollowToTarget clears both when y reaches x.
    /// </summary>
    private Vector3 m_TweenFollowParameter = Vector3.zero;
    private Vector3 m_TweenStartPos = Vector3.zero;
    private int m_PlayerHideDis = 1;
    [SerializeField]
    private float m_FieldOfViewToAdjuest = 60;
    [SerializeField]
    private float m_AdjuestSpeed = 3;
    /// <summary>
    /// Colliders with this tag never shorten the camera distance, so with the default the player's
    /// own collider does not push the camera in.
    /// </summary>
    [SerializeField]
    private string m_IgnoreTag = "Player";

    /// <summary>
    /// When false, LateUpdate does nothing and the owner must call UpdateFunc itself each frame.
    /// </summary>
    public bool internalCallUpdate = true;

    /// <summary>
    /// When false, UpdateControll still computes m_CurrentDist but leaves the camera's local
    /// position as it is.
    /// </summary>
    public bool MoveCamera = true;

    /// <summary>
    /// World units per second the joystick proxy moves at full input.
    /// </summary>
    [SerializeField]
    private float m_JoystickMoveSpeed = 30;

    public float testValue = 100000;
    
    //hos相关参数
    private float m_CheckCollideDistance = 10;
    private Vector3 m_CheckCollideScale = new Vector3(5, 5, 5);
    /// <summary>
    /// Seconds between hide checks; frame time accumulates in checkHideTime until it reaches this.
    /// </summary>
    private float checkHideTimeStep = 0.5f;

    /// <summary>
    /// Fixed buffer for the non-allocating sphere cast, so at most three hits per cast are
    /// considered.
    /// </summary>
    private RaycastHit[] m_Hits = new RaycastHit[3];

    private RaycastHit[] m_CameraHits = new RaycastHit[3];
    
    /// <summary>
    /// Start rotations for uniform-speed turns; identity means none captured, and UpdateControll
    /// captures the current rotation on the next uniform step.
    /// </summary>
    private Quaternion lastUniformVelocityQuaternion = Quaternion.identity;
    private Quaternion lastUniformVelocityXQuaternion = Quaternion.identity;

    /// <summary>
    /// Caches the rig parts by fixed child paths, so the object needs a child Pivot holding a child
    /// Camera, as CreateCamera builds. The starting distance comes from m_RotateAngles.z and seeds
    /// all three distance fields.
    /// </summary>
    public void Awake()
    {
        m_Transform = transform;
        m_Pivot = m_Transform.Find("Pivot");
        m_CamTransform = m_Transform.Find("Pivot/Camera");
        m_camera = m_CamTransform.gameObject.GetComponentInChildren<Camera>();

        m_OriginalDist = m_RotateAngles.z;
        m_CurrentDist = m_OriginalDist;
        m_TargetDist = m_OriginalDist;

        m_RayHitComparer = new RayHitComparer();
    }
    /// <summary>
    /// z other
    /// </summary>
    public void SimpleControllZ(float z)
    {
        // Zoom is gated by the Zoom flag. If a wall had shortened the wanted distance below the
        // user's, zooming starts from the shortened value: with m_OriginalDist 8, m_TargetDist 5
        // and z +1 the result is 6, then clamped to the zoom range.
        if ((m_ControlType & Control.Zoom) == Control.Zoom && z != 0)
        {
            if(m_OriginalDist > m_TargetDist)
            {
                m_OriginalDist = m_TargetDist;
            }
            m_OriginalDist = Mathf.Clamp(m_OriginalDist + z, m_ZoomRangeMin, m_ZoomRangeMax);
            m_RotateAngles.z = m_OriginalDist;
            // Clearing the wall flag makes the distance blend use m_ZoomTime until UpdateZmooth
            // finds a wall again.
            m_WallCollisionSmoothingFlag = false;
        }
        // Forces the smoothed-turn branch in UpdateControll until the rig reaches the requested
        // angles.
        turnSmoothing = true;
    }
    /// <summary>
    /// x horizontal,y vertical z zoom
    /// </summary>
    public void SimpleControll(Vector3 v)
    {
        SimpleControll(v.x, v.y, v.z);
    }
    /// <summary>
    /// x horizontal,y vertical z zoom
    /// </summary>
    public void SimpleControll(float x, float y, float z)
    {
        // Vertical input adds to pitch; % 360 keeps the sign, then the clamp applies, so pitch 70
        // plus 10 gives 80 and becomes 73 with the default limits.
        if ((m_ControlType & Control.Vertical) == Control.Vertical && y != 0)
        {
            // While the attack view holds pitch lower than requested, input starts from the
            // pivot's actual pitch instead of the higher requested one.
            if(m_IsAutoOptimizeAttackViewing)
            {
                m_RotateAngles.x = m_Pivot.eulerAngles.x;
            }
            m_RotateAngles.x = Mathf.Clamp((m_RotateAngles.x + y) % 360f, m_ZoomRotateXMin, m_ZoomRotateXMax);
        }
        if ((m_ControlType & Control.Horizontal) == Control.Horizontal && x != 0)
        {
            // Yaw wraps through % 360, so 350 plus 20 gives 10; the default limits of ±360 leave
            // it unclamped.
            m_RotateAngles.y = Mathf.Clamp((m_RotateAngles.y + x) % 360, m_ZoomRotateYMin, m_ZoomRotateYMax);
        }
        // Same zoom rule as SimpleControllZ.
        if ((m_ControlType & Control.Zoom) == Control.Zoom && z != 0)
        {
            if (m_OriginalDist > m_TargetDist)
            {
                m_OriginalDist = m_TargetDist;
            }
            m_OriginalDist = Mathf.Clamp(m_OriginalDist + z, m_ZoomRangeMin, m_ZoomRangeMax);
            m_RotateAngles.z = m_OriginalDist;
            m_WallCollisionSmoothingFlag = false;
        }
        turnSmoothing = true;
    }
    /// <summary>
    /// Sets absolute angles and distance without moving the rig; UpdateControll turns toward them.
    /// Here y sets pitch and x sets yaw, the reverse of SetControllValuesImmediately. Both distance
    /// fields get z, so no wall-shortened value remains until the next wall cast.
    /// </summary>
    public void SetControllValues(float x, float y, float z)
    {
        m_RotateAngles.x = Mathf.Clamp(y % 360f, m_ZoomRotateXMin, m_ZoomRotateXMax);
        m_RotateAngles.y = Mathf.Clamp(x % 360, m_ZoomRotateYMin, m_ZoomRotateYMax);
        m_OriginalDist = m_TargetDist = Mathf.Clamp(z, m_ZoomRangeMin, m_ZoomRangeMax);
        m_RotateAngles.z = m_OriginalDist;
    }
    /// <summary>
    /// Takes x as pitch and y as yaw and applies everything at once: camera offset, yaw and pitch
    /// are written, and the SmoothDamp velocity is zeroed so the distance blend has no leftover
    /// motion.
    /// </summary>
    public void SetControllValuesImmediately(float x, float y, float z)
    {
        m_RotateAngles.x = Mathf.Clamp(x % 360f, m_ZoomRotateXMin, m_ZoomRotateXMax);
        m_RotateAngles.y = Mathf.Clamp(y % 360, m_ZoomRotateYMin, m_ZoomRotateYMax);
        m_OriginalDist = m_TargetDist = Mathf.Clamp(z, m_ZoomRangeMin, m_ZoomRangeMax);
        m_RotateAngles.z = m_OriginalDist;
        m_CurrentDist = m_TargetDist;
        currentVelocity = 0f;
        m_CamTransform.localPosition = -Vector3.forward * m_TargetDist;
        m_Transform.localRotation = Quaternion.Euler(new Vector3(0, m_RotateAngles.y, 0));
        m_Pivot.localRotation = Quaternion.Euler(new Vector3(m_RotateAngles.x, 0, 0));
    }
    /// <summary>
    /// Starts an eased follow: the rig blends from its present position, local or world to match
    /// m_LocalPosition, to the follow destination over time seconds, shaped by curve or by the
    /// curve already stored. The elapsed counter is left to FollowToTarget, which clears it when a
    /// tween ends.
    /// </summary>
    public void SetTweenFollow(float time, AnimationCurve curve = null)
    {
        m_TweenStartPos = m_LocalPosition ? m_Transform.localPosition : m_Transform.position;
        m_TweenFollowParameter.x = time;
        if (curve != null)
        {
            m_TweenFollowCurve = curve;
        }
    }
    /// <summary>
    /// With isLerp, UpdateFollowSmooth steps m_FollowSmooth toward targetSmooth at smoothSpeed per
    /// second; otherwise it takes targetSmooth on the next update.
    /// </summary>
    public void SetFollowSmooth(float targetSmooth, float smoothSpeed, bool isLerp)
    {
        m_FollowSmoothAdjust = isLerp;
        m_FollowSmoothAdjuestSpeed = smoothSpeed;
        m_TargetFollowSmooth = targetSmooth;
    }
    /// <summary>
    /// Same pattern for the field of view, except that with isLerp false UpdateFieldOfView does
    /// nothing, so the value is stored but not applied.
    /// </summary>
    public void ControllFieldOfView(float fieldOfView, float speed, bool isLerp)
    {
        m_FieldOfViewAdjuest = isLerp;
        m_AdjuestSpeed = speed;
        m_FieldOfViewToAdjuest = fieldOfView;
    }
    /// <summary>
    /// Moves the pivot, which offsets the orbit centre from the root. The tween path first kills
    /// running pivot tweens without completing them, so a new move starts from wherever the pivot
    /// is.
    /// </summary>
    public void SetPivot(float x, float y, float z, bool isTween = true, float during = 0.5f)
    {
        if (UnityExtension.IsNull(m_Pivot))
        {
            Debug.LogError("Camera Pivot is null");
            return;
        }
        if (isTween)
        {
            m_Pivot.DOKill(false);
            m_Pivot.DOLocalMove(new Vector3(x, y, z), during);
        }
        else
        {
            m_Pivot.localPosition = new Vector3(x, y, z);
        }
    }
    /// <summary>
    /// Begins a curve move of moveTime seconds from the rig's current local position; while it
    /// runs, UpdateFunc does no target following. If GetSportData yields null, UpdateCurveMove ends
    /// the move on its next call.
    /// </summary>
    public void StartCurveMove(int curveId, float moveTime)
    {
        m_SimulateCurveId = curveId;
        m_SimulateCurveTime = moveTime;
        m_SimulateCurveMotion = true;
        m_DefaultCurvePos = m_Transform.localPosition;
        m_MotionData = CurveMotionUlitity.GetSportData(curveId);
    }
    /// <summary>
    /// Runs in LateUpdate so the target's movement from this frame's Update calls is already
    /// applied before the camera follows.
    /// </summary>
    private void LateUpdate()
    {
        if (internalCallUpdate)
        {
            UpdateFunc(Time.deltaTime, Time.time);
        }        
    }
    /// <summary>
    /// 手动调用update进行控制，关闭相机脚本内部的自调用
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    /// <param name="time">Time.</param>
    public void UpdateFunc(float deltaTime, float time)
    {
        // Nothing moves without a target, including joystick mode, where the target is the proxy.
        if (m_Target == null)
        {
            return;
        }
        // Hide checks run in joystick mode even while a curve move is active.
        if (m_JoystickMoveMotion)
        {
            UpdateSceneObjShowOrHide(deltaTime);
        }

        // One of curve move, joystick move or plain following moves the root each frame, in that
        // priority.
        if (m_SimulateCurveMotion)
        {
            UpdateCurveMove(deltaTime);
        }
        else if (m_JoystickMoveMotion)
        {
            // Moves the joystick follow target by the input, then follows it.
            UpdateJoystickMove(deltaTime);
        }
        else
        {
            FollowToTarget(deltaTime);
        }
        // Order matters: the wanted distance from UpdateZmooth feeds UpdateControll's blend in the
        // same frame, and UpdateFollowSmooth runs after following, so a new follow rate takes
        // effect next frame.
        UpdateZmooth(deltaTime);
        UpdateControll(deltaTime);
        UpdateFieldOfView(deltaTime);
        UpdateFollowSmooth(deltaTime);
        UpdatePlayerFade();
    }

    /// <summary>
    /// Hides the local entity's avatar through Skin_SetAvatarPartVisible when the camera is closer
    /// than 1 unit and shows it again beyond 1; exactly 1 keeps the current state. It acts only
    /// while the camera follows that entity's own transform, so in joystick mode, where the target
    /// is the proxy, nothing changes.
    /// </summary>
    public void UpdatePlayerFade()
    {
        var entity = GMEntityManager.localEntity;
        if(null != entity)
        {
            if(entity.skinInitialized)
            {
                if(m_Target == entity.transform)
                {
                    if(m_CurrentDist < 1)
                    {
                        if(m_PlayerHideState == 0)
                        {
                            m_PlayerHideState = 1;
                            entity.Skin_SetAvatarPartVisible(-1, false, true);
                        }
                    }
                    else if(m_CurrentDist > 1)
                    {
                        if(m_PlayerHideState == 1)
                        {
                            m_PlayerHideState = 0;
                            entity.Skin_SetAvatarPartVisible(-1, true, true);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Proxy transform the camera follows in joystick mode; created once and reused.
    /// </summary>
    Transform m_JoystickFollowTarget;
    /// <summary>
    /// Switches the camera to follow a proxy placed at the local player's position; the proxy is
    /// parented under parent only when first created. New empty hide lists replace the old ones, so
    /// SetHideGo registrations made before this call are dropped from the lists.
    /// </summary>
    public void StartJoystickMove(Transform parent)
    {
        if (!m_JoystickFollowTarget)
        {
            m_JoystickFollowTarget = new GameObject("joystickFollowTarget").transform;
            m_JoystickFollowTarget.SetParentEx(parent);
        }
        m_JoystickFollowTarget.SetActive(true);
        var player = GMEntityManager.localEntity;        
        Target = m_JoystickFollowTarget;
        float x, y, z;
        player.GetPosition(out x, out y, out z);
        m_JoystickFollowTarget.localPosition = new Vector3(x, y, z);
        checkHideGos = new List<GameObject>();
        checkCacheHideGos = new List<GameObject>();
    }

    /// <summary>
    /// Returns the camera to the local player's transform, deactivates the proxy and re-enables
    /// every mesh the hide check cached.
    /// </summary>
    public void StopJoystickMove()
    {
        var player = GMEntityManager.localEntity;
        Target = player.transform;
        if (m_JoystickFollowTarget)
            m_JoystickFollowTarget.SetActive(false);
        ClearHideGos();
    }
    /// <summary>
    /// Moves the proxy in the camera's ground plane, then follows it as a normal target. Keyboard
    /// axes are read only when the cross-platform axis is exactly 0 and are snapped to -1, 0 or 1,
    /// so any key press moves at full speed.
    /// </summary>
    void UpdateJoystickMove(float deltaTime)
    {
        var h = CrossPlatformInputManager.GetAxisHorizontal();
        var v = CrossPlatformInputManager.GetAxisVertical();
        var z = CrossPlatformInputManager.GetAxisVectorZ();

        if(h == 0f)
        {
            h = Input.GetAxis("Horizontal");
            h = h > 0 ? 1: h < 0 ? -1: 0;
        }
        if (v == 0f)
        {
            v = Input.GetAxis("Vertical");
            v = v > 0 ? 1 : v < 0 ? -1 : 0;
        }

        // With speed 30 and delta 0.02, full forward input moves the proxy 0.6 units along the
        // camera's flattened forward.
        var followPos = m_JoystickFollowTarget.localPosition;
        var dircetion = ConverstDirection(h, v);
        followPos += dircetion * m_JoystickMoveSpeed * deltaTime;
        Vector3 ret;
        // The follow target only moves where a floor height exists. Otherwise it stays where it
        // is. The box is cast as far as the other floor casts, so it reaches the floor the target
        // stands on from its raised start.
        if (PelviZaUtility.GetFloorHeight(followPos.x, followPos.y, followPos.z, out ret, 1, 1000f))
        {
            m_JoystickFollowTarget.localPosition = followPos;
        }

        FollowToTarget(deltaTime);
    }

    /// <summary>
    /// Registers an object whose mesh renderers the hide check may switch off; renderers sharing
    /// their object with a MeshCollider are left out and never toggled here. Renderers are keyed by
    /// object name, so a second object under an already used name gets no entry of its own. Null
    /// and already registered objects are ignored.
    /// </summary>
    public void SetHideGo(GameObject go)
    {
        if (go)
        {
            if (checkHideGos == null)
            {
                checkHideGos = new List<GameObject>();
                checkCacheHideGos = new List<GameObject>();
            }
                
            if (!checkHideGos.Contains(go))
            {
                if (checkMeshDic == null)
                    checkMeshDic = new Dictionary<string, List<MeshRenderer>>();
                checkHideGos.Add(go);
                var meshs = go.GetComponentsInChildren<MeshRenderer>();
                List<MeshRenderer> cacheCheckMeshRenderer = new List<MeshRenderer>();
                foreach(var mesh in meshs)
                {
                    if(mesh.GetComponent<MeshCollider>() == null)
                        cacheCheckMeshRenderer.Add(mesh);
                }

                if (!checkMeshDic.ContainsKey(go.name))
                    checkMeshDic.Add(go.name, cacheCheckMeshRenderer);
            }
        }
    }

    /// <summary>
    /// Re-enables every cached renderer and empties all registrations; does nothing before the
    /// lists exist.
    /// </summary>
    public void ClearHideGos()
    {
        if (checkHideGos != null)
        {
            if (checkMeshDic != null)
            {
                foreach(var name in checkMeshDic.Keys)
                {
                    foreach(MeshRenderer mr in checkMeshDic[name])
                    {
                        mr.enabled = true;
                    }
                }
                checkMeshDic.Clear();
            }
            checkHideGos.Clear();
            checkCacheHideGos.Clear();
        }
    }

    /// <summary>
    /// Throttles the box sweep: with the 0.5 s step at 60 frames per second, a check runs about
    /// every 30 frames.
    /// </summary>
    void UpdateSceneObjShowOrHide(float deltaTime)
    {
        checkHideTime += deltaTime;

        if (checkHideTime >= checkHideTimeStep)
        {
            checkHideTime = 0;
            UpSceneObjShowOrHide();
        }
    }

    List<GameObject> checkHideGos;
    List<GameObject> checkCacheHideGos;
    float checkHideTime;

    Dictionary<string, List<MeshRenderer>> checkMeshDic;

    /// <summary>
    /// Sweeps a box from the main camera toward the pivot, up to m_CheckCollideDistance, then hides
    /// each registered object hit by the sweep and shows all others. The hit array is kept in
    /// checkHits.
    /// </summary>
    void UpSceneObjShowOrHide()
    {
        if (checkHideGos == null)
            return;
        RaycastHit[] hits = Physics.BoxCastAll(XCamera.mainCamera.transform.position, m_CheckCollideScale,
            (Pivot.position - XCamera.mainCamera.transform.position).normalized, Quaternion.identity, m_CheckCollideDistance);
        checkHits = hits;
        if (hits.Length > 0)
        {
            checkCacheHideGos.Clear();
            for (int hi = 0; hi < hits.Length; hi++)
            {
                
                    // Matching uses the hit transform's parent, so a registered object is found
                    // only through its direct children's colliders; a collider at the root has none.
                    if (hits[hi].transform.parent && checkHideGos.Contains(hits[hi].transform.parent.gameObject) && !checkCacheHideGos.Contains(hits[hi].transform.parent.gameObject))
                    {
                        checkCacheHideGos.Add(hits[hi].transform.parent.gameObject);
                    }
            }

            // Each registered object is set every check, so an object shows again on the first
            // check that no longer hits it.
            foreach (var ig in checkHideGos)
            {
                if (checkCacheHideGos.Contains(ig))
                {
                    RefreshMeshArray(ig.name, false);
                }
                else
                {
                    RefreshMeshArray(ig.name, true);
                }
            }
        }
        else
        {
            //清空所有
            foreach (var ig in checkHideGos)
            {
                RefreshMeshArray(ig.name, true);
            }
        }
    }

    /// <summary>
    /// Names without cached renderers are ignored.
    /// </summary>
    void RefreshMeshArray(string goName, bool isEnabled)
    {
        if (checkMeshDic.ContainsKey(goName))
        {
            foreach (MeshRenderer mr in checkMeshDic[goName])
            {
                mr.enabled = isEnabled;
            }
        }
    }


    /// <summary>
    /// Like ConverstDirection but keeps the vertical part of the camera's forward and adds z
    /// straight up.
    /// </summary>
    Vector3 ConverstDirectionZ(float h, float v, float z)
    {
        Vector2 direction = new Vector2(h, v);
        if (direction.sqrMagnitude > 1)
        {
            direction.Normalize();
        }
        Transform cameraTransform = XCamera.mainCameraTransform;
        return direction.x * cameraTransform.right +
        direction.y * Vector3.Scale(cameraTransform.forward, new Vector3(1, 1, 1)).normalized + z * Vector3.up;
    }
    /// <summary>
    /// Turns stick input into a world direction relative to the main camera: x along its right, y
    /// along its forward flattened to the ground. Input longer than 1 is normalized, so (1, 1)
    /// becomes about (0.71, 0.71) and diagonals are not faster.
    /// </summary>
    Vector3 ConverstDirection(float h, float v)
    {
        Vector3 direction = new Vector2(h, v);
        if (direction.sqrMagnitude > 1)
        {
            direction.Normalize();
        }
        Transform cameraTransform = XCamera.mainCameraTransform;
        return direction.x * cameraTransform.right +
        direction.y * Vector3.Scale(cameraTransform.forward, new Vector3(1, 0, 1)).normalized;
    }

    /// <summary>
    /// Computes a destination, either the target itself or a lerp toward it at m_FollowSmooth per
    /// second, then places the rig between m_TweenStartPos and that destination by the curve value
    /// t. Without a tween t is 1, so the rig goes straight to the destination. Outside joystick
    /// mode a distance of 50 or more snaps to the target; this test uses world positions in both
    /// branches.
    /// </summary>
    void FollowToTarget(float delta)
    {
        float t = 1;
        if (m_TweenFollowParameter.x > 0)
        {
            m_TweenFollowParameter.y += delta;
            m_TweenFollowParameter.y = Mathf.Min(m_TweenFollowParameter.y, m_TweenFollowParameter.x);
            // With duration 0.5 s and 0.2 s elapsed the curve is evaluated at 0.4; elapsed is
            // capped at the duration, so the last step evaluates at 1.
            t = m_TweenFollowCurve.Evaluate(m_TweenFollowParameter.y / m_TweenFollowParameter.x);
        }

        if (m_LocalPosition)
        {
            // With m_FollowSmooth 5 and delta 0.02, the rig covers 10% of the remaining gap this
            // frame.
            Vector3 destPos = m_FollowSmooth == 0.0f || (!m_JoystickMoveMotion &&  Vector3.Distance(m_Transform.position, m_Target.position) >= 50.0f) ?
            m_Target.localPosition : Vector3.Lerp(m_Transform.localPosition, m_Target.localPosition, m_FollowSmooth * delta);
            // LerpUnclamped lets curve values outside 0..1 overshoot past the start or the
            // destination.
            m_Transform.localPosition = Vector3.LerpUnclamped(m_TweenStartPos, destPos, t);
            // When no tween runs both parts are already 0, so this just clears them again.
            if (m_TweenFollowParameter.y >= m_TweenFollowParameter.x)
            {
                m_TweenFollowParameter.Set(0, 0, 0);
            }
        }
        else
        {
            Vector3 destPos = m_FollowSmooth == 0.0f || (!m_JoystickMoveMotion && Vector3.Distance(m_Transform.position, m_Target.position) >= 50.0f) ?
            m_Target.position : Vector3.Lerp(m_Transform.position, m_Target.position, m_FollowSmooth * delta);
            m_Transform.position = Vector3.LerpUnclamped(m_TweenStartPos, destPos, t);
            if (m_TweenFollowParameter.y >= m_TweenFollowParameter.x)
            {
                m_TweenFollowParameter.Set(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Steps m_FollowSmooth toward m_TargetFollowSmooth by m_FollowSmoothAdjuestSpeed per second
    /// without overshoot: from 2 toward 5 at speed 3 with delta 0.1 gives 2.3. With adjustment off
    /// it copies the target each frame.
    /// </summary>
    void UpdateFollowSmooth(float delta)
    {
        if (m_FollowSmoothAdjust)
        {

            if (m_TargetFollowSmooth > m_FollowSmooth)
            {
                m_FollowSmooth = Mathf.Clamp(m_FollowSmooth + m_FollowSmoothAdjuestSpeed * delta,
            0f, m_TargetFollowSmooth);
            }
            else if(m_TargetFollowSmooth < m_FollowSmooth)
            {
                m_FollowSmooth = Mathf.Clamp(m_FollowSmooth - m_FollowSmoothAdjuestSpeed * delta,
           m_TargetFollowSmooth, float.PositiveInfinity);
            }
        }
        else
        {
            m_FollowSmooth = m_TargetFollowSmooth;
        }
    }
    /// <summary>
    /// Same stepping for the field of view, only while m_FieldOfViewAdjuest is set; the flag stays
    /// set after the value is reached, holding it there.
    /// </summary>
    void UpdateFieldOfView(float delta)
    {
        if (m_FieldOfViewAdjuest)
        {
            if (m_FieldOfViewToAdjuest > m_camera.fieldOfView)
            {
                m_camera.fieldOfView = Mathf.Clamp(m_camera.fieldOfView + m_AdjuestSpeed * delta, 
                    0f, m_FieldOfViewToAdjuest);
            }
            else if (m_FieldOfViewToAdjuest < m_camera.fieldOfView)
            {
                m_camera.fieldOfView = Mathf.Clamp(m_camera.fieldOfView - m_AdjuestSpeed * delta,
                    m_FieldOfViewToAdjuest, float.PositiveInfinity);
            }
            else
            {
                m_camera.fieldOfView = m_FieldOfViewToAdjuest;
            }
        }
    }
    /// <summary>
    /// Computes m_TargetDist, where the camera should sit. With wall collision off it is just the
    /// user distance. Otherwise it is recomputed only on frames whose count is a multiple of 5 and
    /// left unchanged between them: user distance plus m_ZoomAddValue, widened for a distant attack
    /// target, reduced by angle zoom, then shortened to the nearest qualifying hit behind the
    /// pivot.
    /// </summary>
    void UpdateZmooth(float delta)
    {
        if (WallCollisionEnable == false)
        {
            m_TargetDist = m_RotateAngles.z;
            return;
        }

        int count = UnityEngine.Time.frameCount;
        
        if(count % 5 != 0)
        {
            return;
        }
        
        m_TargetDist = m_RotateAngles.z + m_ZoomAddValue;
        
        if (m_Target && m_AttackTarget && m_AttackTarget.gameObject.activeSelf && m_AutoOptimizeAttackTargetView)
        {
            var originalDis = 5f;
            var currentDis = Vector3.Distance(m_Target.position, m_AttackTarget.position);
            if(currentDis > originalDis)
            {
                m_TargetDist += (currentDis - originalDis) * m_AutoOptimizeZoomFactor;
            }
        }

        // Angle zoom: with limit 25, captured value 8 and pitch 10, t is 0.6 and the distance
        // becomes 3.2; at pitch 0 it reaches 0.
        if (m_EnabledAngleZoom && m_RotateAngles.x <= m_XAngleZoomValue)
        {
            if(m_XAngleZoomBeginValue == -1)
            {
                m_XAngleZoomBeginValue = m_TargetDist;
            }
            var t = Mathf.InverseLerp(m_XAngleZoomValue, 0, m_RotateAngles.x);
            m_TargetDist = Mathf.Lerp(m_XAngleZoomBeginValue, 0, t);
        }

        // The cast runs from the pivot backward along the camera's line, out to the wanted
        // distance.
        m_Ray.origin = m_Pivot.position;
        m_Ray.direction = -m_Pivot.forward;

        // Slots are cleared first because the non-alloc cast fills only as many slots as it hits
        // while the scan below reads all three, so stale hits from an earlier cast would otherwise
        // count.
        for (int i = 0; i < m_Hits.Length; i++)
        {
            m_Hits[i] = new RaycastHit();
        }

        for (int i = 0; i < m_CameraHits.Length; i++)
        {
            m_CameraHits[i] = new RaycastHit();
        }
        bool goOut = true;
        bool hasHits = false;
        {
            while (goOut)
            {
                int numberOfHits = Physics.SphereCastNonAlloc(m_Ray, m_SphereCastRadius, m_Hits, m_TargetDist);
                if (numberOfHits > 0)
                {
                    // sort the hits if necs
                    if (m_Hits.Length != 0)
                    {
                        // The whole buffer, cleared slots included, is sorted with
                        // m_RayHitComparer before the scan.
                        System.Array.Sort(m_Hits, m_RayHitComparer);
                    }

                    float dist = Mathf.Infinity;
                    // The flag is recomputed whenever the cast hits anything; with no hit at all
                    // it keeps its last value.
                    m_WallCollisionSmoothingFlag = false;
                    for (int i = 0; i < m_Hits.Length; i++)
                    {
                        // make sure we didnt hit something thats not allowed
                        if (m_Hits[i].collider != null && m_Hits[i].distance < dist && !m_Hits[i].collider.isTrigger && m_Hits[i].collider.attachedRigidbody == null && !m_Hits[i].collider.CompareTag(m_IgnoreTag))
                        {
                            // A hit counts only if its collider is solid, not a trigger, has no
                            // rigidbody, lacks m_IgnoreTag and is nearer than any counted hit.
                            // Objects whose name ends in _cameraHitSign count when their distance
                            // is non-zero, since a sphere cast reports distance 0 for colliders it
                            // overlaps at the start. Other colliders count only if their bounds
                            // contain the wanted camera point.
                            if (m_Hits[i].collider.transform.name.EndsWithEx("_cameraHitSign"))
                            {
                                if (m_Hits[i].distance != 0)
                                {
                                    hasHits = true;
                                    dist = m_Hits[i].distance;
                                    // In pivot space the camera line runs along negative z, so -z
                                    // is the distance: a hit at local z -3.5 limits the distance
                                    // to 3.5.
                                    var temp = m_Pivot.InverseTransformPoint(m_Hits[i].point);
                                    m_TargetDist = Mathf.Min(m_TargetDist, -temp.z);
                                    m_WallCollisionSmoothingFlag = true;
                                    goOut = false;
                                }
                            }
                            else if (m_Hits[i].collider.bounds.Contains(m_Pivot.position - m_Pivot.forward * m_TargetDist))
                            {
                                hasHits = true;
                                dist = m_Hits[i].distance;
                                var temp = m_Pivot.InverseTransformPoint(m_Hits[i].point);
                                m_TargetDist = Mathf.Min(m_TargetDist, -temp.z);
                                m_WallCollisionSmoothingFlag = true;
                                goOut = false;
                            }
                        }
                    }
                    if (goOut && hasHits)
                    {
                        m_Ray.origin += m_Pivot.forward;
                    }
                    else
                    {
                        goOut = false;
                    }
                }
                else
                {
                    goOut = false;
                }
            }
        }

    }

    /// <summary>
    /// Places the rig at the start position plus the curve offset for elapsed over duration,
    /// sampling before advancing time. With duration 1 and delta 0.3 the samples are 0, 0.3, 0.6
    /// and 0.9, after which the move ends with the rig at the 0.9 sample.
    /// </summary>
    private void UpdateCurveMove(float delta)
    {
        if(m_MotionData != null)
        {
            float t = m_CurveMoveCurrentTime / m_SimulateCurveTime;
            var position = CurveMotionUlitity.GetMotionPos3DCurve(m_MotionData, t);
            m_Transform.localPosition = m_DefaultCurvePos + position;

            m_CurveMoveCurrentTime += delta;
            if (m_CurveMoveCurrentTime > m_SimulateCurveTime)
            {
                m_SimulateCurveMotion = false;
                m_CurveMoveCurrentTime = 0;
                m_MotionData = null;
            }
        }
        else
        {
            // Without curve data the move ends at once.
            m_SimulateCurveMotion = false;
            m_CurveMoveCurrentTime = 0;
        }
    }

    public Vector3 getMMOCameraPos(){
        return m_Transform.localPosition;
    }

    /// <summary>
    /// Pitch comes from the pivot and yaw from the root, both local Euler angles from 0 to 360; z
    /// is 0.
    /// </summary>
    public Vector3 getMMOCameraRotate(){
        return new Vector3(m_Pivot.localEulerAngles.x, m_Transform.localEulerAngles.y);
    }

    /// <summary>
    /// Uniform-speed progress for yaw and pitch, reset by the IsUniformVelocity setter and when
    /// each axis's turn ends.
    /// </summary>
    public float progress = 0f;
    public float xProgress = 0f;

    /// <summary>
    /// SmoothDamp velocity for the distance blend; SetControllValuesImmediately zeroes it.
    /// </summary>
    float currentVelocity;

    /// <summary>
    /// Rig position at the last swing check; a swing step needs the rig to have moved since then.
    /// </summary>
    Vector3 lastTailPos;

    //优化lag
    bool turnSmoothing;

    /// <summary>
    /// Set while turning toward an attack target and kept after that ends, so the yaw keeps the
    /// attack-speed blend until within 5 degrees of the requested yaw.
    /// </summary>
    bool isToPlayer;

    float delayTimer;

    public float tempAnglesOffset;

    /// <summary>
    /// True from the first swing step until the yaw reaches targetAngel or the swing is abandoned;
    /// while set, the goal angles and the measured gap stay fixed.
    /// </summary>
    bool isResetingTailing = false;

    RaycastHit[] checkHits;

    /// <summary>
    /// Swing goal: the target's yaw in the 0..360 form here and in the -360..0 form in
    /// minustargetAngel, so the shorter way round can be taken on either side of 0.
    /// </summary>
    float targetAngel;

    float minustargetAngel;

    /// <summary>
    /// Applies the frame's turning and distance: the optional tail-follow swing and attack-target
    /// look first adjust the requested yaw in m_RotateAngles, then the root (yaw) and pivot (pitch)
    /// turn toward the requested angles by lerp, uniform-speed lerp or at once, and finally
    /// m_CurrentDist blends toward m_TargetDist and places the camera.
    /// </summary>
    private void UpdateControll(float delta)
    {
        bool isTailing = false;
        if (m_TailFollow && m_TailFollowRotateSpeed >= 0.01f)
        {
            // The swing logic waits until m_DelayTime seconds of tail follow have passed.
            delayTimer += delta;
            if(delayTimer >= m_DelayTime)
            {
                //precentRange: handle turnAngles when closed to 0
                if (!isResetingTailing && tempAnglesOffset <= 0 && tempAnglesOffset <= m_TailFollowAnglesOffest)
                {
                    // Measures the gap between the rig's and the target's facing when no swing is
                    // running.
                    tempAnglesOffset = Vector3.Angle(m_Transform.forward, m_Target.forward);
                }

                // With defaults, a gap of 70 uses stop angle 20 and 90 degrees per second, and the
                // rig swings while the live gap is 20 or more.
                if (tempAnglesOffset > m_TailFollowAnglesOffest)
                {
                    float tailBackAngle = Vector3.Angle(m_Transform.forward, m_Target.forward);
                    var tailBack = tempAnglesOffset < m_TailFollowAnglesOffestTwo ? m_TailFollowAnglesBack: m_TailFollowAnglesBackTwo;
                    var speed = tempAnglesOffset < m_TailFollowAnglesOffestTwo ? m_TailFollowRotateSpeed : m_TailFollowRotateSpeedEx;

                    if (tailBackAngle >= tailBack)
                    {
                        if(Vector3.Distance(lastTailPos, m_Transform.position) >= TailFollowEnabledDistance)
                        {
                            if (!isResetingTailing)
                            {
                                targetAngel = m_Target.eulerAngles.y;
                                minustargetAngel = m_Target.eulerAngles.y;
                            }

                            isResetingTailing = true;
                            // Yaw is brought into 0..360 so the comparisons below use the same
                            // range as targetAngel.
                            if (m_RotateAngles.y < 0)
                            {
                                m_RotateAngles.Set(m_RotateAngles.x, m_RotateAngles.y + 360, m_RotateAngles.z);
                            }
                            if (targetAngel < 0)
                            {
                                targetAngel += 360f;
                            }
                            if (minustargetAngel > 0)
                            {
                                minustargetAngel -= 360f;
                            }

                            if (m_RotateAngles.y > targetAngel)
                            {
                                /*
                                 * 扭动的角度是，240度（rotate.y）> 10度（target.y）
                                 * 240 - 10 = 230但是，实际上是扭动130度就可以了！
                                 * 原因是.x原本尾随的方向是Vector3.forword == eulerAngle（0~360）
                                 * 但是角色的方向是（-180°~180°），所以当在forward方向左右扭动时候，需要反向（往左扭120度，往右扭130度）
                                 * 第一次左右扭动后，尾巴的方向就超过了360°
                                 * */

                                var minusAngle = m_RotateAngles.y - targetAngel;     // 连接角度2方式计算 （360 - 240）-（360-10）
                                // With yaw 300 and goal 100, going down costs 200 and going up
                                // past 360 costs 160, so yaw is shifted to -60 and raised toward
                                // 100; next frame it is shifted back into 0..360 and the test
                                // repeats.
                                var plusAngle = 360f - m_RotateAngles.y + targetAngel;

                                if (minusAngle < plusAngle)
                                {
                                    m_RotateAngles.y = Mathf.Clamp(m_RotateAngles.y - delta * speed, targetAngel, m_RotateAngles.y);
                                }
                                else
                                {
                                    m_RotateAngles.Set(m_RotateAngles.x, m_RotateAngles.y - 360f, m_RotateAngles.z);
                                    m_RotateAngles.y = Mathf.Clamp(m_RotateAngles.y + delta * speed, m_RotateAngles.y, targetAngel);
                                }
                            }
                            else
                            {
                                /*
                                 * 扭动的角度是，10度（rotate.y）>= 10度（target.y）
                                 * 均是正值
                                 * */
                                var minusAngle = targetAngel - m_RotateAngles.y;
                                // With yaw 10 and goal 350 (minus form -10), going up costs 340
                                // and going down costs 20, so yaw is lowered toward -10.
                                var plusAngle = m_RotateAngles.y - minustargetAngel;
                                
                                if (minusAngle > plusAngle)
                                {
                                    m_RotateAngles.y = Mathf.Clamp(m_RotateAngles.y - delta * speed, minustargetAngel, m_RotateAngles.y);
                                }
                                else
                                {
                                    m_RotateAngles.y = Mathf.Clamp(m_RotateAngles.y + delta * speed, m_RotateAngles.y, targetAngel);
                                }
                            }
                            // Only a frame that actually turned counts as tailing; UpdateControll
                            // then sets yaw directly instead of smoothing it, unless an input turn
                            // is pending.
                            isTailing = true;
                        }
                        lastTailPos = m_Transform.position;
                    }
                    else
                    {
                        // The live gap is below the stop angle, so the swing ends and the delay
                        // starts over.
                        ResetTailingParam();
                    }
                }
                else
                {
                    tempAnglesOffset = 0;
                }

                // An exact match ends the swing, which happens when the clamp lands on
                // targetAngel.
                if (isResetingTailing && m_RotateAngles.y == targetAngel)
                {
                    ResetTailingParam();
                }

            }
        }
        else
        {
            //重设tailing的参数
            isResetingTailing = false;
            delayTimer = 0;
            tempAnglesOffset = 0;
        }

        bool toAttackTarget = false;
        // Turning toward the attack target needs it active, auto-look on, and at least
        // m_AttackToTargetDis from the target; closer than that, the yaw is left alone.
        if (m_AttackTarget != null && m_AttackTarget.gameObject.activeSelf && m_AutoLookAttackTarget && Vector3.Distance(m_AttackTarget.position, m_Target.position) >= m_AttackToTargetDis)
        {
            
            var forward = (m_AttackTarget.position - m_Target.position).normalized;
            var angle = 0f;
            var axis = Vector3.zero;
            Quaternion.LookRotation(forward).ToAngleAxis(out angle, out axis);

            // For a level direction the axis points straight up or down, so angle times axis.y is
            // the signed yaw: a direction along world +X gives 90 degrees about +Y, hence yaw 90.
            m_RotateAngles.y = angle * axis.y;
            toAttackTarget = true;
            isToPlayer = true;
        }

        var x = m_RotateAngles.x;
        var y = m_RotateAngles.y;
        // Recomputed below each frame; stays false when the smoothed branch is skipped.
        m_IsAutoOptimizeAttackViewing = false;

        // Smoothed turning runs when a turn rate is set and no swing step happened this frame, or
        // when input set turnSmoothing.
        if ((m_TurnSmoothing > 0f && !isTailing) || turnSmoothing == true)
        {
            if (m_AttackTarget != null && m_AttackTarget.gameObject.activeSelf && m_AutoOptimizeAttackTargetView)
            {
                // Builds the ray to the top edge of the view at the attack target's distance from
                // half the vertical field of view. targetX adds the pitch toward the aim point
                // (attack target plus m_AutoOptimizeAttackTargetPosition) to the pitch gap between
                // camera forward and that edge ray, using Euler angles as Unity reports them. The
                // result can only lower the pitch.
                var angle = m_camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
                var distant = Vector3.Distance(m_CamTransform.position, m_AttackTarget.position);
                var rightDistant = distant * Mathf.Tan(angle);
                
                var normal = (m_AttackTarget.position + m_AutoOptimizeAttackTargetPosition - m_CamTransform.position).normalized;
                var o = Quaternion.LookRotation(m_CamTransform.forward).eulerAngles;

                var rightNormal = (m_CamTransform.position + m_CamTransform.up * rightDistant + m_CamTransform.forward * distant - m_CamTransform.position).normalized;
                rightNormal = Quaternion.LookRotation(rightNormal).eulerAngles;

                normal = Quaternion.LookRotation(normal).eulerAngles;
                var targetX = o.x - rightNormal.x + normal.x;
                if (rightNormal.x < ZoomRotateXMax && targetX > m_ZoomRotateXMin)
                {
                    x = Mathf.Min(x, targetX);
                    m_IsAutoOptimizeAttackViewing = Mathf.Abs((m_RotateAngles.x - x)) > 1f;
                }
            }

            var destyRot = Quaternion.Euler(new Vector3(0, y, 0));
            var destxRot = Quaternion.Euler(new Vector3(x, 0, 0));
            if (toAttackTarget)
            {
                var temp = m_AttackToTargetSpeed * delta;
                // The blend factor shrinks with the remaining angle: speed 6, delta 0.02 and 90
                // degrees left give 0.12 times 0.5, so 0.06.
                temp *= (1f - Mathf.InverseLerp(0f, 180f, Quaternion.Angle(m_Transform.localRotation, destyRot)));
                m_Transform.localRotation = Quaternion.Lerp(m_Transform.localRotation, destyRot,
                    temp);
            }
            else if (isToPlayer)
            {
                var temp = m_AttackToTargetSpeed * delta;
                temp *= (1f - Mathf.InverseLerp(0f, 180f, Quaternion.Angle(m_Transform.localRotation, destyRot)));
                m_Transform.localRotation = Quaternion.Lerp(m_Transform.localRotation, destyRot,
                    temp);
                if(Quaternion.Angle(m_Transform.localRotation, destyRot) < 5f)
                {
                    isToPlayer = false;
                }
            }
            else
            {
                //均速
                if (IsUniformVelocity)
                {
                    // Lerps from a captured start with progress rising by m_TurnSmoothing per
                    // second, so a turn takes 1/m_TurnSmoothing seconds whatever its size;
                    // Quaternion.Lerp treats progress above 1 as 1.
                    if(lastUniformVelocityQuaternion == Quaternion.identity)
                    {
                        lastUniformVelocityQuaternion = m_Transform.localRotation;
                    }
                    progress += delta * m_TurnSmoothing;
                    m_Transform.localRotation = Quaternion.Lerp(lastUniformVelocityQuaternion, destyRot,
                        progress);

                    if (Quaternion.Angle(m_Transform.localRotation, destyRot) < 0.1f)
                    {
                        lastUniformVelocityQuaternion = Quaternion.identity;
                        progress = 0;
                    }
                }
                else
                {
                    // Each frame closes m_TurnSmoothing times delta of the remaining yaw: 5 and
                    // 0.02 close a tenth.
                    m_Transform.localRotation = Quaternion.Slerp(m_Transform.localRotation, destyRot,
                    m_TurnSmoothing * delta);
                }
            }
            if (IsUniformVelocity)
            {
                if (lastUniformVelocityXQuaternion == Quaternion.identity)
                {
                    lastUniformVelocityXQuaternion = m_Pivot.localRotation;
                }
                xProgress += delta * m_TurnSmoothing;
                m_Pivot.localRotation = Quaternion.Lerp(lastUniformVelocityXQuaternion, destxRot,
                   xProgress);

                if (Quaternion.Angle(m_Pivot.localRotation, destxRot) < 0.1f)
                {
                    lastUniformVelocityXQuaternion = Quaternion.identity;
                    xProgress = 0;
                }
            }
            else
            {
                m_Pivot.localRotation = Quaternion.Lerp(m_Pivot.localRotation, destxRot,
                            m_TurnSmoothing * delta);
            }

            // Once both axes are within 0.1 degrees the input turn is done: a running turn-rate
            // tween is killed and its saved value restored, and uniform mode switches off.
            if (Quaternion.Angle(m_Pivot.localRotation, destxRot) < 0.1f && Quaternion.Angle(m_Transform.localRotation, destyRot) <= 0.1f)
            {
                resetTurnSmoothing();
                IsUniformVelocity = false;
                turnSmoothing = false;
            }
        }
        else
        {
            var destxRot = Quaternion.Euler(new Vector3(x, 0, 0));

            // Without smoothing, pitch is set at once, except during a swing step with a turn rate
            // set, when pitch still eases.
            if (isTailing && m_TurnSmoothing > 0)
            {
                m_Pivot.localRotation = Quaternion.Lerp(m_Pivot.localRotation, destxRot,
                            m_TurnSmoothing *delta);
            }
            else
            {
                m_Pivot.localRotation = Quaternion.Euler(new Vector3(x, 0, 0));
            }
            // Yaw is set directly in this branch.
            m_Transform.localRotation = Quaternion.Euler(new Vector3(0, y, 0));
        }

        // A wall-shortened target uses m_WallCollisionTime while moving in and
        // m_WallCollisionReturnTime while moving out, and lifts the lower clamp so walls can bring
        // the camera inside m_ZoomRangeMin. A positive m_ZoomAddValue raises the upper clamp, so
        // 10 plus 2 gives 12.
        var zoomTime = m_ZoomTime;
        var zoomRangeMin = m_ZoomRangeMin;
        if(m_WallCollisionSmoothingFlag == true)
        {
            zoomTime = m_CurrentDist > m_TargetDist ? m_WallCollisionTime : m_WallCollisionReturnTime;
            zoomRangeMin = float.MinValue;
        }
        m_CurrentDist = Mathf.SmoothDamp(m_CurrentDist, m_TargetDist, ref currentVelocity, zoomTime);
        if (m_ZoomAddValue > 0)
        {
            m_CurrentDist = Mathf.Clamp(m_CurrentDist, zoomRangeMin, Mathf.Max(m_ZoomRangeMax + m_ZoomAddValue, m_ZoomRangeMax));
        }
        else
        {
            m_CurrentDist = Mathf.Clamp(m_CurrentDist, zoomRangeMin, m_ZoomRangeMax);
        }


        if (MoveCamera)
        {
            m_CamTransform.localPosition = -Vector3.forward * m_CurrentDist;
        }

        if(onControllEvent != null)
        {
            // A failing subscriber is logged through XLogger and does not stop UpdateFunc's
            // remaining steps.
            try
            {
                onControllEvent();
            }
            catch(Exception e)
            {
                XLogger.ERROR(e);
            }            
        }
    }


    /// <summary>
    /// Ends a swing and restarts the delay; the goal angles are re-read when the next swing starts.
    /// </summary>
    void ResetTailingParam()
    {
        isResetingTailing = false;
        delayTimer = 0;
        tempAnglesOffset = 0;
    }

    DG.Tweening.Tween tween;
    float temp_TurnSmoothing;
    /// <summary>
    /// Tweens m_TurnSmoothing from its current value to endValue over time seconds, replacing any
    /// running tween. The start value is saved for resetTurnSmoothing, so calling this again
    /// mid-tween saves the value reached so far.
    /// </summary>
    public void TweenTurnSmoothing(float endValue = 2.5f, float time = 0.5f)
    {
        if(tween != null)
        {
            tween.Kill();
        }
        temp_TurnSmoothing = m_TurnSmoothing;
        tween = DOVirtual.Float(temp_TurnSmoothing, endValue, time, (x) => {
            m_TurnSmoothing = x;
        });
    }
    /// <summary>
    /// Kills the tween and restores the saved rate; with no tween created yet, m_TurnSmoothing is
    /// left as it is. UpdateControll calls this when an input turn completes.
    /// </summary>
    void resetTurnSmoothing()
    {
        if (tween != null)
        {
            tween.Kill();
            m_TurnSmoothing = temp_TurnSmoothing;
        }
    }
    /// <summary>
    /// Kills the turn-rate tween so its callback stops writing to this component after it is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if(tween != null)
        {
            tween.Kill();
        }
    }
    /// <summary>
    /// Builds the hierarchy Awake looks up: the MMOCamera root, a Pivot 1.45 units up and a Camera
    /// tagged MainCamera. The component is added last because AddComponent runs Awake at once on
    /// this active object, and Awake needs Pivot and Camera to exist.
    /// </summary>
    public static MMOCamera CreateCamera()
    {
        GameObject cameraObj = new GameObject("MMOCamera");
        Transform pivotTrans = new GameObject("Pivot").transform;
        pivotTrans.SetParent(cameraObj.transform);
        pivotTrans.localPosition = new Vector3(0f, 1.45f, 0f);

        GameObject tempCamObj = new GameObject("Camera");
        tempCamObj.transform.SetParent(pivotTrans);
        tempCamObj.AddComponent<Camera>().tag = "MainCamera";
        return cameraObj.AddComponent<MMOCamera>();
    }
    private void OnDrawGizmos()
    {
        if (m_Target == null || m_CamTransform == null || m_Pivot == null)
        {
            return;
        }
    }
    /// <summary>
    /// Bit flags: combine with | and test with &amp;, as SimpleControll does.
    /// </summary>
    [Flags]
    public enum Control
    {
        Horizontal  = 1,
        Vertical    = 1 << 1,
        Zoom        = 1 << 2,
    }
}
