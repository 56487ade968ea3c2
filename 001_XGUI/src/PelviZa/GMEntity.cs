/*
 * Wraps one scene GameObject as a game entity: SetBaseData binds ids and the object and runs the
 * Move, CullGroup and State setup, Update and LateUpdate are ticked from outside, and Release
 * followed by Dispose tears it down. The bridge methods pass transform data in and out as plain
 * floats. Visibility is a bit mask in which each set bit hides the entity for one reason; only
 * changes between "no bits" and "some bits" reach OnVisible, which informs the skin and the static
 * onVisibleEvent listeners. The animation section keeps one Animator per main-avatar part type and
 * sends each parameter write to every animator whose part tag fits the caller's tag mask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static XCullingGroup;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Animations;
using UnityEngine.Playables;
using DG.Tweening;



namespace PelviZa
{
    public partial class GMEntity : IDisposable , ICulling
    {
        /// <summary>
        /// Shared by every entity. It receives (entityId, the tag that caused the change, 1 for
        /// visible or 0 for hidden), and OnVisible catches and logs any exception it throws.
        /// </summary>
        public static Action<int, int, int> onVisibleEvent { get; set; }

        /// <summary>
        /// Cached after the first non-null fetch. The C# ?? operator ignores Unity's
        /// destroyed-object check, so Release clears the cache by hand after destroying the
        /// component.
        /// </summary>
        public GMEntityMonoBehaviour entityMonoBehaviour
        {
            get { return this.m_EntityMonoBehaviour ?? (this.m_EntityMonoBehaviour = this.gameObject.TryGetComponent<GMEntityMonoBehaviour>()); } }

        /// <summary>
        /// Cached the same way as entityMonoBehaviour, and Release destroys and clears it in the
        /// same way.
        /// </summary>
        public EntityTargetDraw entityTargetDraw
        {
            get { return this.m_EntityTargetDraw ?? (this.m_EntityTargetDraw = this.gameObject.TryGetComponent<EntityTargetDraw>()); } }

        /// <summary>
        /// Holds the four values written by SetEntityId2Server.
        /// </summary>
        private GMEntity.EntityId2Server m_EntityId2Server;
        private GMEntityMonoBehaviour m_EntityMonoBehaviour;
        private EntityTargetDraw m_EntityTargetDraw;

        //动画片段加载
        private string curLoadClipAssetName;
        private string curLoadClipName;
        private string curLoadQueueClipAssetName;
        private string curLoadQueueClipName;
        private Coroutine loadSingleClipCoroutine;
        private Coroutine loadQueueSingleClipCoroutine;
        private Coroutine checkClipCoroutine;
        private Coroutine loadClipQueueCoroutine;
        private Coroutine updateCheckClipIsNullCoroutine;
        private float currentTime;
        private bool isPlaying;
        private bool hasBake;
        private Action<float> recorderDone;
        private int trigger;
        private int integerValue;
        private int integer;
        private string checkClipExist;
        private bool isRecord;
        private Coroutine recordCoroutine;

        private bool m_IsUseHeadLook;
        public Action<float, float> onJoystickEvent;
        private CurveMotion m_CurveMotion;

        //移动
        public const float MOVE_SERVER_TAG_BEGIN_HV = -9999f;
        public const float MOVE_SERVER_TAG_END_HV = -9998f;
        public const float MOVE_SERVER_TAG_POS_IMMEDIATE = -9988f;
        public const float MOVE_SERVER_TAG_POS_IMMEDIATE_EX = -9959f;
        public const float MOVE_SERVER_TAG_POS_NEXT = -9979f;
        public const float JUMP_SERVER_TAG_DIR_CURRENT = -9969f;
        private bool m_Move_Moveing;
        private float m_Move_StartTime;
        private NavMeshPath m_Move_Navpath;
        private float m_Move_GroundNormal_LastOffsetY;
        private bool m_Move_UseGroundNormal;
        public float moveSendInterval;
        public float moveSendPathInterval;
        private float m_Move_LastSendTime;
        private CharacterController m_Move_CharacterController;
        public static Action<int, int, int> onEnvStateChangeEvent;
        public static System.Action<int, bool> onMinFlyHeightEvent;
        public static System.Action<int, bool> onCanDivingEvent;
        public bool isCheck3D;
        public bool isCheckWater;
        public bool isCheckFly;
        public bool flyGoDown;
        public bool isMinFlyHeight;
        public bool moveMoveingUD;
        public bool move_Special;
        private bool isMinFly;
        private bool isCanDiving;
        private float CDs;

        //跟随移动
        public float m_MoveFollow_Speed;
        private float m_FollowMoveCurrentTime;
        private const float s_FollowMoveSpeed = 5f;
        private const float s_FollowMoveMixDis = 5f;
        private const float s_FollowMoveMaxDis = 18f;
        private const float s_FollowMoveDelay = 1.5f;
        public float m_Follow_SpeedScale;
        private float m_followMoveStartTime;
        private bool isLerping;
        private int reachType;
        private float currerntCurveMoveTime;
        private bool isModify;
        private Vector3 modifyPos;
        private float forecatTime;
        private Vector3 rotateTargetDir;
        private bool startRotate;
        private float synTime;

        //跳跃
        private GMEntity.JumpVo m_vo;
        private GMEntity.CurveJumpVo m_curveVo;
        private Vector3 preFloorPos;
        private GMEntity.JumpState state;
        private GMEntity.JumpState curveState;
        private GMEntity.SJumpInfo m_SJumpInfo;
        private bool isSyncJump;
        private bool m_Jump_Jumping;
        private AutoJumpPoint m_currentJumpPoint;
        private bool m_IsRecordCurve;
        private List<Vector3> m_RecordPosArray;
        private List<float> m_RecordTimeArray;
        private float recordJumpTime;
        private Transform m_MoveAttachSpecial_Target;
        private float tempMoveDis;

        //皮肤
        private static GameObject oshadowGameObject;
        public float skinLeaveTime;
        public bool colliderInitialized;
        private bool m_IsNeedUpdateDecorate;
        private Tween scaleTween;
        
        //UI名称
        public string entityName { get; set; }

        //可视标记 0=可视 非0不可视(Entity.EntityVisibleTag)
        public int visibleTag { get; private set; }
        //可视优先级 用于计数 值越大优先级越高
        public int visiblePriority { get; set; }
        //HUD节点可视优先级 用于计数 值越大优先级越高 Lod1 = 1e9(10亿) Lod2 = 2e9 超出时 = UInt32.MaxValue
        public int visibleHUDPriority { get; set; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get; private set; }
        //释放时间
        public float releaseTime { get; private set; }
        //移动速度
        public float moveSpeed { get; set; }

        public int entityId { get; private set; }
        public int entityType { get; private set; }

        private float m_VolumeRadius;//实体体积半径
        /// <summary>
        /// An explicit radius wins only when it is positive. Otherwise the skin-derived radius is
        /// returned, so setting 0, as Release does, falls back to it. Example: after volumeRadius =
        /// 2.5 the getter returns 2.5; after 0 or -1 it returns Utility_GetMainSkinRadius().
        /// </summary>
        public float volumeRadius
        {
            get { return m_VolumeRadius > 0 ? m_VolumeRadius : Utility_GetMainSkinRadius(); }
            set { m_VolumeRadius = value; }
        }
        public bool isLateUpdateEnabled { get; private set; }


        //-------------=======================================-------------
        //  base
        //-------------=======================================-------------
        #region base

        public void SetBaseData(int eid, int etype, GameObject go)
        {
            // An entity can be bound again after Release, which sets the ids to -1. gameObject and
            // transform are re-read only when a different object is passed in.
            this.entityId = eid;
            this.entityType = etype;
            if (this.gameObject != go)
            {
                this.gameObject = go;
                this.transform = go.transform;
            }
            // The culling radius returns to 1 on every bind.
            cullingRadius = 1f;
            // Both hide bits are set, so a new entity starts hidden until culling and the
            // max-count check clear them. Release left visibleTag at 0, so only this first call
            // fires OnVisible(false, Culling); the next call changes the mask without leaving the
            // hidden state and raises no event.
            this.SetVisible(EntityVisibleTag.Culling, false);//剔除裁剪模型可视标记
            this.SetVisible(EntityVisibleTag.MaxCount, false);//剔除进入上限模型可视标记
            // Init runs after the ids and transform are set.
            this.Init();
        }
        private void Init()
        {
            // Setup order is Move, then CullGroup, then State.
            this.Move_Init();
            this.CullGroup_Init();
            this.State_Init();
        }
        //等待创建完成
        public void WaitCreate()
        {
            //创建角色
            if (!skinInitialized)
            {
                // Skin_CreateAvatar runs only while skinInitialized is false.
                this.Skin_CreateAvatar();
            }
        }
        public void Update(float deltaTime)
        {
            // Joystick input is handled first in each tick. Move_Update is skipped while
            // isMotioning is true, but Motion_Update still runs later in the same tick.
            this.Joystick_Update(deltaTime);
            if (!isMotioning)
                this.Move_Update(deltaTime);
            this.CullGroup_Update(deltaTime);
            this.Anim_Update(deltaTime);
            this.HotRadius_Update(deltaTime);
            this.Skin_Update(deltaTime);
            this.Motion_Update(deltaTime);
            this.State_Update(deltaTime);
        }
        public void LateUpdate(float deltaTime)
        {
            // Move is the only subsystem that has a late-update step.
            this.Move_LateUpdate(deltaTime);
        }

        private void OnVisible(bool visible, int chageTag)
        {
            // The skin reacts first. Listeners are called after it, inside try/catch, so a
            // throwing handler is logged and does not unwind into SetVisible. It does still stop
            // any later delegates in the invocation list.
            this.Skin_OnVisible(visible, chageTag);

            //visible visibleChangedTag visibleTag
            if (onVisibleEvent != null)
            {
                try
                {
                    onVisibleEvent.Invoke(this.entityId, chageTag, visible ? 1 : 0);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e.ToString());
                }
            }
        }
        #endregion //base

        //-------------=======================================-------------
        //  bridge
        //-------------=======================================-------------
        #region bridge

        public void GetVector(int type, out float x, out float y, out float z)
        {
            // Type 1, 2 and 3 give the transform's world-space forward, right and up. Type 4 gives
            // the joystick direction. Any other type leaves the result as (0,0,0).
            var dir = Vector3.zero;
            if (type == 1)
            {
                dir = this.transform.forward;
            }
            else if (type == 2)
            {
                dir = this.transform.right;
            }
            else if (type == 3)
            {
                dir = this.transform.up;
            }
            else if (type == 4)
            {
                dir = Joystick_GetDirction();
            }
            x = dir.x;
            y = dir.y;
            z = dir.z;
        }
        public void GetPosition(out float x, out float y, out float z)
        {
            // Reads the local position, which matches the space that SetPosition writes.
            var pos = this.transform.localPosition;
            x = pos.x;
            y = pos.y;
            z = pos.z;
        }
        public void GetScale(out float x, out float y, out float z)
        {
            var pos = this.transform.localScale;
            x = pos.x;
            y = pos.y;
            z = pos.z;
        }
        public void SetScale(float x, float y, float z)
        {
            this.transform.localScale = new Vector3(x, y, z);
        }
        public void SetPosition(float x, float y, float z)
        {
            // An origin position for the local player is logged as an error but still applied.
            if (IsLocalPlayer() && x == 0 && y == 0 && z == 0)
            {
                Debug.LogError("GMEntity.SetPosition 0,0,0");
            }
            this.transform.localPosition = new Vector3(x, y, z);

            // Switching the CharacterController off and on makes it take the new transform
            // position instead of keeping its old internal one.
            if (m_Move_CharacterController != null)
            {
                m_Move_CharacterController.enabled = false;
                m_Move_CharacterController.enabled = true;
            }
        }
        public void SetPosition(float x, float y, float z, float flen)
        {
            // With flen <= 0 the given y is used unchanged. Otherwise y is replaced by
            // GetFloorHeight's output, and its bool result is not checked.
            if (flen <= 0)
            {
                this.SetPosition(x, y, z);
            }
            else
            {
                PelviZaUtility.GetFloorHeight(x, y, z, flen, out y);
                this.SetPosition(x, y, z);
            }
        }
        public void SetPosition2D(float x, float z, float y = 0f)
        {
            // A y of -1 means the current height is used as the starting height for the floor
            // probe.
            if (y == -1f)
            {
                y = this.transform.localPosition.y;
            }
            // Example: SetPosition2D(10, 20) probes from y = 0, and a floor found at 3.5 places
            // the entity at (10, 3.5, 20).
            if (PelviZaUtility.GetFloorHeight(x, y, z, out y))
            {
                this.SetPosition(x, y, z);
            }
            else
            {
                // When no floor is found, y is reset to 0 and a valid floor point is searched
                // within the 2f range. If that also fails, a warning is logged and the entity is
                // placed at y = 0.
                y = 0;
                if (PelviZaUtility.GetFloorValidPosition(x, y, z, out var validPos, 2f))
                {
                    this.SetPosition(validPos.x, validPos.y, validPos.z);
                }
                else
                {
                    XLogger.WARNING_Format("GMEntity.SetPosition2D 此点位置无有效地面  x:{0} z:{1}   {2}", x, z, this);
                    this.SetPosition(x, y, z);
                }
            }
        }
        public void SetLocalPosition()
        {
            // The probe mask combines the floor, wall and water-surface layers.
            var mask = (1 << GMEntityDefine.floorLayer) | (1 << GMEntityDefine.wallLayer) | (1 << GMEntityDefine.waterSurface);
            var pos = transform.localPosition;//角色位置
            // The step is along world +Z (Vector3.forward), not the entity's facing. Example:
            // moveSpeed 5 and deltaTime 0.02 give a 0.1 step.
            var move = Vector3.forward * Time.deltaTime * moveSpeed;
            var target = pos + move;//目标位置
            // The probe also writes m_Move_GroundNormal. When it finds no height, the entity does
            // not move.
            if (PelviZaUtility.GetCustomHeightEx(target.x, pos.y, target.z, out var d, out m_Move_GroundNormal, mask))
            {
                // The vertical part of the move is the height difference. Example: pos.y 1 and
                // ground at 1.2 give move.y 0.2, so the controller steps up onto the ground.
                move.y = (d - pos.y);
                moveCharacterController.Move(move);
            }
        }
        public void SetEulerAngles(float x, float y, float z)
        {
            this.transform.localEulerAngles = new Vector3(x, y, z);
        }
        public void GetEulerAngles(out float x, out float y, out float z)
        {
            var eulerAngles = this.transform.localEulerAngles;
            x = eulerAngles.x;
            y = eulerAngles.y;
            z = eulerAngles.z;
        }
        public void GetTargetEulerAngles(float tx, float ty, float tz, out float x, out float y, out float z)
        {
            var target = new Vector3(tx, ty, tz);
            // The direction runs from the local position to the target and is normalized.
            target = (target - this.transform.localPosition).normalized;
            // A target at the entity's own position gives a zero direction. That case returns
            // zeros and skips LookRotation.
            if (target == Vector3.zero)
            {
                x = 0;
                y = 0;
                z = 0;
            }
            else
            {
                // The angles come from Quaternion.eulerAngles, so they lie in 0–360. Example: a
                // target straight along +X gives y = 90.
                var rot = Quaternion.LookRotation(target);
                target = rot.eulerAngles;
                x = target.x;
                y = target.y;
                z = target.z;
            }
        }
        //=============================================================
        public void SetVisible(EntityVisibleTag tag, bool value)
        {
            // The enum value is used directly as a bit mask, so combined tags work.
            this.SetVisible((int)tag, value);
        }
        public void SetVisible(int tag, bool value)
        {
            var origin = this.visibleTag;
            // true clears the tag bits and false sets them, so "visible" means that reason no
            // longer hides the entity.
            this.visibleTag = value ? (this.visibleTag & ~tag) : (this.visibleTag | tag);
            // The event fires only when the mask crosses zero. Example with bits 1 and 2 from 0:
            // hide 1 gives mask 1 and fires hidden; hide 2 gives 3 and no event; show 1 gives 2
            // and no event; show 2 gives 0 and fires visible with tag 2.
            if ((origin != 0 && this.visibleTag == 0) ||
                (origin == 0 && this.visibleTag != 0))
            {
                this.OnVisible(this.visibleTag == 0, tag);
            }
        }
        public bool IsVisible(EntityVisibleTag tag = EntityVisibleTag.None)
        {
            return IsVisible((int)tag);
        }
        public bool IsVisible(int tag)
        {
            // Tag 0 asks whether the entity is fully visible, with no hide bits at all.
            if (tag == 0)
                return this.visibleTag == 0;
            // For a non-zero tag the result is false only when every bit of the tag is set.
            // Example: mask 1 and tag 3 give 1 != 3, so the result is true.
            return (this.visibleTag & tag) != tag;
        }

        public bool IsPlayer()
        {
            // Compares against the static GMEntity.playerType.
            return entityType == GMEntity.playerType;
        }
        public bool IsAutoTaskRobot()
        {
            return entityType == GMEntity.AutoTaskRobotType;
        }
        public bool IsLocalPlayer()
        {
            // Reference equality with the manager's current local entity.
            return this == GMEntityManager.localEntity;
        }
        public void SetEntityId2Server(int type, int typeEx, int typeEx2, int id)
        {
            this.m_EntityId2Server.type = type;
            this.m_EntityId2Server.typeEx = typeEx;
            this.m_EntityId2Server.typeEx2 = typeEx2;
            this.m_EntityId2Server.id = id;
        }
        #endregion //bridge

        //-------------=======================================-------------
        //  release
        //-------------=======================================-------------
        #region release
        public void Release()
        {
            // Subsystems are released first, and then the ids and priorities are reset.
            this.Skin_Release();
            this.Anim_Release();
            this.Move_Release();
            this.Joystick_Release();
            this.HotRadius_Release();
            this.HeadLook_Release();
            this.Tween_Release();
            this.Zone_Release();
            this.CullGroup_Release();
            this.Motion_Release();
            this.Estate_Release();

            this.entityId = -1;
            this.entityType = -1;
            this.volumeRadius = 0;
            this.visiblePriority = 0;
            this.visibleHUDPriority = 0;
            // visibleTag is zeroed directly instead of through SetVisible, so Release raises no
            // visibility event.
            this.visibleTag = 0;
            // releaseTime records real time since startup, which game time scaling does not
            // affect.
            this.releaseTime = Time.realtimeSinceStartup;
            // Unity's bool conversion treats a destroyed component as false, so a component
            // destroyed elsewhere is not destroyed twice. The cached reference is still cleared
            // below.
            if (this.m_EntityMonoBehaviour)
            {
                GameObject.Destroy(this.m_EntityMonoBehaviour);
                this.m_EntityMonoBehaviour = null;
            }
            if (this.m_EntityTargetDraw)
            {
                GameObject.Destroy(this.m_EntityTargetDraw);
                this.m_EntityTargetDraw = null;
            }
        }
        public void Dispose()
        {
            // Release runs first. The Dispose steps and the clearing of gameObject and transform
            // follow, so after Dispose the entity cannot be bound to its old object.
            this.Release();
            this.HotRadius_Dispose();
            this.CullGroup_Dispose();
            this.Skin_Dispose();
            this.Anim_Dispose();
            this.gameObject = null;
            this.transform = null;
        }
        #endregion //release

        //-------------=======================================-------------
        //  Other
        //-------------=======================================-------------
        #region etc
        /// <summary>
        /// 场景cullinggroup脚本OnDrawGizmos
        /// </summary>
        public void OnDrawGizmos()
        {
            // Move and culling gizmos are drawn first.
            this.Move_OnDrawGizmos();
            this.CullGroup_OnDrawGizmos();

            var colorDefault = Gizmos.color;
            // The unit sphere is green when fully visible and gray when any hide bit is set. The
            // line shows forward over 2 units.
            Gizmos.color = this.IsVisible() ? UnityEngine.Color.green : UnityEngine.Color.gray;
            Gizmos.DrawWireSphere(this.transform.position, 1f);
            Gizmos.DrawLine(this.transform.position, this.transform.position + this.transform.forward * 2);
            Gizmos.color = colorDefault;

            // Only positive hot radii get a yellow sphere.
            if (hotRadius != null)
            {
                for (int i = 0; i < hotRadius.Length; ++i)
                {
                    if (hotRadius[i] > 0)
                    {
                        Gizmos.color = UnityEngine.Color.yellow;
                        Gizmos.DrawWireSphere(this.transform.position, hotRadius[i]);
                        Gizmos.color = colorDefault;
                    }
                }
            }
            // The blue sphere uses volumeRadius, so it shows the skin-derived radius when no
            // explicit one is set.
            colorDefault = Gizmos.color;
            Gizmos.color = UnityEngine.Color.blue;
            Gizmos.DrawWireSphere(transform.position, volumeRadius);
            Gizmos.color = colorDefault;
        }
        public override string ToString()
        {
            // Uses the GameObject's name together with the type and id.
            return string.Format("[GMEntity] name:[{0}] entityType:[{1}] entityId:[{2}]",
                this.gameObject.name, this.entityType, this.entityId);
        }

        #endregion //etc

        //-------------=======================================-------------
        //  Avatar
        //-------------=======================================-------------
        #region Avatar
        private Dictionary<int, Animator> mainAvatarAnimators;

        /// <summary>
        /// Written only by Anim_StandRunBlendIndex.
        /// </summary>
        public float standBlendTreeIdx { get; private set; }

        public float runBlendTreeIdx { get; private set; }

        public bool crossBool { get; private set; }

        /// <summary>
        /// 跑步动画Speed控制
        /// </summary>
        /// <value>The speed.</value>
        public float runAnimationSpeed
        {
            // Setting the same value returns early. A new value is applied through
            // Anim_RefreshRunAnimSpeed to the animators in the s_run_tag group.
            set {
                if (m_RunAnimationSpeed == value)
                    return;
                m_RunAnimationSpeed = value;
                Anim_RefreshRunAnimSpeed();
            }
            get
            {
                return m_RunAnimationSpeed;
            }
        }

        //内部函数 设置身体组件的 Animator
        private void Anim_InitPartAnimator(XAvatarPart part, bool isMainAvatar = true)
        {
            // Part types with no entry in XAvatar.typeToTag are ignored completely.
            if (!XAvatar.typeToTag.ContainsKey(part.partType))
                return;

            // Animators of parts that are not on the main avatar are not stored, but the stand/run
            // state is still applied again.
            if (isMainAvatar)
                this.Anim_SetupAnimator(ref mainAvatarAnimators, part);
            this.Anim_UpdateAnimState();
        }
        // 卸载
        private void Anim_UnInitPartAnimator(XAvatarPart part, bool isMainAvatar = true)
        {
            // Removing the part's entry stops the setter methods from reaching its animator. The
            // stand/run state is then applied again to the animators that remain.
            if (isMainAvatar)
            {
                if (this.mainAvatarAnimators != null && this.mainAvatarAnimators.ContainsKey(part.partType))
                    this.mainAvatarAnimators.Remove(part.partType);
            }
            this.Anim_UpdateAnimState();
        }

        private string Anim_GetClipMessageParam(int partType, string eventName, params string[] args)
        {
            // A null eventName is treated as empty, and args are joined with "_" only after a
            // non-empty prefix. Example: eventName "" with args ("a", "b") gives "a_b".
            string eventArgs = eventName ?? string.Empty;
            for (int index = 0; index < args.Length; index++)
            {
                if (eventArgs.Length > 0)
                    eventArgs += "_";
                eventArgs += args[index];
            }
            // The message has the form "entityId_partType_eventName_args". For example, entity 12,
            // part 3, event "hit" and args ("a") give "12_3_hit_a". With neither the result ends
            // in an underscore.
            return string.Format("{0}_{1}_{2}", this.entityId, partType, eventArgs);
        }
        private void Anim_SetupAnimator(ref Dictionary<int, Animator> dict, XAvatarPart part)
        {
            // A part without a transform or an Animator is skipped.
            if (part.transform)
            {
                var animator = part.transform.GetComponent<Animator>();
                if (animator)
                {
                    // The culling mode is fixed when the animator is set up, based on the
                    // visibility at that moment. Hidden entities use CullUpdateTransforms.
                    animator.cullingMode = this.IsVisible() ? AnimatorCullingMode.AlwaysAnimate : AnimatorCullingMode.CullUpdateTransforms;
                    animator.enabled = true;
                    // dict is passed by ref, so a dictionary created lazily here is stored back
                    // into mainAvatarAnimators.
                    if (dict == null)
                    {
                        dict = new Dictionary<int, Animator>();
                    }
                    // A second animator for the same part type replaces the first.
                    if (!dict.ContainsKey(part.partType))
                    {
                        dict.Add(part.partType, animator);
                    }
                    else
                    {
                        dict[part.partType] = animator;
                    }
                    this.Skin_UpdateAnimatorQuality();
                }
            }
        }

        public void Anim_ClearAnimationClipEvent(int partType, string overrideClipName)
        {
            // Returns quietly when there is no avatar, part or override clip.
            if (!this.mainAvatar)
                return;
            var part = this.mainAvatar.GetPart(partType);
            if (part == null)
            {
                return;
            }
            var clip = Anim_GetAnimationClip(part.partType, overrideClipName);
            if (!clip)
                return;
            // Every event on that override clip is cleared, not only the ones added by
            // Anim_AddAnimationClipEvent.
            clip.events = new AnimationEvent[0];
        }

        /// <summary>
        /// Uses GetComponent, so this returns null when the part has no agent, and the remove/clear
        /// helpers then do nothing.
        /// </summary>
        public XAvatarAnimationMessageAgent Anim_GetMessageAgent(int partType)
        {
            if (!this.mainAvatar)
                return null;
            var part = this.mainAvatar.GetPart(partType);
            if (part == null)
            {
                return null;
            }
            return part.transform.GetComponent<XAvatarAnimationMessageAgent>();
        }

        public void Anim_RemoveMessageAgentEvent(int partType, string overrideClipName)
        {
            var agent = this.Anim_GetMessageAgent(partType);
            if (!agent)
                return;
            agent.RemoveEvent(overrideClipName);
        }

        public void Anim_ClearMessageAgentEvent(int partType)
        {
            var agent = this.Anim_GetMessageAgent(partType);
            if (!agent)
                return;
            agent.ClearEvent();
        }

        public bool Anim_AddAnimationClipEvent(int partType, string overrideClipName, float eventTimePct, string eventFunctionName = "OnAnimationClipMessage", string eventName = "")
        {
            // Returns false when there is no main avatar, no such part, or no override clip with
            // that name.
            if (!this.mainAvatar)
                return false;
            var part = this.mainAvatar.GetPart(partType);
            if (part == null)
            {
                return false;
            }
            var clip = Anim_GetAnimationClip(part.partType, overrideClipName);
            if (!clip)
                return false;

            var agent = part.transform.TryGetComponent<XAvatarAnimationMessageAgent>();
            var evt = new AnimationEvent();
            // The time is a fraction of clip length. Example: a 2 s clip with eventTimePct 0.5
            // fires at 1 s.
            evt.time = clip.length * eventTimePct;
            evt.functionName = eventFunctionName;
            // DontRequireReceiver keeps Unity from logging an error when no object handles the
            // function.
            evt.messageOptions = SendMessageOptions.DontRequireReceiver;
            // The override clip name is carried as the event's string so the agent can look up the
            // message stored under that name.
            evt.stringParameter = overrideClipName;
            // AddEvent appends, so calling this twice for the same clip adds two events.
            clip.AddEvent(evt);
            agent.AddEvent(overrideClipName, this.Anim_GetClipMessageParam(part.partType, eventName));
            return true;
        }

        private void Anim_UpdateAnimState()
        {
            // Only animators whose tag fits 1 are updated.
            if (moveing)
            {
                this.Anim_PlayRun(1);
                return;
            }
            this.Anim_PlayStand(1);
        }
        public void Anim_PlayStand(int tag = 1)
        {
            // The move integer is 0 here, 1 in Anim_PlayRun, 2 in Anim_PlayRunAdd and 3 in
            // Anim_PlayRunAway. Anim_RefreshRunAnimSpeed treats 0 as the case that restores speed
            // 1.
            this.Anim_SetInteger(s_move_hash, 0, tag);
        }
        public void Anim_PlayRun(int tag = 1)
        {
            // The tag is stored so that later changes to runAnimationSpeed reach the same animator
            // group.
            s_run_tag = tag;
            this.Anim_SetInteger(s_move_hash, 1, tag);
        }
        public void Anim_PlayRunAdd(int tag = 1)
        {
            s_run_tag = tag;
            this.Anim_SetInteger(s_move_hash, 2, tag);
        }
        public void Anim_PlayRunAway(int tag = 1)
        {
            s_run_tag = tag;
            this.Anim_SetInteger(s_move_hash, 3, tag);
        }
        public void Anim_PlayWalk(int tag = 1)
        {
            s_run_tag = tag;
            // Sets the stand trigger, state integer 1 and move integer 1 in this order, all on the
            // same tag.
            this.Anim_SetTrigger(s_stand_hash, tag);
            this.Anim_SetInteger(s_state_hash, 1, tag);
            this.Anim_SetInteger(s_move_hash, 1, tag);
        }

        private void Anim_Update(float deltaTime)
        {
        }

        /// <summary>
        /// Both indices are stored before the stand/run state is applied again.
        /// </summary>
        public void Anim_StandRunBlendIndex(int stand, int run)
        {
            standBlendTreeIdx = stand;
            runBlendTreeIdx = run;
            this.Anim_UpdateAnimState();
        }
        private bool Anim_ValidAmiator(Animator anim)
        {
            // An uninitialized animator is rebound first. It counts as usable only if it is then
            // active, enabled, has a controller and is initialized.
            if (anim.isInitialized == false)
            {
                anim.Rebind();
            }
            return anim.isActiveAndEnabled && anim.runtimeAnimatorController != null && anim.isInitialized;
        }

        public void Anim_SetTrigger(int id, int tag = -1)
        {
            if (this.mainAvatar)
            {
                if (this.mainAvatarAnimators == null)
                {
                    return;
                }
                foreach (var item in this.mainAvatarAnimators)
                {
                    int itemTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        // Tag -1 matches every part. Otherwise all of the part's tag bits must be
                        // inside tag. Example: tag 3 matches itemTag 1 but not itemTag 4.
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (this.Anim_ValidAmiator(item.Value))
                            {
                                // The state name and normalized time are taken before the trigger
                                // fires. They are passed to Anim_CheckAnimationClipIsNullEx
                                // together with a callback that fires the same trigger again.
                                string stateName = Anim_GetCurrentAnimatorStateName(item.Value);
                                float normalizedTime = Anim_GetCurrentAnimatorStateTime(item.Value);
                                item.Value.SetTrigger(id);
                                Anim_CheckAnimationClipIsNullEx(item.Value, () =>
                                {
                                    item.Value.SetTrigger(id);
                                }, stateName, normalizedTime);
                            }
                        }
                    }
                }
            }
        }

        public void Anim_SetBool(int id, bool value, int tag = -1)
        {
            if (this.mainAvatar)
            {
                if (this.mainAvatarAnimators == null)
                {
                    return;
                }
                foreach (var item in this.mainAvatarAnimators)
                {
                    int itemTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        // Same tag rule as Anim_SetTrigger. Animators that fail Anim_ValidAmiator
                        // are skipped without notice.
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (this.Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetBool(id, value);
                            }
                        }
                    }
                }
            }
        }
        public void Anim_SetFloat(int id, float value, int tag = -1)
        {
            if (this.mainAvatar)
            {
                if (this.mainAvatarAnimators == null)
                {
                    return;
                }
                foreach (var item in this.mainAvatarAnimators)
                {
                    int itemTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            // The tag rule is the same as in Anim_SetBool.
                            if (this.Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetFloat(id, value);
                            }
                        }
                    }
                }
            }
        }
        public void Anim_SetInteger(int id, int value, int tag = -1)
        {
            if (this.mainAvatar)
            {
                if (this.mainAvatarAnimators == null)
                {
                    return;
                }
                foreach (var item in this.mainAvatarAnimators)
                {
                    int itemTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            // The tag rule is the same as in Anim_SetBool.
                            if (this.Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetInteger(id, value);
                            }
                        }
                    }
                }
            }
        }
        public int Anim_GetInteger(int id, int tag = -1)
        {
            if (this.mainAvatar)
            {
                if (this.mainAvatarAnimators == null)
                {
                    // 99 is the fallback when there is no animator dictionary, no matching
                    // animator, or no main avatar.
                    return 99;
                }
                foreach (var item in this.mainAvatarAnimators)
                {
                    int itemTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (this.Anim_ValidAmiator(item.Value))
                            {
                                // The first matching valid animator answers. When several match,
                                // the one chosen depends on dictionary enumeration order.
                                return item.Value.GetInteger(id);
                            }
                        }
                    }
                }
            }
            return 99;
        }

        //设置Anim 的两个值 (React使用)
        public void Anim_SetTriggerInteger(int trigger, int integer, int integerValue = 0, int tag = 1, string checkClipExist = "")
        {
            if (this.mainAvatar)
            {
                if (this.mainAvatarAnimators == null)
                {
                    return;
                }
                foreach (var item in this.mainAvatarAnimators)
                {
                    int itemTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (this.Anim_ValidAmiator(item.Value))
                            {
                                // A missing override clip returns from the whole method, so any
                                // animators that would have been handled after this one are not
                                // updated.
                                if (!string.IsNullOrEmpty(checkClipExist) && !Anim_IsAnimationClipExist(item.Value, checkClipExist))
                                {
                                    return;
                                }
                                string stateName = Anim_GetCurrentAnimatorStateName(item.Value);
                                float normalizedTime = Anim_GetCurrentAnimatorStateTime(item.Value);
                                item.Value.SetTrigger(trigger);
                                item.Value.SetInteger(integer, integerValue);
                                // rideTrigger is the one trigger that skips the clip-null check
                                // and its callback that fires the trigger and integer again.
                                if (trigger != Animator.StringToHash("rideTrigger"))
                                {
                                    Anim_CheckAnimationClipIsNullEx(item.Value, () =>
                                    {
                                        item.Value.SetTrigger(trigger);
                                        item.Value.SetInteger(integer, integerValue);
                                    }, stateName, normalizedTime);
                                }
                            }
                        }
                    }
                }
            }
        }
        public Animator Anim_GetAnimator(int partType)
        {
            // Returns null when no animator has been set up for that part type.
            if (this.mainAvatarAnimators == null)
            {
                return null;
            }
            Animator animator = null;
            if (this.mainAvatarAnimators.TryGetValue(partType, out animator))
            {
                return animator;
            }
            return null;
        }
        public AnimationClip Anim_GetAnimationClip(int partType, string overrideClipName)
        {
            var animator = this.Anim_GetAnimator(partType);
            if (!animator)
                return null;
            return Anim_GetAnimationClip(animator, overrideClipName);
        }
        public AnimationClip Anim_GetAnimationClip(Animator animator, string overrideClipName)
        {
            AnimationClip clip = null;
            // A null animator or an empty name gives null.
            if (!animator || string.IsNullOrEmpty(overrideClipName))
                return clip;

            // Only override controllers are searched. A plain AnimatorController always gives
            // null.
            var animatorOverrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
            if (!animatorOverrideController)
                return clip;

            var list = ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Get();
            // GetOverrides lists every original clip, with a null value where nothing is
            // overridden. A name that matches without an override therefore also gives null.
            animatorOverrideController.GetOverrides(list);
            if (list.Count <= 0)
            {
                // The pooled list is returned to the pool on both exit paths.
                ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Release(list);
                return clip;
            }

            foreach (var item in list)
            {
                // The name is matched against the original (key) clip, and the override (value)
                // clip is returned.
                if (item.Key.name == overrideClipName)
                {
                    clip = item.Value;
                    break;
                }
            }
            ListPool<KeyValuePair<AnimationClip, AnimationClip>>.Release(list);
            return clip;
        }
        public bool Anim_IsAnimationClipExist(int partType, string overrideClipName)
        {
            var animator = this.Anim_GetAnimator(partType);
            if (!animator)
                return false;
            return Anim_IsAnimationClipExist(animator, overrideClipName);
        }
        public bool Anim_IsAnimationClipExist(Animator animator, string overrideClipName)
        {
            // true only when that original clip has a non-null override.
            return Anim_GetAnimationClip(animator, overrideClipName) != null;
        }

        /// <summary>
        /// Shared by every entity. It receives (entityId, partType, arg).
        /// </summary>
        public static Action<int, int, string> onAnimationClipEvent { get; set; }

        public void Anim_CallAnimationClipEvent(int partType, string arg)
        {
            // Does nothing when there are no listeners. A listener exception is logged and does
            // not reach the caller.
            if (onAnimationClipEvent == null)
            {
                return;
            }
            try
            { 
                onAnimationClipEvent.Invoke(this.entityId, partType, arg);
            }
            catch (Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }
        /// <summary>
        /// 设置速度
        /// </summary>
        public void Anim_SetSpeed(float speed, int tag = -1)
        {
            if (this.mainAvatar)
            {
                if (this.mainAvatarAnimators == null)
                {
                    return;
                }
                foreach (var item in this.mainAvatarAnimators)
                {
                    int itemTag;
                    if (XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (this.Anim_ValidAmiator(item.Value))
                            {
                                // Sets the playback speed of each matching valid animator.
                                item.Value.speed = speed;
                            }
                        }
                    }
                }
            }
        }
        private void Anim_RefreshRunAnimSpeed()
        {
            // Reads only the body-part animator to decide which speed applies.
            var anim = mainAvatarAnimators != null && mainAvatarAnimators.ContainsKey(XAvatar.bodyType) ? mainAvatarAnimators[XAvatar.bodyType] : null;
            if (anim && this.Anim_ValidAmiator(anim))
            {
                int value = anim.GetInteger(s_move_hash);
                // Example: runAnimationSpeed 1.5 with move integer 1 gives speed 1.5 on the
                // s_run_tag group, and move integer 0 gives 1.
                Anim_SetSpeed(value == 0 ? 1f : m_RunAnimationSpeed, s_run_tag);
            }
        }
        public void Anim_SetAnimationController(string assetName, int partType = 0)
        {
            // Only the part's asset name is recorded. No Animator is changed by this call.
            var part = mainAvatar ? mainAvatar.GetPart(partType) : null;
            if (part != null)
            {
                part.animationAssetName = assetName;
            }
        }
        public void Anim_SetAnimationControllerEx(string exName, int partType = 0)
        {
            // Records the extra name on the part. Does nothing when there is no avatar or part.
            var part = mainAvatar ? mainAvatar.GetPart(partType) : null;
            if (part != null)
            {
                part.animationExName = exName;
            }
        }
        public string Anim_GetAnimationController(int partType = 0)
        {
            // Returns null when there is no main avatar or no such part.
            var part = mainAvatar ? mainAvatar.GetPart(partType) : null;
            if (part != null)
            {
                return part.animationAssetName;
            }
            return null;
        }
        #endregion
    }
}
