/*
 * Drives the entity's per-frame movement and its ground, water and air state. Move_Update picks
 * the handler for m_Move_MoveMode: stick input (HV, HVZ), interpolation along the waypoints in
 * m_Move_SyncPosList (PATH, FIND_3D), or follow, jump and attach modes that run elsewhere. The
 * handlers share the moving flag, the target facing and the start position and time. Move_OnStart
 * and Move_OnEnd fire the animation or script event and force a server sync, and Move_OnEnd
 * returns the mode to NONE. Check3DEnvState classifies the entity as NORMAL, FLY, SWIM or DIVING
 * from water and floor heights and reports changes through onEnvStateChangeEvent.
 */
using UnityEngine;
using System;

namespace PelviZa
{
    public partial class GMEntity
    {
        /// <summary>
        /// Backing value for curEnvstate, written by Check3DEnvState and reset to NORMAL by
        /// State_Init and Estate_Release.
        /// </summary>
        GMEntity.StateType m_Envstate { get; set; }
        public GMEntity.StateType curEnvstate
        {
            get { return m_Envstate; }
            set { m_Envstate = value; }
        }
        /// <summary>
        /// State from the previous Check3DEnvState call; transitions are decided against it, and it
        /// starts as NIL after init or release.
        /// </summary>
        GMEntity.StateType m_LastState { get; set; }
        public GMEntity.StateType lastEnvstate
        {
            get { return m_LastState; }
            set { m_LastState = value; }
        }
        /// <summary>
        /// When false, HV runs the high-fall check and PATH snaps height to the floor; HVZ moves
        /// the controller only when this is true.
        /// </summary>
        public bool useAxisYMove { get; set; }
        /// <summary>
        /// Scale applied to the camera forward in ConverstDirectionZ before normalizing, so its
        /// zero components remove those axes from forward input.
        /// </summary>
        public Vector3 move_AxisY_Vector3
        {
            get
            {
                return m_Move_AxisY_Vector3;
            }
            set
            {
                m_Move_AxisY_Vector3 = value;
            }
        }

        #region Move
        /// <summary>
        /// Per-frame HV handler. The step is direction times deltaTime times moveSpeed, applied
        /// through the character controller with its height corrected to the surface under the
        /// target point. For example, direction (1,0,0), deltaTime 0.02 and speed 5 give a step of
        /// (0.1,0,0); if the surface there is at 2.3 and the entity at 2.0, the step becomes
        /// (0.1,0.3,0). If the height query finds nothing, the entity does not move this frame.
        /// </summary>
        private void Move_UpdateVH(float deltaTime)
        {
            Move_UpdateRotation(deltaTime); //点到地面延迟转为和人物校准
            // A zero direction means the input was released; the stop work runs only once, on the
            // first idle frame.
            if (m_Move_Diraction == Vector3.zero)
            {
                //解决点击地面障碍物返回idle状态
                if (m_Move_Moveing)
                {
                    // The flag is cleared before Move_OnEnd, which sends the stop sync and sets
                    // the mode back to NONE.
                    m_Move_Moveing = false;
                    Move_OnEnd();
                    if (useGroundNormal)
                    {
                        Move_RotationGroundNormal();
                    }
                    else
                    {
                        // Keeps only the yaw, so the entity stands upright after stopping.
                        m_Move_TargetQuaternion = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
                    }
                    Move_UpdateRotation(deltaTime);
                }
                return;
            }
            // First moving frame: starts the run animation or event and forces a start sync.
            if (!m_Move_Moveing)
            {
                m_Move_Moveing = true;
                Move_OnStart();
            }
            Vector3 curPos = transform.localPosition;
            Vector3 direc = m_Move_Diraction * deltaTime * moveSpeed;
            Vector3 targetPos = curPos + direc;
            float height;

            // Floor, wall and water surface all count as standable, so the probe can land on water
            // as well as ground.
            int mask = (1 << GMEntityDefine.floorLayer) | (1 << GMEntityDefine.wallLayer) | (1 << GMEntityDefine.waterSurface);
            // The probe is cast at the target x/z but from the current height, and it also
            // refreshes m_Move_GroundNormal.
            if (PelviZaUtility.GetCustomHeightEx(targetPos.x, curPos.y, targetPos.z, out height, out m_Move_GroundNormal, mask) == true)
            {
                direc.y = height - curPos.y;
                if (useGroundNormal)
                {
                    // m_Move_GroundNormal_LastOffsetY is the front-to-back height difference that
                    // Move_GetGroundNormal last recorded; the full step is taken only while it
                    // lies strictly inside GroundNormalAngle.
                    if (m_Move_GroundNormal_LastOffsetY > GMEntityManager.GroundNormalAngle.x && m_Move_GroundNormal_LastOffsetY < GMEntityManager.GroundNormalAngle.y)
                    {
                        moveCharacterController.Move(direc);
                    }
                    else
                    {
                        // Outside that range only the vertical correction at the current spot is
                        // applied, so the entity stays in place but keeps following the surface
                        // height.
                        if (PelviZaUtility.GetCustomHeightEx(curPos.x, curPos.y, curPos.z, out height, out m_Move_GroundNormal, mask))
                        {
                            moveCharacterController.Move(new Vector3(0, height - curPos.y, 0));
                        }
                    }
                }
                else
                {
                    moveCharacterController.Move(direc);
                }
            }

            // Skipped for vertical-axis movement and while swimming.
            if (useAxisYMove == false && curEnvstate != StateType.SWIM)
            {
                UpdateCheckHighFall(m_Move_Diraction);
            }
            // Zeroing both heights makes the facing purely horizontal, whatever height change the
            // step had.
            targetPos.y = curPos.y = 0;
            m_Move_TargetDiraction = targetPos - curPos;
            m_Move_TargetQuaternion = Quaternion.LookRotation(m_Move_TargetDiraction);
            //解决点击地面障碍物返回idle状态
            if (!m_Move_Moveing)
            {
                m_Move_TargetQuaternion = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
            }
            // Per-frame animation and event hook; it runs only on frames where movement was
            // applied.
            Move_OnUpdate();
        }

        /// <summary>
        /// Per-frame PATH handler. It moves toward the first waypoint by interpolating from
        /// m_Move_StartPos, and it advances the start position and time every frame, so each frame
        /// covers about moveSpeed times the elapsed time. For example, with 4 units left, speed 5
        /// and a 0.02 s frame, t is 0.025 and the entity moves 0.1 units. When t reaches 1, Lerp
        /// clamps to the waypoint and the waypoint is removed. An empty list ends the move as
        /// finished.
        /// </summary>
        private void Move_UpdatePathPoint(float deltaTime)
        {
            Move_UpdateRotation(deltaTime); //点到地面延迟转为和人物校准
            if (m_Move_SyncPosList.Count < 1)
            {
                if (m_Move_Moveing)
                {
                    m_Move_Moveing = false;
                    Move_OnEnd(true);
                }
                return;
            }
            if (!m_Move_Moveing)
            {
                m_Move_StartTime = Time.time;
                m_Move_Moveing = true;
                Move_OnStart();
            }
            // curPos holds the head waypoint, not the entity's position; startPos is the current
            // position, used later for the facing.
            Vector3 curPos = m_Move_SyncPosList[0];
            Vector3 startPos = transform.localPosition;
            m_Move_TargetPos = curPos;
            // Distance is measured from the interpolation start, not from the transform.
            float dis = Vector3.Distance(m_Move_TargetPos, m_Move_StartPos);
            // A waypoint within 0.05 is dropped without moving; the next waypoint is handled on
            // the following frame.
            if (dis < 0.05f)
            {
                m_Move_SyncPosList.RemoveAt(0);
                return;
            }
            float moveSpeed = this.moveSpeed;
            float curTime = Time.time;
            float time = (curTime - m_Move_StartTime) * moveSpeed / dis;
            Vector3 newPos = Vector3.Lerp(m_Move_StartPos, m_Move_TargetPos, time);
            m_Move_StartPos = newPos;
            m_Move_StartTime = curTime;
            float height;
            // The floor is sampled at the new x/z from the transform's current height; the
            // returned success flag is not checked.
            PelviZaUtility.GetFloorHeightEx(newPos.x, transform.localPosition.y, newPos.z, out height, out m_Move_GroundNormal);
            float floorHeight = height;
            // For the local player or auto-task robot, a water surface above the floor changes the
            // target height. The entity stays on the surface when above it and keeps its
            // interpolated height when below it. For example, with floor 1 and water 3, a y of 4
            // becomes 3 and a y of 2 stays 2.
            if (IsLocalPlayer() || IsAutoTaskRobot())
            {
                float water_High;
                if (PelviZaUtility.GetCustomHeightEx(newPos.x, transform.localPosition.y, newPos.z, out water_High, out m_Move_GroundNormal, 1 << GMEntityDefine.waterSurface) && water_High > height)
                {
                    if (newPos.y > water_High)
                        floorHeight = water_High;
                    else
                        floorHeight = newPos.y;
                }
            }
            // The floor or water height replaces the interpolated y unless vertical-axis movement
            // is on.
            if (useAxisYMove == false)
            {
                newPos.y = floorHeight;
            }
            // t of 1 or more means this frame reached the waypoint. If no positive floor height
            // exists there, the waypoint is still removed, but the position is not written this
            // frame.
            if (time >= 1.0f)
            {
                m_Move_SyncPosList.RemoveAt(0);
                if (floorHeight <= 0.0f)
                {
                    Debug.LogWarningFormat("GMEntity.Move_UpdateSyncPointTime:: {0} 目标位置没有逻辑地表 {1}", gameObject.name, newPos);
                    return;
                }
            }
            transform.localPosition = newPos;
            newPos.y = 0;
            startPos.y = 0;
            // The facing comes from the horizontal displacement this frame; a zero displacement
            // keeps the previous facing.
            Vector3 diraction = newPos - startPos;
            m_Move_TargetDiraction = diraction.normalized;
            if (m_Move_TargetDiraction != Vector3.zero)
            {
                m_Move_TargetQuaternion = Quaternion.LookRotation(m_Move_TargetDiraction);
            }
            Move_OnUpdate();
        }

        /// <summary>
        /// Top-level per-frame movement. The attach mode moves only in Move_LateUpdate. Follow and
        /// jump use their own updaters and skip the server sync. All other modes run their handler,
        /// then the periodic sync.
        /// </summary>
        private void Move_Update(float deltaTime)
        {
            if (m_Move_MoveMode == GMEntity.MoveMode.SPECIAL_ATTACHTARGET)
            {
                return;
            }
            if (m_Move_MoveMode == GMEntity.MoveMode.FOLOOW_TARGET)
            {
                MoveFollow_Update(deltaTime);
                return;
            }
            if (m_Move_MoveMode == GMEntity.MoveMode.JUMP_MOVE)
            {
                Move_UpdateJump(deltaTime);
                return;
            }
            Move_UpdateFuncs(deltaTime);
            Move_UpdateSyncToServer(deltaTime);
            // Once Move_OnEnd has set the mode to NONE, no handler runs, so this call lets a turn
            // begun while moving finish easing in.
            if (m_Move_MoveMode == GMEntity.MoveMode.NONE && m_Move_TargetDiraction != Vector3.zero)
            {
                Move_UpdateRotation(deltaTime);
            }
        }
        /// <summary>
        /// The attach mode moves only from here, since Move_Update returns early for it.
        /// </summary>
        private void Move_LateUpdate(float deltaTime)
        {
            if (m_Move_MoveMode == GMEntity.MoveMode.SPECIAL_ATTACHTARGET)
            {
                MoveSpecial_Update(deltaTime);
                return;
            }
        }

        /// <summary>
        /// While pauseMove is set, no mode handler runs, but Move_Update still performs the server
        /// sync and NONE-mode rotation.
        /// </summary>
        private void Move_UpdateFuncs(float deltaTime)
        {
            if (pauseMove)
            {
                return;
            }
            switch (m_Move_MoveMode)
            {
                case GMEntity.MoveMode.HV:
                    Move_UpdateVH(deltaTime);
                    break;
                case GMEntity.MoveMode.PATH:
                    Move_UpdatePathPoint(deltaTime);
                    break;
                case GMEntity.MoveMode.SYNC_POINT:
                    Move_UpdateSyncPointTime(deltaTime);
                    break;
                case GMEntity.MoveMode.SYNC_TAGPLAYER:
                    Move_UpdateSyncTagPlayerTime(deltaTime);
                    break;
                case GMEntity.MoveMode.SYNC_NEXTPATH:
                    Move_UpdateSyncNextPoint(deltaTime);
                    break;
                case GMEntity.MoveMode.CURVEJUMP_MOVE:
                    Move_UpdateCurveJump(deltaTime);
                    break;
                case GMEntity.MoveMode.HVZ:
                    Move_UpdateVHZ(deltaTime);
                    break;
                case GMEntity.MoveMode.FIND_3D:
                    Move_UpdatePath3D(deltaTime);
                    break;
                // These three modes never reach here, because Move_Update returns before calling
                // this method for them.
                case GMEntity.MoveMode.SPECIAL_ATTACHTARGET:
                    break;
                case GMEntity.MoveMode.FOLOOW_TARGET:
                    break;
                case GMEntity.MoveMode.JUMP_MOVE:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Plays the run animation when C# drives animation; otherwise it raises move event type 1.
        /// Either way it forces a sync with zero deltaTime, which skips the interval wait but still
        /// needs a positive send interval.
        /// </summary>
        private void Move_OnStart()
        {
            if (csharpCtrlAnim)
            {
                Anim_PlayRun(1);
            }
            else
            {
                Move_CallEvent(1);
            }
            Move_UpdateSyncToServer(0, true);
        }

        /// <summary>
        /// Sends event 0 or the stand animation, then a forced stop sync. The sync must come before
        /// the mode reset, because Move_UpdateSyncToServer chooses what to send from the current
        /// mode.
        /// </summary>
        private void Move_OnEnd(bool isFinish = false)
        {
            if (csharpCtrlAnim)
            {
                Anim_PlayStand(1);
            }
            else
            {
                Move_CallEvent(0);
            }

            Move_UpdateSyncToServer(0, true, true);
            m_Move_MoveMode = GMEntity.MoveMode.NONE;
        }

        /// <summary>
        /// Refreshes the run animation every moving frame; event type 2 is raised only when
        /// movecallLevel is 2.
        /// </summary>
        private void Move_OnUpdate()
        {
            if (csharpCtrlAnim)
            {
                Anim_PlayRun(1);
            }
            if (movecallLevel == 2)
                Move_CallEvent(2);
        }

        private void Move_CallEvent(int type)
        {
            // A movecallLevel of 0 silences all move events, as does having no listener.
            if (onMoveEvent == null || movecallLevel == 0)
                return;
            // Listener exceptions are logged and swallowed, so a faulty handler cannot stop the
            // movement update.
            try
            {
                onMoveEvent(entityId, type);
            }
            catch (System.Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }

        /// <summary>
        /// Returns the entity to an idle, non-moving state. It destroys the CharacterController
        /// component, clears the navigation corners and unsubscribes the collision callback.
        /// </summary>
        private void Move_Release()
        {
            MoveFollow_Release();
            MoveSpecial_Release();
            movecallLevel = 0;
            useGroundNormal = false;
            m_Move_Moveing = false;
            m_Move_MoveMode = GMEntity.MoveMode.NONE;
            m_Move_SyncPosList.Clear();
            m_Move_StartTime = 0;
            m_Move_StartPos.Set(0f, 0f, 0f);
            m_Move_TargetPos.Set(0f, 0f, 0f);
            m_Move_CurrentPos.Set(0f, 0f, 0f);
            m_Move_GroundNormal.Set(0f, 0f, 0f);
            m_Move_Diraction = Vector3.zero;
            moveSendInterval = 0f;
            moveSendPathInterval = 0f;
            if (m_Move_CharacterController)
            {
                UnityEngine.Object.Destroy(m_Move_CharacterController);
            }
            m_Move_CharacterController = null;
            if (m_Move_Navpath != null)
            {
                m_Move_Navpath.ClearCorners();
            }
            if (m_EntityMonoBehaviour)
            {
                m_EntityMonoBehaviour.onControllerColliderHit -= OnControllerColliderHit;
            }
        }

        /// <summary>
        /// Draws the queued waypoints as a chain projected onto the floor and raised by 0.03, with
        /// a sphere at each segment's end. Fewer than two waypoints draw nothing, and the first
        /// waypoint gets no sphere.
        /// </summary>
        private void Move_OnDrawGizmos()
        {
            Color oldColor = Gizmos.color;
            Gizmos.color = Color.green;
            for (int i = 0; i < m_Move_SyncPosList.Count - 1; ++i)
            {
                Vector3 startPoint = m_Move_SyncPosList[i];
                PelviZaUtility.GetFloorHeight(startPoint.x, startPoint.y, startPoint.z, out startPoint.y);
                startPoint.y += 0.03f;
                Vector3 endPoint = m_Move_SyncPosList[i + 1];
                PelviZaUtility.GetFloorHeight(endPoint.x, endPoint.y, endPoint.z, out endPoint.y);
                endPoint.y += 0.03f;
                Gizmos.DrawLine(startPoint, endPoint);
                Gizmos.DrawWireSphere(endPoint, 0.3f);
            }
            Gizmos.color = oldColor;
        }
        #endregion

        #region Move_UpdateRotation
        /// <summary>
        /// Turns the entity toward m_Move_TargetQuaternion. If it is already within 0.1 degrees of
        /// yaw, or there is no target direction, it snaps instead of easing. Otherwise it lerps by
        /// deltaTime times rotactionSpeed each frame; for example, a speed of 10 and a 0.02 s frame
        /// close 20% of the remaining angle per frame.
        /// </summary>
        private void Move_UpdateRotation(float deltaTime)
        {
            bool aroundTheSame = Mathf.Abs(m_Move_TargetQuaternion.eulerAngles.y - transform.localEulerAngles.y) < 0.1f;
            if (m_Move_TargetDiraction == Vector3.zero || aroundTheSame)
            {
                // An aligned turn clears the target direction, so the next call takes the idle
                // branch.
                if (m_Move_TargetDiraction != Vector3.zero)
                {
                    if (aroundTheSame)
                    {
                        m_Move_TargetDiraction = Vector3.zero;  //解决和自动跑动冲突
                    }
                    if (useGroundNormal)
                    {
                        Move_RotationGroundNormal();
                    }
                    transform.localRotation = m_Move_TargetQuaternion;
                }
                else
                {
                    // With no direction, the target is applied directly, except during vertical
                    // input or when the target is identity.
                    if (!moveMoveingUD && m_Move_TargetQuaternion != Quaternion.identity)
                        transform.localRotation = m_Move_TargetQuaternion;
                }
                return;
            }
            // Ground tilt is recomputed before the lerp, so the eased rotation also follows the
            // slope.
            if (useGroundNormal)
            {
                Move_RotationGroundNormal();
            }
            transform.localRotation = Quaternion.Lerp(transform.rotation, m_Move_TargetQuaternion, deltaTime * rotactionSpeed);
        }
        #endregion

        #region Move_WithDir
        /// <summary>
        /// Turns stick input into a camera-relative world direction. Input longer than 1 is
        /// normalized so diagonals are not faster; for example, (1,1) becomes about (0.707,0.707).
        /// The camera forward is scaled by m_Move_Temp_Vector3 and renormalized before use.
        /// </summary>
        private Vector3 ConverstDirection(float h, float v)
        {
            var m_Input = new Vector2(h, v);
            if (m_Input.sqrMagnitude > 1)
                m_Input.Normalize();
            var transform01 = XCamera.mainCameraTransform;
            return (m_Input.x * transform01.right +
                m_Input.y * Vector3.Scale(transform01.forward, m_Move_Temp_Vector3).normalized);
        }

        /// <summary>
        /// Estimates the ground normal by sampling the floor one GroundNormalUnit ahead of and
        /// behind the target facing. When both samples hit, the last offset is reset to 0. Only a
        /// height difference strictly inside GroundNormalAngle is recorded and turned into a new
        /// normal. In every other case, including a ContactPointCount other than 2, the cached
        /// m_Move_GroundNormal is returned.
        /// </summary>
        private Vector3 Move_GetGroundNormal(int ContactPointCount = 2)
        {
            Vector3 groundNormal = m_Move_GroundNormal;
            if (ContactPointCount == 2)
            {
                Vector3 dir = m_Move_TargetQuaternion * Vector3.forward;
                Vector3 rig = m_Move_TargetQuaternion * Vector3.right;
                float unit = GMEntityManager.GroundNormalUnit;
                Vector3 tempGroundNormal = Vector3.zero;
                Vector3 frontPos = transform.position + dir * unit;
                Vector3 backPos = transform.position - dir * unit;
                if (PelviZaUtility.GetFloorHeightEx(frontPos.x, frontPos.y, frontPos.z, out frontPos.y, out tempGroundNormal) &&
                    PelviZaUtility.GetFloorHeightEx(backPos.x, backPos.y, backPos.z, out backPos.y, out tempGroundNormal))
                {
                    float offsetY = frontPos.y - backPos.y;
                    m_Move_GroundNormal_LastOffsetY = 0f;
                    if (offsetY < GMEntityManager.GroundNormalAngle.y && offsetY > GMEntityManager.GroundNormalAngle.x)
                    {
                        m_Move_GroundNormal_LastOffsetY = offsetY;
                        dir = (frontPos - backPos).normalized;
                        // On flat ground the slope direction is (0,0,1) and the right vector is
                        // (1,0,0), and their cross product gives (0,1,0), straight up.
                        groundNormal = Vector3.Cross(dir, rig);
                        m_Move_GroundNormal = groundNormal;
                    }
                }
            }
            return groundNormal;
        }

        /// <summary>
        /// Tilts the target rotation onto the ground plane. The double cross product keeps the part
        /// of the facing that is perpendicular to the normal, and LookRotation then uses the normal
        /// as up. The target is left unchanged if the facing is parallel to the normal.
        /// </summary>
        private void Move_RotationGroundNormal()
        {
            Vector3 groundNormal = Move_GetGroundNormal(2);
            Vector3 dir = Vector3.Cross(groundNormal, Vector3.Cross(m_Move_TargetQuaternion * Vector3.forward, groundNormal));
            if (dir != Vector3.zero)
            {
                m_Move_TargetQuaternion = Quaternion.LookRotation(dir, groundNormal);
            }
        }
        #endregion

        #region Move_SendToServer
        /// <summary>
        /// Sends movement to the server at a fixed interval. HV uses moveSendInterval and every
        /// other mode uses moveSendPathInterval; an interval of zero or less disables sending, even
        /// when forced. force skips both the moving check and the interval wait. What is sent
        /// depends on the mode, and follow mode sends nothing.
        /// </summary>
        private void Move_UpdateSyncToServer(float deltaTime, bool force = false, bool isStop = false)
        {
            float sendInterval = m_Move_MoveMode == MoveMode.HV ? this.moveSendInterval : this.moveSendPathInterval;
            if (sendInterval <= 0f) return;
            if (!moveing && !force) return;

            // Time accumulates across calls and resets only when a send happens.
            m_Move_LastSendTime += deltaTime;
            if (m_Move_LastSendTime < sendInterval && !force) return;
            m_Move_LastSendTime = 0f;
            if (m_Move_MoveMode == MoveMode.HV)
            {
                Move_SendCurDirAndPos2Server(isStop);
            }
            else if (m_Move_MoveMode == MoveMode.PATH)
            {
                Move_SendNextPathPoint2Server();
            }
            else if (m_Move_MoveMode == MoveMode.FOLOOW_TARGET)
            {
                return;
            }
            else
            {
                Move_SendCurPos2Server(true);
            }
            // On a stop, the local player also sends its facing direction.
            if (IsLocalPlayer())
            {
                if (isStop)
                {
                    Move_SendDirction2Server();
                }
            }
        }

        /// <summary>
        /// Interval-only variant that always uses the path interval. Disabling it also discards the
        /// queued waypoints.
        /// </summary>
        private void Move_UpdateSyncToServerEntity(float deltaTime)
        {
            float sendInterval = moveSendPathInterval;
            if (sendInterval <= 0f)
            {
                m_Move_SyncPosList.Clear();
                return;
            }

            m_Move_LastSendTime += deltaTime;
            if (m_Move_LastSendTime < sendInterval) return;

            m_Move_LastSendTime = 0f;
            Move_SendNextPathPointSync2Server();
        }
        #endregion

        /// <summary>
        /// Clears the environment state, turning off every environment check. Unlike
        /// Estate_Release, it does not touch useAxisYMove.
        /// </summary>
        private void State_Init()
        {
            m_LastState = GMEntity.StateType.NIL;
            m_Envstate = GMEntity.StateType.NORMAL;
            isCheck3D = false;
            isCheckWater = false;
            isCheckFly = false;
            move_Special = false;

            isMinFly = false;
            isCanDiving = false;
        }
        /// <summary>
        /// Environment checks run only for the local player or the auto-task robot, and are skipped
        /// while isCheck3D is off or the entity is jumping. CDs counts time since the last reported
        /// change and is used as the swim and diving cooldown.
        /// </summary>
        private void State_Update(float deltaTime)
        {
            //判断自己
            if (IsLocalPlayer() == true || IsAutoTaskRobot())
            {
                if (isCheck3D == false || jumping == true)
                {
                    return;
                }
                Check3DEnvState();
                CDs += deltaTime;
            }
        }
        /// <summary>
        /// Chooses an environment state from the water surface and floor heights at the current
        /// position, then reports changes. It does nothing while the scene is missing or loading,
        /// or in any mode other than NONE, HV, HVZ, PATH or FIND_3D.
        /// </summary>
        public void Check3DEnvState()
        {
            if (XScene.activeXScene == null || XScene.activeXScene.isLoading)
            {
                return;
            }
            if (m_Move_MoveMode != GMEntity.MoveMode.NONE && m_Move_MoveMode != GMEntity.MoveMode.HV && m_Move_MoveMode != GMEntity.MoveMode.HVZ && m_Move_MoveMode != GMEntity.MoveMode.PATH && m_Move_MoveMode != GMEntity.MoveMode.FIND_3D)
            {
                return;
            }
            Vector3 curPos = transform.position;
            float water_High, floor_High;
            float moveZ = CrossPlatformInputManager.GetAxisVectorZ();
            bool water = PelviZaUtility.CalculateWaterSurface(curPos.x, curPos.y, curPos.z, out water_High);
            bool floor = PelviZaUtility.GetFloorHeight(curPos.x, curPos.y, curPos.z, out floor_High);

            //针对开始没有确认标点
            if (!floor)
            {
                floor_High = MOVE_SERVER_TAG_BEGIN_HV;
            }
            // Water branch. Values of water_High from 0.5 up to upWaterDis keep the current state,
            // except that a descending flyer becomes SWIM and any state other than FLY or SWIM
            // becomes NORMAL. Values of upWaterDis or more give FLY. Values below 0.5 give SWIM
            // above downWaterDis and DIVING otherwise.
            if (isCheckWater == true && water == true && curPos.y - water_High > floor_High)
            {
                if (water_High >= 0.5)
                {
                    if (water_High < upWaterDis)
                    {
                        if (m_LastState == StateType.FLY)
                        {
                            // Descending means negative z input or a pending flyGoDown, which is
                            // cleared once used.
                            if (moveZ < 0 || flyGoDown == true)
                            {
                                m_Envstate = GMEntity.StateType.SWIM;
                                flyGoDown = false;
                            }
                        }
                        else if (m_LastState != StateType.SWIM)
                        {
                            m_Envstate = GMEntity.StateType.NORMAL;
                        }
                    }
                    else
                    {
                        m_Envstate = GMEntity.StateType.FLY;
                    }
                }
                else if (water_High > downWaterDis)
                {
                    m_Envstate = GMEntity.StateType.SWIM;
                }
                else
                {
                    m_Envstate = GMEntity.StateType.DIVING;
                }
                // While swimming, isCanDiving follows whether a floor was found, and the event
                // fires only when that value changes.
                if (m_LastState == StateType.SWIM && isCanDiving != floor)
                {
                    isCanDiving = floor;
                    if (onCanDivingEvent != null)
                    {
                        onCanDivingEvent(entityId, isCanDiving);
                    }
                }
            }
            else if (isCheckFly == true && floor == true)
            {
                // diff is the height above the floor; a negative diff leaves the state unchanged.
                float diff = curPos.y - floor_High;
                if (diff >= 0f)
                {
                    if (diff < GMEntity.upFloorDis)
                    {
                        // Read as (descending and was flying) or was not flying. A flyer near the
                        // floor lands only when descending; any other state lands at once.
                        if ((flyGoDown == true || moveZ < 0) && m_LastState == GMEntity.StateType.FLY || m_LastState != StateType.FLY)
                        {
                            m_Envstate = GMEntity.StateType.NORMAL;
                            flyGoDown = false;
                        }
                        else
                        {
                            m_Envstate = GMEntity.StateType.FLY;
                        }
                    }
                    else
                    {
                        m_Envstate = GMEntity.StateType.FLY;
                    }
                }
            }
            else if (isCheckFly)
            {
                m_Envstate = GMEntity.StateType.FLY;
            }
            else
            {
                m_Envstate = GMEntity.StateType.NORMAL;
            }
            if (m_LastState != m_Envstate)
            {
                // Only a change from SWIM or DIVING to SWIM or DIVING waits for the 0.3 s
                // cooldown. Every other change is reported at once. m_LastState is updated either
                // way.
                if ((m_LastState != StateType.DIVING && m_LastState != StateType.SWIM) || (CDs >= 0.3f || (m_Envstate != StateType.DIVING && m_Envstate != StateType.SWIM)))
                {
                    State_OnChange((int)m_Envstate, (int)m_LastState);
                    CDs = 0;
                }
            }
            m_LastState = m_Envstate;
        }

        /// <summary>
        /// Re-sends the current and last states to the listener whether or not they differ.
        /// </summary>
        public void UpdateStateType()
        {
            State_OnChange((int)m_Envstate, (int)m_LastState);
        }

        /// <summary>
        /// Sets the HVZ input direction. Zero input is ignored during PATH, so an idle stick does
        /// not cancel a path. Jump only updates its direction, and a curve jump ignores input
        /// entirely. Any vertical input sets moveMoveingUD, which flattens the facing and blocks
        /// the idle snap in Move_UpdateRotation.
        /// </summary>
        public void Move_HVZ(float h, float v, float z = 0f)
        {
            if (m_Move_MoveMode == MoveMode.PATH && h == 0 && v == 0 && z == 0)
            {
                return;
            }
            if (m_Move_MoveMode == MoveMode.JUMP_MOVE) //跳跃不受外界影响方向
            {
                UpdateDirection(h, v);
                return;
            }
            if (m_Move_MoveMode == MoveMode.CURVEJUMP_MOVE) //弧线跳跃不受外界影响方向
            {
                return;
            }

            m_Move_MoveMode = MoveMode.HVZ;
            m_Move_Diraction = ConverstDirectionZ(h, v, z);
            moveMoveingUD = z != 0;
        }
        /// <summary>
        /// Per-frame HVZ handler, like HV but with optional vertical movement. The controller moves
        /// only when useAxisYMove is true. While flying, a descent that comes within upFloorDis + 1
        /// above the floor or water has its vertical part removed, so the entity hovers at a
        /// minimum height.
        /// </summary>
        public void Move_UpdateVHZ(float deltaTime)
        {
            Move_UpdateRotation(deltaTime); //点到地面延迟转为和人物校准
            if (m_Move_Diraction == Vector3.zero)
            {
                //解决点击地面障碍物返回idle状态
                if (m_Move_Moveing)
                {
                    m_Move_Moveing = false;
                    Move_OnEnd();
                    m_Move_TargetQuaternion = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
                    Move_UpdateRotation(deltaTime);
                }
                return;
            }
            if (!m_Move_Moveing)
            {
                m_Move_Moveing = true;
                Move_OnStart();
            }
            Vector3 curPos = transform.localPosition;
            Vector3 direc = m_Move_Diraction * deltaTime * moveSpeed;
            Vector3 targetPos = curPos + direc;
            if (useAxisYMove == true)
            {
                if (curEnvstate == StateType.FLY)
                {
                    float height;
                    int mask = (1 << GMEntityDefine.floorLayer) | (1 << GMEntityDefine.waterSurface);
                    if (PelviZaUtility.GetCustomHeightEx(targetPos.x, targetPos.y, targetPos.z, out height, out m_Move_GroundNormal, mask))
                    {
                        float offset = curPos.y - height;
                        if (offset < GMEntity.upFloorDis + 1 && offset > 0 && direc.y < 0)
                        {
                            // Negative z input clears isMinFly first, so the event fires with true
                            // on every such frame; otherwise it fires once per approach until the
                            // entity leaves the band.
                            float moveZ = CrossPlatformInputManager.GetAxisVectorZ();
                            if (moveZ < 0)
                            {
                                if (isMinFly == true)
                                {
                                    isMinFly = false;
                                }
                            }
                            if (onMinFlyHeightEvent != null)
                            {
                                if (isMinFly == false)
                                {
                                    onMinFlyHeightEvent(entityId, moveZ < 0);
                                    isMinFly = true;
                                }
                            }
                            direc.y = 0;
                        }
                        else
                        {
                            isMinFly = false;
                        }
                    }
                }
                moveCharacterController.Move(direc);
            }
            // Facing stays horizontal without vertical-axis movement, during vertical input, or
            // while diving; otherwise it pitches with the movement.
            if (useAxisYMove == false || moveMoveingUD == true || curEnvstate == StateType.DIVING)
            {
                targetPos.y = curPos.y = 0;//设置平面坐标
            }
            m_Move_TargetDiraction = targetPos - curPos;
            if (m_Move_TargetDiraction != Vector3.zero)
            {
                m_Move_TargetQuaternion = Quaternion.LookRotation(m_Move_TargetDiraction);
            }
            //解决点击地面障碍物返回idle状态
            if (!m_Move_Moveing)
            {
                m_Move_TargetQuaternion = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
            }
            Move_OnUpdate();
        }
        /// <summary>
        /// Like ConverstDirection, with two differences: move_Special uses world back instead of
        /// the camera forward, and z adds world up only when useAxisYMove is on. The result is not
        /// renormalized; for example, forward plus full up input has a length of about 1.41.
        /// </summary>
        private Vector3 ConverstDirectionZ(float h, float v, float z)
        {
            var m_Input = new Vector2(h, v);
            if (m_Input.sqrMagnitude > 1)
                m_Input.Normalize();
            var transform01 = XCamera.mainCameraTransform;
            return (m_Input.x * transform01.right +
                m_Input.y *
                Vector3.Scale(move_Special == true ? (-Vector3.forward) : transform01.forward, m_Move_AxisY_Vector3).normalized +
                z * (useAxisYMove == true ? Vector3.up : Vector3.zero));
        }

        /// <summary>
        /// Starts FIND_3D movement toward a 3D point. The first waypoint is planned from the
        /// current position, then the interpolation start is set to now and here.
        /// </summary>
        public void Move_Find3D(float tx, float ty, float tz)
        {
            m_Move_MoveMode = MoveMode.FIND_3D;
            m_Move_TargetPos.Set(tx, ty, tz);
            Move_Find3D_PreCalculate();
            m_Move_StartTime = Time.time;
            m_Move_StartPos = transform.localPosition;
        }

        /// <summary>
        /// Returns the first floor or wall hit on the straight segment, or the end point if the
        /// segment is clear.
        /// </summary>
        private Vector3 Move_Find3D_Obstruct(Vector3 spos, Vector3 epos)
        {
            Vector3 diraction = (epos - spos).normalized;
            float dis = Vector3.Distance(epos, spos);
            int mask = (1 << GMEntityDefine.floorLayer) | (1 << GMEntityDefine.wallLayer);
            RaycastHit hitInfo;
            if (Physics.Raycast(spos, diraction, out hitInfo, dis, mask))
            {
                return hitInfo.point;
            }
            return epos;
        }
        /// <summary>
        /// Plans a single waypoint toward the target. If the straight line is clear to within 0.1,
        /// the waypoint is the target itself. Otherwise it marches at most six horizontal steps of
        /// up to 1 unit, lifting each step to 1 above any floor higher than it, and keeps the
        /// highest height seen.
        /// </summary>
        private void Move_Find3D_PreCalculate()
        {
            Vector3 cur = transform.localPosition;
            Vector3 tar = m_Move_TargetPos;
            if (Vector3.Distance(Move_Find3D_Obstruct(cur, tar), tar) < 0.1f)
            {
                m_Move_SyncPosList.Clear();
                m_Move_SyncPosList.Add(tar);
                return;
            }
            Vector3 temp_tar = tar;
            // top starts at 0, so heights below 0 never lower the final waypoint.
            float top = 0;
            // Example: for a target 3.5 units away, three full steps are taken, then the 0.5
            // remainder reaches it and the height becomes the target's. For a target 10 units
            // away, the waypoint lands 6 units along at the highest height seen.
            for (int i = 0; i < 6; i++)
            {
                temp_tar.y = cur.y;

                Vector3 diraction = (temp_tar - cur).normalized;
                float dis = Vector3.Distance(cur, temp_tar);
                float dis_ = dis > 1 ? 1 : dis;
                Vector3 center = cur + diraction * dis_;

                float target_floor;
                if (PelviZaUtility.GetFloorHeight(center.x, 0, center.z, out target_floor))
                {
                    if (target_floor > center.y)
                        center.y = target_floor + 1;
                }
                if (center.y >= top)
                    top = center.y;
                cur = center;
                if (dis_ < 1)
                {
                    top = tar.y;
                    break;
                }
            }
            cur.y = top;
            m_Move_SyncPosList.Clear();
            m_Move_SyncPosList.Add(cur);
        }

        /// <summary>
        /// Per-frame FIND_3D handler, using the same per-frame interpolation as PATH. A t of 0.5 or
        /// more means the waypoint is within about two frames of travel; the route is then
        /// replanned from the current position, replacing the list. A jump of more than 2 units is
        /// rejected, and the entity holds its position that frame.
        /// </summary>
        private void Move_UpdatePath3D(float deltaTime)
        {
            Move_UpdateRotation(deltaTime); //点到地面延迟转为和人物校准
            if (m_Move_SyncPosList.Count < 1)
            {
                if (m_Move_Moveing)
                {
                    m_Move_Moveing = false;
                    Move_OnEnd(true);
                }
                return;
            }
            if (!m_Move_Moveing)
            {
                m_Move_Moveing = true;
                Move_OnStart();
            }
            Vector3 tar = m_Move_SyncPosList[0];
            Vector3 curPos = transform.localPosition;
            float dis = Vector3.Distance(tar, m_Move_StartPos);
            if (dis < 0.05f)
            {
                m_Move_SyncPosList.RemoveAt(0);
                return;
            }
            float moveSpeed = this.moveSpeed;
            float curTime = Time.time;
            float time = (curTime - m_Move_StartTime) * moveSpeed / dis;
            Vector3 newPos = Vector3.Lerp(m_Move_StartPos, tar, time);
            m_Move_StartPos = newPos;
            m_Move_StartTime = curTime;
            if (time >= 1.0f)
            {
                m_Move_SyncPosList.RemoveAt(0);
            }
            if (time >= 0.5)
            {
                Move_Find3D_PreCalculate();
            }
            if (Vector3.Distance(transform.localPosition, newPos) > 2.0f)
            {
                newPos = transform.localPosition;
            }
            transform.localPosition = newPos;
            newPos.y = 0;
            curPos.y = 0;
            Vector3 diraction = (newPos - curPos);
            m_Move_TargetDiraction = diraction.normalized;
            if (m_Move_TargetDiraction != Vector3.zero)
            {
                m_Move_TargetQuaternion = Quaternion.LookRotation(m_Move_TargetDiraction);
            }
            Move_OnUpdate();
        }

        /// <summary>
        /// Forwards a state change to onEnvStateChangeEvent; listener exceptions are logged and not
        /// rethrown.
        /// </summary>
        public void State_OnChange(int state, int lastState)
        {
            if (onEnvStateChangeEvent != null)
            {
                try
                {
                    onEnvStateChangeEvent(entityId, state, lastState);
                }
                catch (System.Exception error)
                {
                    Debug.LogError(error.ToString());
                }
            }
        }

        /// <summary>
        /// Resets the environment state like State_Init, and also turns off vertical-axis movement.
        /// </summary>
        public void Estate_Release()
        {
            m_LastState = GMEntity.StateType.NIL;
            m_Envstate = GMEntity.StateType.NORMAL;
            useAxisYMove = false;
            isCheck3D = false;
            isCheckWater = false;
            isCheckFly = false;
            move_Special = false;
            isMinFly = false;
            isCanDiving = false;
        }

        /// <summary>
        /// Callback that MoveFollow_RayHitWallEvent invokes with true.
        /// </summary>
        public System.Action<bool> m_FollowRayHitWall { get; set; }
        private void MoveFollow_RayHitWallEvent()
        {
            if (m_FollowRayHitWall == null)
                return;
            try
            {
                m_FollowRayHitWall(true);
            }
            catch (System.Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }

        /// <summary>
        /// Switches to following entity id at the given speed. Each if/else leaves the field equal
        /// to its parameter, because the else branch assigns the same value that the test found
        /// equal.
        /// </summary>
        public void MoveFollow_SetTarget(int id, float speed, float followMoveDelay = 1.5f, float followMoveMixDis = 5, float followMoveMaxDis = 18)
        {
            m_FollowEntityId = id;
            m_Move_MoveMode = GMEntity.MoveMode.FOLOOW_TARGET;


            if (followMoveDelay != s_FollowMoveDelay)
            {
                m_FollowMoveCurrentTime = followMoveDelay;
            }
            else
            {
                m_FollowMoveCurrentTime = s_FollowMoveDelay;
            }

            if (5 != followMoveMixDis)
            {
                m_FollowMoveMixDis = followMoveMixDis;
            }
            else
            {
                m_FollowMoveMixDis = 5;
            }

            if (s_FollowMoveMaxDis != followMoveMaxDis)
            {
                m_FollowMoveMaxDis = followMoveMaxDis;
            }
            else
            {
                m_FollowMoveMaxDis = s_FollowMoveMaxDis;
            }


            m_MoveFollow_Speed = speed;
        }
    }
}
