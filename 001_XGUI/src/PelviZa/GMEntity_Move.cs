/*
 * Holds the entity's movement state. Input calls pick a mode: Move_HV sets a direction, and the
 * path calls fill m_Move_SyncPosList with waypoints, optionally from a NavMesh query. Jump modes
 * reject path requests, and they turn HV input into a direction update or ignore it. A target
 * rotation is kept as well, optionally aligned to the ground normal. Move_Pause and Move_Stop end
 * an active move through Move_OnEnd.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

namespace PelviZa
{
    public partial class GMEntity : IDisposable, XCullingGroup.ICulling
    {
        /// <summary>
        /// Static, so one handler is shared by every entity.
        /// </summary>
        public static System.Action<int, int> onMoveEvent { get; set; }

        public bool moveing
        {
            get
            {
                return this.m_Move_Moveing;
            }
        }

        public bool pauseMove { get; private set; }

        public bool csharpCtrlAnim { get; set; }

        public int movecallLevel { get; set; }

        /// <summary>
        /// With ground-normal alignment on, the roll (z) is dropped when the value is read; the
        /// stored value stays whole.
        /// </summary>
        private Quaternion m_Move_TargetQuaternion
        {
            get
            {
                if (this.useGroundNormal)
                {
                    Vector3 tmpEuler = this.sm_Move_TargetQuaternion.eulerAngles;
                    tmpEuler.z = 0f;
                    return Quaternion.Euler(tmpEuler);
                }
                return this.sm_Move_TargetQuaternion;
            }
            set
            {
                this.sm_Move_TargetQuaternion = value;
            }
        }

        public float rotactionSpeed
        {
            get
            {
                return m_defRotactionSpeed;
            }
            set
            {
                m_defRotactionSpeed = value;
            }
        }

        /// <summary>
        /// The controller's center height is set to 1.2 each time it has to be fetched.
        /// </summary>
        public CharacterController moveCharacterController
        {
            get
            {
                if (!m_Move_CharacterController)
                {
                    m_Move_CharacterController = transform.TryGetComponent<CharacterController>();
                    Vector3 cc = m_Move_CharacterController.center;
                    cc.y = 1.2f;
                    m_Move_CharacterController.center = cc;
                }
                return m_Move_CharacterController;
            }
        }

        #region Quaternion

        /// <summary>
        /// Does nothing when the value is unchanged. Turning it on keeps the current heading but
        /// tilts up to the ground normal, probing the floor first if no normal is known yet.
        /// Turning it off keeps only yaw. The rotation is applied at once.
        /// </summary>
        public bool useGroundNormal
        {
            get
            {
                return this.m_Move_UseGroundNormal;
            }
            set
            {
                if (m_Move_UseGroundNormal == value)
                {
                    return;
                }
                this.m_Move_TargetQuaternion = transform.localRotation;
                if (value)
                {
                    Vector3 postion = transform.localPosition;
                    if (m_Move_GroundNormal == Vector3.zero)
                    {
                        float yHeight;
                        PelviZaUtility.GetFloorHeightEx(postion.x, postion.y, postion.z, out yHeight, out  m_Move_GroundNormal);
                    }
                    Vector3 groundNormal = this.Move_GetGroundNormal(2);
                    // Projects the forward vector onto the ground plane. On flat ground, normal
                    // (0,1,0) and forward (0,0,1) give cross (-1,0,0), then (0,0,1), so the
                    // heading is unchanged.
                    m_Move_TargetQuaternion = Quaternion.LookRotation(Vector3.Cross(groundNormal, Vector3.Cross(this.m_Move_TargetQuaternion * Vector3.forward, groundNormal)), groundNormal);
                }
                else
                {
                    m_Move_TargetQuaternion = Quaternion.Euler(0f, transform.localEulerAngles.y, 0f);
                }
                transform.localRotation = m_Move_TargetQuaternion;
                m_Move_UseGroundNormal = value;
            }
        }

        #endregion

        #region 移动方法

        /// <summary>
        /// Collision hits are hooked only for the local player.
        /// </summary>
        private void Move_Init()
        {
            if (this.IsLocalPlayer())
            {
                this.entityMonoBehaviour.onControllerColliderHit += this.OnControllerColliderHit;
            }
        }

        public void InitJumpOnTriggerEnterEvent()
        {
            if (IsLocalPlayer() || IsAutoTaskRobot())
            {
                entityMonoBehaviour.onControllerColliderTriggerEnter += OnTriggerEnter;
            }
        }

        /// <summary>
        /// A trigger starts a jump only if it has the skip-jump tag and carries an AutoJumpPoint.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag(GMEntityDefine.skipJumpTag))
            {
                var point = other.gameObject.GetComponent<AutoJumpPoint>();
                if (point)
                {
                    m_currentJumpPoint = point;
                    Jump_ContactJumpTrigger(m_currentJumpPoint.configCode, m_currentJumpPoint.isUseCurve);
                }
            }
        }

        private void OnControllerColliderHit(ControllerColliderHit obj)
        {

        }

        /// <summary>
        /// In PATH mode, zero input is ignored so an idle joystick does not cancel a path.
        /// JUMP_MOVE only redirects, CURVEJUMP_MOVE ignores input, and any other input switches to
        /// HV mode.
        /// </summary>
        public void Move_HV(float h, float v, float z = 0f)
        {
            if (m_Move_MoveMode == MoveMode.PATH && h == 0f && v == 0f)
            {
                return;
            }

            if(m_Move_MoveMode == MoveMode.JUMP_MOVE)
            {
                UpdateDirection(h, v);
                return;
            }

            if (m_Move_MoveMode == MoveMode.CURVEJUMP_MOVE)
            {
                return;
            }
            m_Move_MoveMode = MoveMode.HV;
            m_Move_Diraction = ConverstDirection(h, v);
        }

        public void Move_PathPoint(float tx, float ty, float tz, bool added = false)
        {
            if (m_Move_MoveMode == MoveMode.CURVEJUMP_MOVE || m_Move_MoveMode==MoveMode.JUMP_MOVE)
            {
                return;
            }
            m_Move_MoveMode = MoveMode.PATH;
            // Without added, the new point replaces the waypoint list; with added, it is appended.
            // Start time and start position reset on every call.
            if (m_Move_SyncPosList.Count > 0 && !added)
            {
                m_Move_SyncPosList.Clear();
            }
            m_Move_SyncPosList.Add(new Vector3(tx, ty, tz));
            m_Move_StartTime = Time.time;
            m_Move_StartPos = transform.localPosition;
        }

        public void Move_NavMeshPath(NavMeshPath navpath)
        {
            if (m_Move_MoveMode == MoveMode.CURVEJUMP_MOVE || m_Move_MoveMode == MoveMode.JUMP_MOVE)
            {
                return;
            }
            m_Move_MoveMode = MoveMode.PATH;
            if (m_Move_SyncPosList.Count > 0)
            {
                m_Move_SyncPosList.Clear();
            }
            // 修正高度
            m_Move_Find_Temp_Vector3.Set(transform.localPosition.x, 0f, transform.localPosition.z);
            if (navpath.status != NavMeshPathStatus.PathInvalid)
            {
                Vector3[] corners = navpath.corners;
                for (int j = 0; j < corners.Length; j++)
                {
                    Vector3 item = corners[j];
                    // The corner's own height is used, so only horizontal distance counts. For
                    // example, a start at (5,_,5) and a corner at (5.05,1,5) are 0.05 apart, so
                    // that corner is skipped.
                    m_Move_Find_Temp_Vector3.y = item.y;
                    if (Vector3.Distance(m_Move_Find_Temp_Vector3, item) >= 0.1f)
                    {
                        m_Move_SyncPosList.Add(item);
                    }
                }
            }
            m_Move_StartPos = transform.localPosition;
        }

        /// <summary>
        /// Tries a direct path first. If it is not complete, both ends are snapped to the NavMesh
        /// within 2 units and the path is tried again. On failure, a warning is logged and the mode
        /// and waypoints are left unchanged.
        /// </summary>
        public void Move_NavMeshFind(float tx, float ty, float tz)
        {
            m_Move_Find_Temp_Vector3.Set(tx, ty, tz);
            if (this.m_Move_Navpath == null)
            {
                m_Move_Navpath = new NavMeshPath();
            }
            if (NavMesh.CalculatePath(transform.localPosition, m_Move_Find_Temp_Vector3, -1, m_Move_Navpath) && m_Move_Navpath.status == NavMeshPathStatus.PathComplete)
            {
                this.Move_NavMeshPath(m_Move_Navpath);
                return;
            }
            NavMeshHit hitPos;
            NavMesh.SamplePosition(m_Move_Find_Temp_Vector3, out hitPos, 2f, -1);
            NavMeshHit hitStart;
            NavMesh.SamplePosition(transform.localPosition, out hitStart, 2f, -1);
            if (hitStart.hit && hitPos.hit && NavMesh.CalculatePath(hitStart.position, hitPos.position, -1, m_Move_Navpath) && m_Move_Navpath.status == NavMeshPathStatus.PathComplete)
            {
                this.Move_NavMeshPath(m_Move_Navpath);
                return;
            }
            XLogger.WARNING_Format("GMEntity_Move.Move_NavMeshFind CalculatePath failed startHit:{0}   targetHit:{1}", hitStart.hit, hitPos.hit);
        }

        /// <summary>
        /// Pausing only ends the current move. Waypoints and direction are kept, unlike Move_Stop,
        /// and recovering just clears the flag.
        /// </summary>
        public void Move_Pause(bool recover = false)
        {
            if (recover)
            {
                this.pauseMove = false;
                return;
            }
            this.pauseMove = true;
            if (this.m_Move_Moveing)
            {
                this.m_Move_Moveing = false;
                this.Move_OnEnd(false);
            }
        }

        /// <summary>
        /// Clears the target rotation, the direction and the waypoints before ending the move.
        /// </summary>
        public void Move_Stop()
        {
            this.Move_StopRotaction();
            this.m_Move_Diraction = Vector3.zero;
            this.m_Move_SyncPosList.Clear();
            if (this.m_Move_Moveing)
            {
                this.m_Move_Moveing = false;
                this.Move_OnEnd(false);
            }
        }

        public void Move_StopRotaction()
        {
            this.m_Move_TargetDiraction = Vector3.zero;
            // Without useAxisYMove the target becomes identity; otherwise it keeps only the
            // current yaw.
            if (!useAxisYMove)
            {
                this.m_Move_TargetQuaternion = Quaternion.identity;
            }
            else
            {
                this.m_Move_TargetQuaternion = Quaternion.Euler(0f, transform.localEulerAngles.y, 0f);
            }
        }
        #endregion
    }
}
