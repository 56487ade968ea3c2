/*
 * Holds per-entity state for avatars: clip-load bookkeeping, visibility and jump/move enums,
 * movement and quality fields, and helpers that resolve an avatar part by type and act on its
 * bones, components, material or shadow. The zone methods forward the entity's id to
 * GMEntityZoneComponet and raise a static callback when an area is entered or left.
 * PelviZaAreaUtility runs rect, circle and fan area queries over every entity in
 * GMEntityManager.entityMap. Each query clears the shared static entityIds list and overwrites the
 * static fields that describe the last query, so results must be read before the next query
 * starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace PelviZa
{
    /// <summary>
    /// Only plain auto-properties; the Action property here is System.Action, because this struct
    /// sits outside GMEntity, whose nested Action&lt;T1, T2&gt; delegate would otherwise shadow it.
    /// </summary>
    internal struct loadClipInfo
    {
        public Animator animator { get; set; }
        public string clipName { get; set; }
        public string assetName { get; set; }

        public Action action { get; set; }

        public bool isNotClearLoad { get; set; }

        public bool isCache { get; set; }
    }

    internal struct cacheLoadClip
    {
        public Animator animator { get; set; }
        public string clipName { get; set; }
        public AnimationClip clip { get; set; }
    }

    public partial class GMEntity : IDisposable, XCullingGroup.ICulling
    {

        /// <summary>
        /// Static, so one subscriber list serves every entity; Zone_OnZoneArea invokes it with
        /// (entityId, enter, name, type) and logs anything the handler throws.
        /// </summary>
        public static System.Action<int, bool, string, int> onZoneAreaEvent;

        private Dictionary<string, loadClipInfo> loadClipInfoQueue = new Dictionary<string, loadClipInfo>();
        private List<cacheLoadClip> cacheLoadClipArray = new List<cacheLoadClip>();
        private List<cacheLoadClip> cacheLoadQueueClipArray = new List<cacheLoadClip>();
        private List<cacheLoadClip> notCacheLoadClipArray = new List<cacheLoadClip>();
        private int tag = -1;
        public string doubleMountBoneName = "zuoqidian1";
        private float m_RunAnimationSpeed = 1.0f;
        public static int playerType = 1;
        public static int AutoTaskRobotType = 80000;

        /// <summary>
        /// Inside GMEntity this bool-returning delegate hides System.Action&lt;T1, T2&gt;, which is
        /// why onZoneAreaEvent above has to spell out System.Action.
        /// </summary>
        public delegate bool Action<T1, T2>(T1 arg1, T2 arg2);

        /// <summary>
        /// Each member is a distinct bit, so several hide reasons can be held in one value, e.g.
        /// Culling | Distance = 0x202, and cleared one by one without touching the others.
        /// </summary>
        [System.Flags]
        public enum EntityVisibleTag
        {
            None = 0x0,
            MaxCount = 0x1,
            Culling = 0x2,
            EType = 0x4,
            Other = 0x8,
            TaskCulling = 0x10,
            OtherCulling = 0x20,
            DeathCulling = 0x40,
            Behaviour = 0x80,
            Shielding = 0x100,
            Distance = 0x200,
            Fps = 0x400,
        }
        /// <summary>
        /// Despite the hex notation these are consecutive values, not bit flags, so they must not
        /// be OR-ed together.
        /// </summary>
        public enum JumpState
        {
            None = 0x00,
            StartJump = 0x01, /*起跳阶段*/
            Glide = 0x02,  /*滑翔阶段*/
            Fall = 0x03,  /*下坠*/
            Reach = 0x04,  /*到达*/
            FlashBack = 0x05, //闪现
        }
        public enum StateType
        {
            NIL = -1,
            NORMAL = 0,
            SWIM = 1,
            DIVING = 2,
            FLY = 3,
        }

        /// <summary>
        /// XLua's GCOptimize lets this struct cross between C# and Lua without boxing; the array
        /// fields are references, so copies of the struct share the same arrays.
        /// </summary>
        [GCOptimize]
        public struct CurveJumpVo
        {
            public float totalTime;
            public float[] shiftGlideTime;
            public float[] dropTime;
            public float attachTime;
            public int animStep;
            public float[] animStepTime;
            public bool isSync;
            public float currentTime;
            public int configId;
        }

        public struct EntityId2Server
        {
            public int type;
            public int typeEx;
            public int typeEx2;
            public int id;
        }

        [GCOptimize]
        public struct JumpVo
        {
            public int step;
            public Vector3 dir;
            public Quaternion jumpQuaternion;
            public float startTime;
            public float shiftGlideTime;
            public float dropTime;
            public float speedH;
            public float speedV;
            public float canRotateTime;
            public float dropAcceleraH;
            public float upAcceleraV;
            public float dropAcceleraV;
            public float dropSpeedV;
            public float dropSpeedH;
            public float attachTime;
            public bool isForceDrop;
            public int configId;
            public bool isAuto;
            public float autoTime;
            public float crashFallSpeed;
        }

        /// <summary>
        /// corners is a List, so copying an SJumpInfo copies only the reference and both copies see
        /// the same list.
        /// </summary>
        public struct SJumpInfo
        {
            public Vector3 point;
            public int step;
            public int code;
            public Vector3 direction;
            public int jType;
            public int extend;
            public int solekey;
            public List<Vector3> corners;
        }

        /// <summary>
        /// Read once from GMEntityDefine.entityLayer when the type is initialised; later changes to
        /// that source are not seen here.
        /// </summary>
        private static int GMEntityLayer = GMEntityDefine.entityLayer;

        /// <summary>
        /// Animator parameter names are hashed once at type load so per-frame calls can pass ints
        /// instead of strings.
        /// </summary>
        private static int s_move_hash = Animator.StringToHash("move");
        private static int s_state_hash = Animator.StringToHash("stateInt");
        private static int s_stand_hash = Animator.StringToHash("standTrigger");
        private static int s_run_tag = 1;
        public static int hotRadiusMaxCount = 3;
        private Vector3 m_JoystickLastValue = Vector3.zero;
        private Vector3 m_JoysticCurrentValue = Vector3.zero;

        //移动相关
        private enum MoveMode
        {
            /// <summary>
            /// Numbering starts at 1, so default(MoveMode) is 0 and matches no member;
            /// m_Move_MoveMode is therefore initialised to NONE explicitly.
            /// </summary>
            NONE = 1,
            HV = 2, //水平垂直两个方向移动
            PATH = 3, //寻路移动
            SYNC_POINT = 4, //点
            SYNC_TAGPLAYER = 5, //跟随
            SYNC_NEXTPATH = 6,
            SPECIAL_ATTACHTARGET = 7,
            FOLOOW_TARGET = 8, //搜索目标
            JUMP_MOVE = 9,
            CURVEJUMP_MOVE = 10,
            HVZ = 11,
            FIND_3D = 12,
        }
        private MoveMode m_Move_MoveMode = MoveMode.NONE;
        private List<Vector3> m_Move_SyncPosList = new List<Vector3>();
        private float m_defRotactionSpeed = 10;
        private Vector3 m_Move_StartPos = Vector3.zero;
        private Vector3 m_Move_TargetPos = Vector3.zero;
        private Vector3 m_Move_CurrentPos = Vector3.zero;
        private Vector3 m_Move_TargetDiraction = Vector3.zero;
        private Vector3 m_Move_GroundNormal = Vector3.zero;
        private Quaternion sm_Move_TargetQuaternion = Quaternion.identity;
        private Vector3 m_Move_Diraction = Vector3.zero;
        private Vector3 m_Move_Temp_Vector3 = new Vector3(1, 0, 1);
        private Vector3 m_Move_Find_Temp_Vector3 = Vector3.zero;
        private bool m_Stop_directionless = false;

        // Jump Move
        private Vector3 m_Move_Jump_Dir = Vector3.zero;
        private static UnityEngine.Vector3 tmpVector3 = Vector3.zero;
        private Vector3 m_Move_AxisY_Vector3 = new Vector3(1, 1, 1);
        private List<Vector3> tempList = new List<Vector3>();
        private static Color s_temp_color = Color.white;
        private static Color s_temp_color2 = Color.white;
        private static Color s_temp_color3 = Color.white;

        //跟随角色
        private float m_FollowMoveMixDis = 5f;
        private float m_FollowMoveMaxDis = 18;
        private Vector3 m_FollowMoveOffset = new Vector3(0, 0, -3);
        private int m_FollowEntityId = -1;
        private bool m_FollowUseFloorHeight = true;
        public float m_FollowSafeDis = -1;
        public float m_FollowStopRotateDis = 1.3f;
        /// <summary>
        /// 不同的角色最小跳跃弯曲距离
        /// </summary>
        public float m_Follow_wallJumMinDistance = 4;

        public static float moveTimeOut = 1f;
        public static float addMoveOffset = 1.13f;//在攀爬一下船舱末端时 需要额外偏移这个距离
        public static float upWaterDis = 3f;//大推对比水面检测上为正3
        public static float upFloorDis = 3f;//大推对比地面检测上为正3
        public static float downWaterDis = -0.05f;//大推对比水面检测下为负0.05 表示玩家微沉在水里  非奔跑状态可游目前重置为默认值 奔跑状态移动过程会修改可游泳的距离
        public static float wallJumMinDistance = 2;
        //碰撞后退
        private int crashBackDis = 2;

        //高危区检测近距离
        private float highCheckDis = 0.2f;

        //翻滚数据
        private float rollSendTime = 0.5f;
        private float rotateSendTime = 0.05f;  //转向

        private float changeDirSpeed = 0.06f;

        public float skinLeaveClearTime = -1f;

        #region Quality
        private int m_AvatarSkinQualityIndex = -1;
        private int m_AvatarMountQualityIndex = -1;
        private int m_AvatarMountFurQualityIndex = -1;
        private int m_AvatarEffectQualityIndex = -1;
        private int m_AvatarEffectQualityCullingIndex = -1;
        private int m_AvatarEffectQualityCullingQuailty = 2; //坐骑和3号类型avatar层级控制
        private int m_AvatarMaterialQualityIndex = -1;
        private int m_AvatarShadowQualityIndex = -1;
        private int m_AvatarCullingIndex = -1;
        public int shadowCullingDistance = 1;
        private bool m_ShadowVisible = true;
        private int m_AvatarAnimatorCullingIndex = -1;
        private int m_AvatarSpringBoneQualityIndex = -1;
        private int m_AvatarDecorateQualityTypeLod1 = -1;
        private int m_AvatarDecorateQualityTypeLod2 = -1;
        private int m_AvatarDecorateQualityTypeLod3 = -1;
        private int m_AvatarFurMaterialQualityIndex = -1;
        private int m_AvatarHairMaterialQualityIndex = -1;

        /// <summary>
        /// Returns null when no part of that type exists; unlike the helpers below, partType -1 is
        /// passed through as is rather than mapped to the body type.
        /// </summary>
        public Transform Utility_GetBoneByPart(int partType, string boneName, bool isMainAvatar = true)
        {
            XAvatarPart xAvatarPart = Utility_GetPartByType(partType, isMainAvatar);
            if (xAvatarPart == null) return null;
            return xAvatarPart.GetBone(boneName);
        }

        /// <summary>
        /// partType -1 stands for XAvatar.bodyType. The fallback bone is tried only when the first
        /// lookup yields nothing and fallBackBoneName is non-empty, so the default "" disables it;
        /// null is returned when the part or both bones are missing.
        /// </summary>
        public Transform Utility_GetBoneByPartEx(int partType, string boneName, string fallBackBoneName = "", bool isMainAvatar = true)
            {
            if (partType == -1)
            {
                partType = XAvatar.bodyType;
            }
            XAvatarPart xAvatarPart = Utility_GetPartByType(partType, isMainAvatar);
            Transform bone = null;
            if(xAvatarPart!=null)
            {
                bone = xAvatarPart.GetBone(boneName);
                // The implicit Unity bool conversion treats a destroyed Transform the same as
                // null, so the fallback also covers a bone that was destroyed.
                if (!bone && !string.IsNullOrEmpty(fallBackBoneName))
                {
                    bone = xAvatarPart.GetBone(fallBackBoneName);
                }
            }
            return bone;
        }
        /// <summary>
        /// Finds the component by its type name string on the part's GameObject; nothing happens if
        /// the part or the component is missing. Unity's Destroy removes it at the end of the
        /// current frame, not immediately.
        /// </summary>
        public void Utility_DestoryPartComponent(int partType, string component, bool isMainAvatar = true)
        {
            if (partType == -1)
            {
                partType = XAvatar.bodyType;
            }
            XAvatarPart xAvatarPart = Utility_GetPartByType(partType, isMainAvatar);
            if (xAvatarPart != null)
            {
                Component com = xAvatarPart.transform.gameObject.GetComponent(component);
                if (com)
                {
                    GameObject.Destroy(com);
                }
            }
        }

        /// <summary>
        /// partType -1 maps to the body type; returns null without a lookup when the part is not
        /// found, otherwise whatever TryGetComponent yields for the given Type.
        /// </summary>
        public Component Utility_TryGetPartComponent(int partType,System.Type type,bool isMainAvatar = true)
        {
            if (partType == -1)
            {
                partType = XAvatar.bodyType;
            }
            XAvatarPart xAvatarPart = Utility_GetPartByType(partType, isMainAvatar);
            Component res = null;
            if (xAvatarPart != null)
            {
                res = xAvatarPart.transform.gameObject.TryGetComponent(type);
            }
            return res;
        }

        /// <summary>
        /// No-op when the part is not found; partType -1 again means the body part.
        /// </summary>
        public void Utility_SetPartMaterial(int partType, string materialName,bool isMainAvatar = true)
        {
            if (partType == -1)
            {
                partType = XAvatar.bodyType;
            }
            XAvatarPart xAvatarPart = Utility_GetPartByType(partType, isMainAvatar);
            if (xAvatarPart != null)
            {
                xAvatarPart.SetMaterial(materialName);
            }
        }

        /// <summary>
        /// Resolves the part like the other helpers and hands it, with the hide flag, to
        /// mainAvatar.SetPartShadowVisible; the resolved part may be null when no part of that type
        /// exists.
        /// </summary>
        public void Utility_SetPartShadow(int partType, bool hide = true,bool isMainAvatar = true)
        {
            if (partType == -1)
            {
                partType = XAvatar.bodyType;
            }
            XAvatarPart xAvatarPart = Utility_GetPartByType(partType, isMainAvatar);
            mainAvatar.SetPartShadowVisible(xAvatarPart, hide);
        }

        /// <summary>
        /// Returns 0 both when the entity id is unknown and when the two positions coincide, so
        /// callers cannot tell those cases apart from the value alone.
        /// </summary>
        public float Utility_Distance(int entityId)
        {
            float distance = 0;
            GMEntity entity = GMEntityManager.GetEntity(entityId);
            if (entity != null)
            {
                distance = Vector3.Distance(transform.position,entity.transform.position);
            }
            return distance;
        }

        /// <summary>
        /// The try/catch keeps an exception thrown by a subscriber from escaping into the zone code
        /// that reported the area change.
        /// </summary>
        public void Zone_OnZoneArea(bool enter,string name, int type = 0)
        {
            if (onZoneAreaEvent != null)
            {
                try
                {
                    onZoneAreaEvent(entityId, enter,name, type);
                }
                catch(Exception err)
                {
                    XLogger.ERROR(err.ToString());
                }
            }
        }

        /// <summary>
        /// Adds or removes this entity's id in GMEntityZoneComponet's regular set; the arena set is
        /// handled separately by Zone_SetAreaActived2.
        /// </summary>
        public void Zone_SetAreaActived(bool active)
        {
            if(active)
            {
                GMEntityZoneComponet.AddEntity(entityId);
            }
            else
            {
                GMEntityZoneComponet.RemoveEntity(entityId);
            }
        }

        public void Zone_SetAreaActived2(bool active)
        {
            if(active)
            {
                GMEntityZoneComponet.AddArenaEntity(entityId);
            }
            else
            {
                GMEntityZoneComponet.RemoveArenaEntity(entityId);
            }
        }

        /// <summary>
        /// Both Contains queries look up membership by this entity's id inside
        /// GMEntityZoneComponet.
        /// </summary>
        public bool Zone_IsContainsType(int type)
        {
            return GMEntityZoneComponet.IsTypeContains(entityId, type);
        }

        public bool Zone_IsContainsName(string name)
        {
            return GMEntityZoneComponet.IsNameContains(entityId,name);
        }

        /// <summary>
        /// Removes the id from the regular set only; arena membership from Zone_SetAreaActived2 is
        /// left as it is.
        /// </summary>
        public void Zone_Release()
        {
            GMEntityZoneComponet.RemoveEntity(entityId);
        }
        #endregion
    }
    /// <summary>
    /// All members are static, so every query shares the same scratch objects, result list and
    /// last-query fields.
    /// </summary>
    public class PelviZaAreaUtility
    {
        /// <summary>
        /// Reused scratch values so that queries allocate no new Rect, Vector3 or Matrix4x4.
        /// </summary>
        static Vector3 s_TempVector3 = Vector3.zero;
        static Rect s_TempRect = Rect.zero;
        static Matrix4x4 s_TempMatrix4x4 = Matrix4x4.zero;
        /// <summary>
        /// 坐标系纠正Y轴误差距离阈值
        /// </summary>
        public static float correctionErrorY = 5;
        /// <summary>
        /// A negative maxDistance switches the upper bound off in DistanceValidate; minDistance 0
        /// accepts any non-negative gap.
        /// </summary>
        public static float minDistance = 0;
        public static float maxDistance = -1;
        /// <summary>
        /// Result buffer of the last query; each Get method clears it first and returns its count.
        /// </summary>
        public static List<int> entityIds = new List<int>();

        public enum AreaType
        {
            Rect,
            Circle,
            Fan
        }

        public static AreaType areaType = AreaType.Rect;

        public static Vector3 targetPoint = Vector3.zero;

        /// <summary>
        /// These read-only properties record the parameters of the most recent query of each kind;
        /// only the Get methods set them.
        /// </summary>
        public static float targetAngle { get; private set; }

        public static float circleRadius { get; private set; }

        public static float circleOffsetDis { get; private set; }

        public static float circleOffsetAngle { get; private set; }

        public static float rectWidth { get; private set; }

        public static float rectHeight { get; private set; }

        public static float rectOffsetAngle { get; private set; }

        public static float fanRadius { get; private set; }

        public static float fanAngle { get; private set; }

        public static float fanOffsetAngle { get; private set; }

        /// <summary>
        /// Measures the gap from the query origin to the entity's surface (distance minus a
        /// positive radius). Example: centres 7 apart, radius 2 gives 5, which passes with the
        /// defaults but fails when maxDistance is 4. A negative gap, i.e. the origin inside the
        /// entity's volume, always passes, whatever the bounds are.
        /// </summary>
        private static bool DistanceValidate(Vector3 oriPos,Vector3 entityPos,float volumeRadius)
        {
            float dis = Vector3.Distance(oriPos, entityPos) - (volumeRadius > 0 ? volumeRadius : 0);
            return dis < 0 || (dis >= minDistance && (maxDistance < 0 || dis <= maxDistance));
        }

        /// <summary>
        /// Builds a transform at the query point turned by angle + rectOffsetAngle about Y and
        /// inverts it, so entity positions land in the rectangle's own space, where x spans the
        /// width centred on the origin and z runs forward from 0 to rectHeight.
        /// </summary>
        public static int GetAreaRectEntitys(float posx, float posy, float posz, float angle, float rectWidth, float rectHeight, float rectOffsetAngle)
        {
            if (entityIds.Count > 0)
                entityIds.Clear();
            s_TempVector3.Set(posx, posy, posz);
            // targetAngle stores this combined angle, whereas the fan query stores the angle
            // before its offset.
            angle += rectOffsetAngle;
            Quaternion jumpQuaternion = Quaternion.AngleAxis(angle, Vector3.up);
            s_TempMatrix4x4.SetTRS(s_TempVector3, jumpQuaternion, Vector3.one);
            s_TempMatrix4x4 = s_TempMatrix4x4.inverse;
            float halfWidth = rectWidth * 0.5f;
            targetPoint.Set(posx, posy, posz);
            areaType = PelviZaAreaUtility.AreaType.Rect;
            targetAngle = angle;
            PelviZaAreaUtility.rectWidth = rectWidth;
            PelviZaAreaUtility.rectHeight = rectHeight;
            PelviZaAreaUtility.rectOffsetAngle = rectOffsetAngle;
            if (GMEntityManager.entityMap.Count > 0)
            {
                List<int> mapIds = GMEntityManager.entityMap.mList;
                int count = mapIds.Count;
                for (int i = 0; i < count; i++)
                {
                    GMEntity entity = GMEntityManager.entityMap[mapIds[i]];
                    if (entity.volumeRadius > 0)
                    {
                        // A positive volume radius grows the rectangle on all four sides. Example:
                        // width 4, height 10 and radius 1 give x from -3 to 3 and forward from -1
                        // to 11.
                        s_TempRect.Set(-halfWidth - entity.volumeRadius, -entity.volumeRadius, rectWidth + entity.volumeRadius * 2, rectHeight + entity.volumeRadius * 2);
                    }
                    else
                    {
                        s_TempRect.Set(-halfWidth, 0, rectWidth, rectHeight);
                    }
                    // Entities are tested by their transform's localPosition against the given
                    // query point.
                    Vector3 entityPos = entity.transform.localPosition;
                    bool beenCorrectY = Mathf.Abs(posy - entityPos.y) < correctionErrorY;
                    Vector3 entityLocalPos = s_TempMatrix4x4.MultiplyPoint3x4(entityPos);
                    // Rect is 2D and Contains reads x and y, so the forward (z) component is
                    // copied into y; Contains includes the min edges and excludes the max edges.
                    entityLocalPos.y = entityLocalPos.z;
                    if (s_TempRect.Contains(entityLocalPos) && beenCorrectY && DistanceValidate(s_TempVector3, entityPos, entity.volumeRadius))
                    {
                        entityIds.Add(entity.entityId);
                    }
                }
            }
            return entityIds.Count;
        }

        public static int GetAreaCircleEntitys(float posx, float posy, float posz, float angle, float circleRadius, float circleOffsetDis, float circleOffsetAngle)
        {
            if (entityIds.Count > 0)
                entityIds.Clear();
            // The circle is centred ahead of the query point by circleOffsetDis along angle +
            // circleOffsetAngle. Example: origin (0,0,0), total angle 90 and offset 2 put the
            // centre at (2,0,0).
            angle += circleOffsetAngle;
            s_TempVector3.Set(posx, posy, posz);
            Quaternion jumpQuaternion = UnityEngine.Quaternion.AngleAxis(angle, Vector3.up);
            Vector3 worldTargetPos = s_TempVector3 + jumpQuaternion * Vector3.forward * circleOffsetDis;
            targetPoint.Set(worldTargetPos.x, worldTargetPos.y, worldTargetPos.z);
            areaType = PelviZaAreaUtility.AreaType.Circle;
            targetAngle = angle;
            PelviZaAreaUtility.circleRadius = circleRadius;
            PelviZaAreaUtility.circleOffsetDis = circleOffsetDis;
            PelviZaAreaUtility.circleOffsetAngle = circleOffsetAngle;
            if (GMEntityManager.entityMap.Count > 0)
            {
                List<int> mapIds = GMEntityManager.entityMap.mList;
                int count = mapIds.Count;
                for (int i = 0; i < count; i++)
                {
                    GMEntity entity = GMEntityManager.entityMap[mapIds[i]];
                    Vector3 entityPos = entity.transform.localPosition;
                    // Distance to the circle centre minus a positive volume radius must not exceed
                    // circleRadius, so an entity whose edge touches the circle counts.
                    float dis = Vector3.Distance(worldTargetPos, entityPos);
                    if (entity.volumeRadius > 0)
                    {
                        dis -= entity.volumeRadius;
                    }
                    bool beenCorrectY = Mathf.Abs(posy - entityPos.y) < correctionErrorY;
                    // The height filter and DistanceValidate are measured from the query point
                    // itself, not from the offset circle centre.
                    if (dis <= circleRadius && beenCorrectY && DistanceValidate(s_TempVector3, entityPos, entity.volumeRadius))
                    {
                        entityIds.Add(entity.entityId);
                    }
                }
            }
            return entityIds.Count;
        }

        public static int GetAreaFanEntitys(float posx, float posy, float posz, float angle, float fanRadius, float fanAngle, float fanOffsetAngle)
        {
            if (entityIds.Count > 0)
                entityIds.Clear();
            s_TempVector3.Set(posx, posy, posz);
            // The fan is turned by angle + fanOffsetAngle, but targetAngle below stores only
            // angle.
            Quaternion jumpQuaternion = UnityEngine.Quaternion.AngleAxis(angle + fanOffsetAngle, Vector3.up);
            s_TempMatrix4x4.SetTRS(s_TempVector3, jumpQuaternion, Vector3.one);
            s_TempMatrix4x4 = s_TempMatrix4x4.inverse;
            targetPoint.Set(posx, posy, posz);
            areaType = PelviZaAreaUtility.AreaType.Fan;
            targetAngle = angle;
            PelviZaAreaUtility.fanRadius = fanRadius;
            PelviZaAreaUtility.fanAngle = fanAngle;
            PelviZaAreaUtility.fanOffsetAngle = fanOffsetAngle;
            if (GMEntityManager.entityMap.Count > 0)
            {
                List<int> mapIds = GMEntityManager.entityMap.mList;
                int count = mapIds.Count;
                for (int i = 0; i < count; i++)
                {
                    GMEntity entity = GMEntityManager.entityMap[mapIds[i]];
                    Vector3 entityPos = entity.transform.localPosition;
                    float distance = Vector3.Distance(s_TempVector3, entityPos);
                    float volumeRadius = entity.volumeRadius;
                    // Takes the tip of the fan's forward axis at fanRadius, then steps from the
                    // entity toward that tip by its volume radius, giving the point of the
                    // entity's volume nearest that direction; with radius 0 it is the entity
                    // position itself.
                    Vector3 worldTargetPos = s_TempVector3 + jumpQuaternion * Vector3.forward * fanRadius;
                    worldTargetPos = entityPos + (worldTargetPos - entityPos).normalized * volumeRadius;
                    bool beenCorrectY = Mathf.Abs(posy - entityPos.y) < correctionErrorY;
                    // Moved into fan space, Atan2(x, z) gives the angle in degrees from the fan's
                    // forward axis, in the range -180 to 180. Example: local (1, 0, 1) gives 45,
                    // which is inside a 90-degree fan because both bounds are inclusive.
                    worldTargetPos = s_TempMatrix4x4.MultiplyPoint3x4(worldTargetPos);
                    distance -= volumeRadius;
                    float r = Mathf.Atan2(worldTargetPos.x, worldTargetPos.z) * Mathf.Rad2Deg;
                    float halfAngle = fanAngle * 0.5f;
                    bool canFan = r >= -halfAngle && r <= halfAngle && distance <= fanRadius;
                    // When the query point lies within the entity's volume, the entity counts
                    // regardless of angle or range.
                    if (distance <= 0)
                    {
                        canFan = true;
                    }
                    if (canFan && beenCorrectY && DistanceValidate(s_TempVector3, entityPos, entity.volumeRadius))
                    {
                        entityIds.Add(entity.entityId);
                    }
                }
            }
            return entityIds.Count;
        }
    }
}
