/*
 * Moves the entity in two ways: it follows another entity each frame, and it jumps either by
 * integrated speeds or along a sampled curve. Follow mode looks up the target through
 * GMEntityManager, aims at a point offset in the target's local space, lerps toward it by time
 * elapsed since m_followMoveStartTime, and stops through a shared hold check. A jump stores its
 * JumpVo, and Jump_StateChange steps it through its JumpState values, driven by TimeCheck and by
 * the floor and wall checks in Move_UpdateJump. The curve jump keeps its own curveState and reuses
 * the same events and server messages. Duration fields in the vo objects are turned into absolute
 * unscaled-time deadlines when their state begins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace PelviZa
{
    public partial class GMEntity
    {
        #region Follow

        /// <summary>
        /// Runs once per frame in follow mode. A countdown gates the start, a set of distance and
        /// terrain checks can stop or snap the entity, and otherwise the entity covers a
        /// time-scaled fraction of the gap to the follow point. If the followed entity lookup
        /// returns null, only the countdown runs.
        /// </summary>
        private void MoveFollow_Update(float deltaTime)
        {
            GMEntity followEntity = GMEntityManager.GetEntity(m_FollowEntityId);
            //秒表未结束
            if ((m_FollowMoveCurrentTime -= Time.deltaTime) > 0)
            {
                // While the countdown runs, the start time keeps moving forward, so the first real
                // step measures elapsed time from the end of the countdown.
                m_followMoveStartTime = Time.time;
                return;
            }

            if (followEntity != null)
            {
                //边界检测
                var distance = Vector3.Distance(followEntity.transform.position, transform.position);
                // Beyond the maximum distance the entity teleports behind the target instead of
                // walking. This does not happen while the target is mid-jump, so a jump does not
                // cause a snap.
                if (distance >= m_FollowMoveMaxDis && !followEntity.m_Jump_Jumping)
                {
                    MoveFollow_Reset();
                    return;
                }

                // When the target is moving and already within the stop-rotate distance, the
                // follower holds its place. This keeps it from turning on the spot.
                if (distance <= m_FollowStopRotateDis && followEntity.m_Move_Moveing)
                {
                    MoveFollow_StopFollow_HoldCheck();
                    return;
                }

                // The minimum-distance stop applies only after the previous frame finished its
                // lerp (isLerping false). This lets a lerp that has started run to its end.
                if (distance <= m_FollowMoveMixDis && !isLerping)
                {
                    MoveFollow_StopFollow_HoldCheck();
                    return;
                }

                // The offset is rotated with the target. For example, offset (1,0,-2) stays one
                // unit to the target's right and two behind it, whichever way the target faces.
                var targetFollowPos = followEntity.transform.TransformPoint(m_FollowMoveOffset);

                var checkPos = m_FollowMoveOffset;
                checkPos.y += 1;
                // Any of three conditions blocks the normal point. A Floor-layer ray within 1 unit
                // is hit, no NavMesh point lies within 2 units of the current local position, or
                // the floor at the follow point is 1.2 or more above the follower.
                if (CheckNextPosCrashWall(checkPos)
                    || !NavMesh.SamplePosition(this.transform.localPosition, out NavMeshHit hit, 2f, -1)
                    || CheckNextPosHeight(targetFollowPos))
                {
                    // A blocked point with a standing target stops the follower. A moving target
                    // gets a fallback point instead.
                    if (!followEntity.m_Move_Moveing)
                    {
                        MoveFollow_StopFollow_HoldCheck();
                        return;
                    }
                    else
                    {
                        // The fallback point is 0.5 units directly behind the target, with the
                        // raised y of 1 kept.
                        checkPos.x = 0;
                        checkPos.z = -0.5f;
                        targetFollowPos = followEntity.transform.TransformPoint(checkPos);
                    }
                }

                // The distance is measured on the XZ plane only, so height differences do not
                // change speed or the lerp fraction.
                Vector2 target2D = new Vector2(targetFollowPos.x, targetFollowPos.z);
                Vector2 current2D = new Vector2(transform.position.x, transform.position.z);
                var dist = Vector2.Distance(target2D, current2D);

                var followSpeed = m_MoveFollow_Speed;
                if (m_Follow_SpeedScale != 0)
                {
                    var scale = m_Follow_SpeedScale;
                    // A non-zero scale ties follow speed to the target's own speed. For example,
                    // moveSpeed 6 with scale 2 gives 3.
                    followSpeed = followEntity.moveSpeed / scale;
                }

                if (dist <= m_FollowSafeDis && followEntity.m_Move_Moveing)
                {
                    // Inside the safe distance, speed drops in proportion to closeness. For
                    // example, dist 0.5 with safe distance 1 halves the speed. After
                    // MoveFollow_Release sets the safe distance to -1, this branch can no longer
                    // run.
                    followSpeed *= dist / m_FollowSafeDis;
                }


                var moveTime = Time.time;
                // The fraction of the remaining gap to cover this frame. For example, 0.02 s
                // elapsed, speed 5 and dist 2 give 0.05. Vector3.Lerp clamps values above 1 to the
                // target point.
                var lerpValue = (moveTime - m_followMoveStartTime) * followSpeed / dist;

                Vector3 pos = Vector3.Lerp(transform.position, targetFollowPos, lerpValue);
                // Stops before stepping to a point with no floor or with too large a drop below
                // it.
                if (CheckNextPosHightFall(pos))
                {
                    MoveFollow_StopFollow_HoldCheck();
                    return;
                }

                // Move_OnStart fires only on the transition into moving, not every frame.
                if (!m_Move_Moveing)
                {
                    m_Move_Moveing = true;
                    Move_OnStart();
                }

                float height = 0;
                // With floor height on, y is replaced by the higher of the floor and water
                // heights. Move_GetFloorHeight returns 0 when neither is found.
                if (m_FollowUseFloorHeight)
                {
                    height = Move_GetFloorHeight(pos);
                    pos = new Vector3(pos.x, height, pos.z);
                }

                Vector3 dir = targetFollowPos - transform.position;
                // The entity faces the follow point. Pitch is then zeroed so that height
                // differences do not tilt it.
                transform.forward = dir;
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z);

                transform.localPosition = pos;
                // The sync list gets the aimed follow point, not the interpolated position just
                // applied.
                m_Move_SyncPosList.Add(targetFollowPos);
                // Resetting the start time makes the next frame's elapsed time cover one frame
                // only.
                m_followMoveStartTime = moveTime;

                Move_UpdateSyncToServerEntity(deltaTime);

                // A fraction of 0, or 0.98 and above, counts as arrived. This re-enables the
                // minimum-distance stop on the next frame.
                if (lerpValue == 0 || lerpValue >= 0.98)
                {
                    isLerping = false;
                }
                else
                {
                    isLerping = true;
                }
            }
        }

        public void MoveFollow_SetFollowOffset(float x, float y, float z)
        {
            m_FollowMoveOffset.x = x;
            m_FollowMoveOffset.y = y;
            m_FollowMoveOffset.z = z;
        }

        /// <summary>
        /// Returns true when the next step should be refused. This happens when no floor is found,
        /// or when a positive floor lies more than m_Follow_wallJumMinDistance below the point.
        /// With floor height off it never refuses.
        /// </summary>
        private bool CheckNextPosHightFall(Vector3 nextPos)
        {
            float height = 0;

            float waterHeight = 0;
            if (!m_FollowUseFloorHeight)
            {
                return false;
            }

            if (!PelviZaUtility.GetFloorHeight(nextPos.x, nextPos.y, nextPos.z, out height))
            {
                return true;
            }

            // A floor height of 0 or less skips the drop test. For example, y 8 over floor 2 with
            // a limit of 5 gives a drop of 6, so the step is refused.
            if (height > 0 && nextPos.y - height > m_Follow_wallJumMinDistance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Casts a 1-unit ray on the Floor layer from one unit above the current local position
        /// toward nextPos. A hit point exactly at Vector3.zero reads the same as no hit.
        /// </summary>
        private bool CheckNextPosCrashWall(Vector3 nextPos)
        {
            var hitFrontPos = Vector3.zero;
            var start = this.transform.localPosition;
            start.y += 1;
            var dir = (nextPos - start).normalized;
            hitFrontPos = MoveFollow_CrashWall(start, dir);
            if (hitFrontPos != Vector3.zero)
                return true;
            return false;
        }

        /// <summary>
        /// For example, floor at 2.5 while standing at 1.0 gives 1.5, which is at least 1.2, so the
        /// point counts as too high.
        /// </summary>
        private bool CheckNextPosHeight(Vector3 nextPos)
        {
            var dif = Move_GetFloorHeight(nextPos) - this.transform.localPosition.y;

            if (dif >= 1.2)
            {
                return true;
            }

            return false;
        }

        #region Stop

        /// <summary>
        /// Ends movement once and switches back to follow mode. The start time is always reset, so
        /// a later resume does not jump by the time spent holding.
        /// </summary>
        private void MoveFollow_StopFollow_HoldCheck()
        {
            if (m_Move_Moveing)
            {
                m_Move_Moveing = false;

                Move_OnEnd(false);

                m_Move_MoveMode = MoveMode.FOLOOW_TARGET;
            }

            m_followMoveStartTime = Time.time;
        }

        /// <summary>
        /// Calls Move_OnEnd only when a move is in progress. MoveFollow_StopImmediate calls it
        /// regardless.
        /// </summary>
        public void MoveFollow_Stop()
        {
            if (m_Move_Moveing)
            {
                m_Move_Moveing = false;

                Move_OnEnd(false);
            }
        }

        public void MoveFollow_StopImmediate()
        {
            m_Move_Moveing = false;
            Move_OnEnd(false);
        }

        #endregion

        public void MoveFollow_RestStartTime()
        {
            m_followMoveStartTime = Time.time;
        }

        public void MoveFollow_SetUseFloorHeight(bool value)
        {
            m_FollowUseFloorHeight = value;
        }

        /// <summary>
        /// Returns the Floor-layer hit point, or Vector3.zero when nothing is hit within
        /// maxDistance.
        /// </summary>
        private Vector3 MoveFollow_CrashWall(Vector3 start, Vector3 dir, float maxDistance = 1f)
        {
            int layerMask = 1 << LayerMask.NameToLayer("Floor");
            if (Physics.Raycast(start, dir, out RaycastHit hit, maxDistance, layerMask))
            {
                return hit.point;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Returns the larger of two heights. The floor height is 0 when not found. The water value
        /// is checkPos.y minus the reported water value when found, and 0 otherwise. For example,
        /// floor 3 and water value 2 give 3.
        /// </summary>
        private float Move_GetFloorHeight(Vector3 checkPos)
        {
            float height = 0;
            float floorHeight = 0;
            float waterHeight = 0;

            if (!PelviZaUtility.GetFloorHeight(checkPos.x, checkPos.y, checkPos.z, out floorHeight))
            {
                floorHeight = 0;
            }

            if (!PelviZaUtility.CalculateWaterSurface(checkPos.x, checkPos.y, checkPos.z, out waterHeight))
            {
                waterHeight = 0;
            }
            else
            {
                waterHeight = checkPos.y - waterHeight;
            }

            if (waterHeight > floorHeight)
            {
                height = waterHeight;
            }
            else
            {
                height = floorHeight;
            }

            return height;
        }

        /// <summary>
        /// Clears follow settings for reuse. Floor height goes back on, and the -1 safe distance
        /// turns off the slowdown near the target.
        /// </summary>
        private void MoveFollow_Release()
        {
            m_MoveAttachSpecial_Target = null;
            m_FollowUseFloorHeight = true;
            m_FollowSafeDis = -1;
            m_FollowEntityId = -1;
        }

        private void MoveFollow_Reset()
        {
            var followEntity = GMEntityManager.GetEntity(m_FollowEntityId);
            if (followEntity == null)
                return;

            // Places the entity m_FollowMoveMixDis units behind the target along the target's own
            // back axis, then turns it to face the target.
            var targetPos = followEntity.transform.TransformPoint(0, 0, -m_FollowMoveMixDis);
            transform.position = targetPos;

            var moveDir = (followEntity.transform.position - this.transform.position);
            transform.forward = moveDir;
        }

        #endregion


        #region Jump

        #region Event

        public JumpState CurrentJumpState
        {
            get
            {
                return state;
            }
        }

        public bool jumping
        {
            get
            {
                return m_Jump_Jumping;
            }
        }

        /// <summary>
        /// Static hook shared by every entity. Handlers tell entities apart by the first argument,
        /// the entityId.
        /// </summary>
        public static Action<int, int /*事件枚举：0跳跃结束，1起跳，2自动时间到*/> onJumpEvent { get; set; }

        public static Action<int, int /*当前状态*/, int /*额外数据*/> onJumpStateChange { get; set; }
        public static Action<int, Vector3 /*方向*/> onHighJump { get; set; }

        /// <summary>
        /// 事件
        /// </summary>
        public static Action<int, int /*configCode 配置的ID*/, bool /*isUseCurve 是否使用的曲线表现跳跃*/> onContactJumpTrigger { get; set; }

        public static Action<int, int> onCurveAnimaStepChange { get; set; }

        /// <summary>
        /// Each Jump_* event wrapper returns at once with no subscriber. It logs handler
        /// exceptions, so a failing handler does not break the movement update.
        /// </summary>
        private void Jump_CallEvent(int type)
        {
            if (onJumpEvent == null) return;
            try
            {
                onJumpEvent(this.entityId, type);
            }
            catch (Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }

        private void Jump_CallStateChangeEvent(int type, int extraData = -1)
        {
            if (onJumpStateChange == null) return;
            try
            {
                onJumpStateChange(entityId, type, extraData);
            }
            catch (Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }

        private void Jump_HighFallEvent(Vector3 dir)
        {
            if (onHighJump == null) return;
            try
            {
                onHighJump(entityId, dir);
            }
            catch (Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }

        private void Jump_ContactJumpTrigger(int configCode, bool isUseCurve)
        {
            if (onContactJumpTrigger == null) return;
            try
            {
                onContactJumpTrigger(entityId, configCode, isUseCurve);
            }
            catch (Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }

        private void CurveJump_AnimaStepChange(int step)
        {
            if (onCurveAnimaStepChange == null) return;
            try
            {
                onCurveAnimaStepChange(entityId, step);
            }
            catch (Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }
        #endregion

        #region Jump

        /// <summary>
        /// Turns shiftGlideTime from a duration into a deadline. For example, 0.3 at unscaled time
        /// 10 becomes 10.3, which TimeCheck then compares against.
        /// </summary>
        private void Jump_OnStart()
        {
            m_vo.shiftGlideTime = m_vo.shiftGlideTime + Time.unscaledTime;
            m_Jump_Jumping = true;

            Jump_CallEvent(1);
        }

        /// <summary>
        /// Starts a jump with the given vo and stops other movement first. With isChangeState
        /// false, the jump is a synced copy: it keeps its current state, and rotation eases toward
        /// rotateTargetDir.
        /// </summary>
        public void Move_Jump(JumpVo jumpVo, bool isChangeState = true)
        {
            Move_Stop();
            m_vo = jumpVo;

            //为自动寻路移动
            if (m_vo.isAuto)
            {
                // An auto jump takes its direction from the current jump point. Flattening the
                // direction after normalizing shortens it on slopes. For example, start (0,0,0) to
                // target (3,4,0) gives (0.6,0.8,0), which becomes (0.6,0,0).
                m_vo.dir = (m_currentJumpPoint.targetPos - m_currentJumpPoint.startPos).normalized;
                m_IsRecordCurve = m_currentJumpPoint.isRecordCurve;
                // Recording buffers are created lazily and cleared only when a recorded jump
                // starts from a non-jumping state.
                if (m_IsRecordCurve && !jumping)
                {
                    recordJumpTime = 0;
                    if (m_RecordPosArray == null)
                    {
                        m_RecordPosArray = new List<Vector3>();
                    }

                    if (m_RecordTimeArray == null)
                    {
                        m_RecordTimeArray = new List<float>();
                    }

                    m_RecordPosArray.Clear();
                    m_RecordTimeArray.Clear();
                }

                m_vo.dir.y = 0;
            }

            // startTime becomes an absolute time. Until it passes, Move_UpdateJump skips the
            // landing test, so the take-off frames cannot count as landing.
            m_vo.startTime = Time.unscaledTime + m_vo.startTime;
            m_vo.jumpQuaternion = Quaternion.LookRotation(m_vo.dir);

            m_Move_MoveMode = MoveMode.JUMP_MOVE;

            isSyncJump = !isChangeState;
            startRotate = isSyncJump;
            float floorHeight;
            Vector3 curPos = this.transform.localPosition;
            // Remembers the last positive floor under the entity. FlashBack returns to this point.
            if (PelviZaUtility.GetFloorHeightWithOffset(curPos.x, curPos.y, curPos.z, 2, out floorHeight))
            {
                if (floorHeight > 0)
                {
                    preFloorPos.Set(curPos.x, floorHeight, curPos.z);
                }
            }

            if (isChangeState)
            {
                transform.localRotation = m_vo.jumpQuaternion;
                // A forced drop swaps in the drop speeds and enters Fall directly. This skips
                // StartJump, so Jump_OnStart is not called on this path.
                if (m_vo.isForceDrop)
                {
                    m_vo.speedH = jumpVo.dropSpeedH;
                    m_vo.speedV = jumpVo.dropSpeedV;
                    Jump_StateChange(JumpState.Fall);
                }
                else
                {
                    Jump_StateChange(JumpState.StartJump);
                }
            }
        }

        /// <summary>
        /// Looks highCheckDis ahead along moveDir while not jumping. If the higher of the floor and
        /// water heights there is positive and more than wallJumMinDistance below the current y, it
        /// raises the high-fall event. For example, y 10 over floor 2 with a limit of 5 fires.
        /// </summary>
        private void UpdateCheckHighFall(Vector3 moveDir)
        {
            if (m_Jump_Jumping)
                return;

            var nextPos = transform.position + moveDir * highCheckDis;
            float floorHeight = 0;
            float waterHeight = 0;

            if (!PelviZaUtility.GetFloorHeight(nextPos.x, nextPos.y, nextPos.z, out floorHeight))
            {
                floorHeight = 0;
            }

            if (!PelviZaUtility.CalculateWaterSurface(nextPos.x, nextPos.y, nextPos.z, out waterHeight))
            {
                waterHeight = 0;
            }
            else
            {
                waterHeight = nextPos.y - waterHeight;
            }

            float realNewHeight = 0;

            if (waterHeight > floorHeight)
            {
                realNewHeight = waterHeight;
            }
            else
            {
                realNewHeight = floorHeight;
            }

            if ((realNewHeight > 0) && (transform.position.y - realNewHeight > wallJumMinDistance))
            {
                Jump_HighFallEvent(moveDir);
            }
        }

        /// <summary>
        /// Decides landing for one jump step. It also refreshes preFloorPos from the current
        /// position. It returns true when it has itself moved the entity and changed the state to
        /// Reach or FlashBack.
        /// </summary>
        private bool CheckTerrainFloor(Vector3 currentPos, Vector3 nextPos)
        {
            float floorHeight = 0;
            if (PelviZaUtility.GetFloorHeightWithOffset(currentPos.x, currentPos.y, currentPos.z, 2, out floorHeight))
            {
                if (floorHeight > 0)
                {
                    preFloorPos.Set(currentPos.x, floorHeight, currentPos.z);
                }
            }

            float floorAtNextPos = 0;
            float waterAtNextPos = 0;
            if (!PelviZaUtility.CalculateWaterSurface(nextPos.x, nextPos.y, nextPos.z, out waterAtNextPos))
            {
                waterAtNextPos = 0;
            }
            else
            {
                waterAtNextPos = nextPos.y - waterAtNextPos;
            }

            if (!PelviZaUtility.GetFloorHeightWithOffset(nextPos.x, nextPos.y, nextPos.z, 2, out floorAtNextPos))
            {
                floorAtNextPos = 0;
            }

            // reachType records whether the landing surface came from the water value (1) or from
            // the floor (0). It is later passed as the extra data of the Reach event.
            if (waterAtNextPos > floorAtNextPos)
            {
                reachType = 1;
                floorAtNextPos = waterAtNextPos;
            }
            else
            {
                reachType = 0;
            }

            if (floorAtNextPos > 0)
            {
                if (nextPos.y < floorAtNextPos)
                {
                    nextPos.y = floorAtNextPos;
                }

                // A point below the surface is raised to it, and a point within 0.5 above it
                // lands. For example, y 3.3 over 3 lands at 3, while y 3.6 keeps falling.
                if (nextPos.y - floorAtNextPos <= 0.5f)
                {
                    nextPos.y = floorAtNextPos;
                    this.SetPosition(nextPos.x, nextPos.y, nextPos.z);
                    Jump_StateChange(JumpState.Reach);
                    return true;
                }
            }
            else
            {
                // With no surface found, only the local player in Fall is checked. Once it is more
                // than 15 units under the remembered floor, it is returned there through
                // FlashBack.
                if (this.IsLocalPlayer())
                {
                    if (state == JumpState.Fall)
                    {
                        float minHeight = preFloorPos.y - 15;
                        if (nextPos.y < minHeight)
                        {
                            this.SetPosition(preFloorPos.x, preFloorPos.y, preFloorPos.z);
                            Jump_StateChange(JumpState.FlashBack);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// One jump frame. It integrates the next position, resolves wall hits and then landing,
        /// applies the move, eases rotation, syncs or corrects the position, and finally runs the
        /// timed state changes.
        /// </summary>
        private void Move_UpdateJump(float deltaTime)
        {
            var curPos = this.transform.localPosition;
            var nextPos = this.transform.localPosition;
            // Position is integrated only while the state is ordered before Reach. After landing
            // the entity stays where CheckTerrainFloor put it.
            if (state < JumpState.Reach)
            {
                nextPos = CountMovePos(curPos, deltaTime);
                bool isArrive = false;
                if (!CheckCrashWall(nextPos, curPos))
                {
                    if (Time.unscaledTime > m_vo.startTime)
                    {
                        isArrive = CheckTerrainFloor(curPos, nextPos);
                    }

                    if (!isArrive)
                    {
                        SetPosition(nextPos.x, nextPos.y, nextPos.z);

                        // Recorded samples pair each position with its accumulated jump time.
                        // ExitJump turns them into a curve.
                        if (m_IsRecordCurve)
                        {
                            recordJumpTime += deltaTime;
                            m_RecordPosArray.Add(nextPos);
                            m_RecordTimeArray.Add(recordJumpTime);
                        }
                    }
                }
            }

            if (startRotate)
            {
                // The direction moves toward the target by deltaTime*3 per frame, about 0.05 at 60
                // fps. It snaps once within 0.5 degrees.
                m_vo.dir = Vector3.Lerp(m_vo.dir, rotateTargetDir, deltaTime * 3);

                m_vo.jumpQuaternion = Quaternion.LookRotation(m_vo.dir);
                if (Quaternion.Angle(transform.localRotation, m_vo.jumpQuaternion) <= 0.5f)
                {
                    startRotate = false;
                    transform.localRotation = m_vo.jumpQuaternion;
                }
                else
                {
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, m_vo.jumpQuaternion, 5);
                }
            }

            if (state < JumpState.Reach && IsLocalPlayer())
            {
                // Roll updates go out every rollSendTime since the last send. SendMsgToServer also
                // resets synTime, so state messages delay the next roll.
                if (Time.unscaledTime - synTime >= rollSendTime)
                {
                    RollSendToServer();
                }
            }

            // Only remote copies apply server corrections. The local player's own motion is
            // authoritative for its sends.
            if (!IsLocalPlayer())
            {
                ModifyPos();
            }

            TimeCheck(Time.unscaledTime);
        }

        /// <summary>
        /// Ends a normal jump, fires end event 0 and returns to MoveMode.NONE. When recording,
        /// times are divided by the last time. For example, 0.1, 0.2 and 0.4 become 0.25, 0.5 and
        /// 1. The last position is set exactly to the jump point's target.
        /// </summary>
        private void ExitJump()
        {
            m_Jump_Jumping = false;
            Jump_CallEvent(0);
            isSyncJump = false;

            m_Move_MoveMode = MoveMode.NONE;

            if (m_IsRecordCurve)
            {
                float[] tempArray = m_RecordTimeArray.ToArray();
                for (int i = 0; i < tempArray.Length; i++)
                {
                    tempArray[i] = tempArray[i] / tempArray[tempArray.Length - 1];
                }

                this.m_RecordPosArray[this.m_RecordPosArray.Count - 1] = m_currentJumpPoint.targetPos;
                RecordCurve(m_RecordPosArray, tempArray);
            }

            m_IsRecordCurve = false;
        }

        //跳跃状态改变
        private void TimeCheck(float unscaledTime)
        {
            // A synced jump gets its early states from the server. Local timing takes over only
            // from Fall onward.
            if (isSyncJump && state < JumpState.Fall)
            {
                return;
            }

            // Once autoTime has passed, event 2 is raised on every call that reaches this line.
            if (m_vo.isAuto && unscaledTime > m_vo.autoTime)
            {
                Jump_CallEvent(2);
            }

            switch (state)
            {
                case JumpState.StartJump:
                    // Each deadline was made absolute when its state began: shiftGlideTime in
                    // Jump_OnStart, dropTime on entering Glide, and attachTime on entering Reach.
                    if (unscaledTime > m_vo.shiftGlideTime)
                    {
                        Jump_StateChange(JumpState.Glide);
                    }
                    break;
                case JumpState.Glide:

                    if (unscaledTime > m_vo.dropTime)
                    {
                        Jump_StateChange(JumpState.Fall);
                    }

                    break;
                case JumpState.Reach:
                    if (unscaledTime > m_vo.attachTime)
                    {
                        Jump_StateChange(JumpState.None);
                    }

                    break;
                case JumpState.FlashBack:
                    // FlashBack lasts a single check and then ends the jump through None.
                    Jump_StateChange(JumpState.None);
                    break;
            }
        }

        /// <summary>
        /// Integrates one step with the updated speeds. Horizontal speed changes by dropAcceleraH
        /// only from Fall onward and only while positive, and is clamped at 0. Vertical speed uses
        /// the drop or up acceleration. For example, speedV 2, acceleration -10 and dt 0.1 give 1,
        /// so y rises 0.1.
        /// </summary>
        private Vector3 CountMovePos(Vector3 currentPos, float deltaTime)
        {
            Vector3 localPos = currentPos;
            float newSpeedH = m_vo.speedH;
            float newSpeedV = m_vo.speedV;

            if (state >= JumpState.Fall && newSpeedH > 0)
            {
                newSpeedH = newSpeedH + m_vo.dropAcceleraH * deltaTime;
                if (newSpeedH < 0)
                    newSpeedH = 0;
            }

            localPos += (m_vo.dir * newSpeedH * deltaTime);
            if (state == JumpState.Fall)
            {
                newSpeedV = newSpeedV + m_vo.dropAcceleraV * deltaTime;
            }
            else
            {
                newSpeedV = newSpeedV + m_vo.upAcceleraV * deltaTime;
            }

            localPos.y += (newSpeedV * deltaTime);

            // Speeds are written back, so m_vo carries the motion state from frame to frame.
            m_vo.speedV = newSpeedV;
            m_vo.speedH = newSpeedH;

            return localPos;
        }

        /// <summary>
        /// 状态改变
        /// </summary>
        public void Jump_StateChange(JumpState state)
        {
            // The state is stored before the switch, so handlers and ExitJump see the new value.
            // The state-change event fires last, with extra data -1 except on Reach.
            this.state = state;

            int params_4 = -1;
            switch (this.state)
            {
                case JumpState.None:
                    {
                        ExitJump();
                        if (IsLocalPlayer())
                        {
                            // Each state sends its own message code from the local player: 0 for
                            // None, 1 for StartJump, 2 for Glide, 3 for Fall, 4 for Reach, and -1
                            // for FlashBack.
                            SendMsgToServer(0);
                        }

                        Debug.Log("【跳跃】结束 JumpState.None");
                        break;
                    }
                case JumpState.StartJump:
                    {
                        Jump_OnStart();
                        if (IsLocalPlayer())
                        {
                            SendMsgToServer(1);
                        }

                        Debug.Log("【跳跃】起跳 JumpState.StartJump");
                        break;
                    }
                case JumpState.Glide:
                    {
                        if (IsLocalPlayer())
                        {
                            SendMsgToServer(2);
                        }

                        //滑翔的有效时间
                        m_vo.dropTime += Time.unscaledTime;
                        Debug.Log("【跳跃】滑翔 JumpState.Glide");
                        break;
                    }
                case JumpState.Fall:
                    {
                        if (IsLocalPlayer())
                        {
                            SendMsgToServer(3);
                        }

                        Debug.Log("【跳跃】坠落 JumpState.Fall");
                        break;
                    }
                case JumpState.Reach:
                    {
                        if (IsLocalPlayer())
                        {
                            SendMsgToServer(4);
                        }

                        // Landing drops any pending remote correction and starts the attach timer
                        // as an absolute deadline.
                        isModify = false;
                        params_4 = reachType;
                        m_vo.attachTime = m_vo.attachTime + Time.unscaledTime;
                        Debug.Log("【跳跃】落地 JumpState.Reach");
                        break;
                    }
                case JumpState.FlashBack:
                    {
                        if (IsLocalPlayer())
                        {
                            SendMsgToServer(-1);
                        }

                        Debug.Log("【跳跃】闪回 JumpState.FlashBack");
                        break;
                    }
            }

            Jump_CallStateChangeEvent((int)this.state, params_4);
        }


        /// <summary>
        /// 跳跃角度
        /// </summary>
        public void UpdateDirection(float h, float v)
        {
            // Player steering is ignored for auto jumps, for states ordered after Fall, and before
            // canRotateTime.
            if (m_vo.isAuto)
            {
                return;
            }

            if (state > JumpState.Fall)
            {
                return;
            }

            if (Time.unscaledTime < m_vo.canRotateTime)
            {
                return;
            }

            var dir = ConverstDirection(h, v);

            dir = dir.normalized;
            dir.y = 0;

            rotateTargetDir = dir;

            // The direction moves only part of the way now (changeDirSpeed). The rest is eased
            // each frame in Move_UpdateJump through rotateTargetDir.
            m_vo.dir = Vector3.Lerp(m_vo.dir, rotateTargetDir, changeDirSpeed).normalized;

            startRotate = true;

            if (IsLocalPlayer())
            {
                // Direction updates (message 5) are throttled by rotateSendTime measured from the
                // last send.
                if (Time.unscaledTime - synTime >= rotateSendTime)
                {
                    SendMsgToServer(5);
                }
            }
        }

        //同步前端飘包 修正飞行方向
        public void Jump_SynChangeRotateDir(float x, float y, float z)
        {
            // Only the target direction is set here. The turn itself happens over frames in
            // Move_UpdateJump.
            rotateTargetDir.Set(x, y, z);
            startRotate = true;
        }

        /// <summary>
        /// Casts from the current position toward the next one, with downward y clamped to 0 so a
        /// falling step still detects walls ahead. On a hit it backs off crashBackDis from the hit
        /// point, zeroes horizontal speed, drops at crashFallSpeed and forces Fall.
        /// </summary>
        private bool CheckCrashWall(Vector3 targetPos, Vector3 currentPos)
        {
            var backNextDir = Vector3.zero;
            var dir = (targetPos - currentPos).normalized;
            dir.y = Mathf.Max(dir.y, 0);
            backNextDir = CrashWall(currentPos, dir);
            if (backNextDir != Vector3.zero)
            {
                var clampPos = backNextDir - dir * crashBackDis;
                SetPosition(clampPos.x, clampPos.y, clampPos.z);
                m_vo.speedH = 0;
                m_vo.speedV = m_vo.crashFallSpeed;
                if (state < JumpState.Fall)
                {
                    Jump_StateChange(JumpState.Fall);
                }

                // A wall hit during a forced drop clears isForceDrop.
                if (state == JumpState.Fall && m_vo.isForceDrop)
                {
                    m_vo.isForceDrop = false;
                }
            }

            return backNextDir != Vector3.zero;
        }

        private Vector3 CrashWall(Vector3 start, Vector3 dir, float maxDistance = 1f)
        {
            int layerMask = 1 << LayerMask.NameToLayer("Floor");
            if (Physics.Raycast(start, dir, out RaycastHit hit, maxDistance, layerMask))
            {
                return hit.point;
            }

            return Vector3.zero;
        }

        #endregion

        /// <summary>
        /// Codes under 100 are normal-jump messages, and code 5 sends only the direction. Codes of
        /// 100 and above are curve-jump messages, which carry the jump point code and anim step,
        /// with the elapsed curve time packed in direction.x.
        /// </summary>
        private void SendMsgToServer(int jumpType)
        {
            synTime = Time.unscaledTime;

            if (jumpType < 100)
            {
                if (jumpType == 5)
                {
                    Jump_SendCurDir2Server(m_vo.dir);
                    return;
                }

                var end = ForecastPos(forecatTime, false);

                m_SJumpInfo.point = end;
                m_SJumpInfo.step = m_vo.step;
                m_SJumpInfo.jType = jumpType;
                m_SJumpInfo.direction = m_vo.dir;
                // extend 1 marks a state message. Roll updates use 2.
                m_SJumpInfo.extend = 1;
                m_SJumpInfo.code = m_vo.configId;
                Jump_SendPos2Server(m_SJumpInfo);
            }
            else
            {
                m_SJumpInfo.solekey = m_currentJumpPoint.configCode;
                m_SJumpInfo.jType = jumpType;
                m_SJumpInfo.step = m_curveVo.animStep;
                var end = ForecastPos(forecatTime, true);
                m_SJumpInfo.point = end;
                m_SJumpInfo.extend = 1;
                m_SJumpInfo.direction = new Vector3(currerntCurveMoveTime, 0, 0);
                Jump_SendPos2Server(m_SJumpInfo);
            }
        }

        /// <summary>
        /// Predicts where to report. A curve jump samples 0.1 s ahead on the curve. A normal jump
        /// scales speed by both Time.deltaTime and time. For example, speedH 10, deltaTime 0.02 and
        /// time 5 give 1 unit ahead.
        /// </summary>
        private Vector3 ForecastPos(float time, bool isCurveMove)
        {
            Vector3 end = this.transform.localPosition;
            if (isCurveMove)
            {
                float t = Mathf.InverseLerp(0, m_curveVo.totalTime, currerntCurveMoveTime + 0.1f);
                end = m_currentJumpPoint.CurveMove(t);
            }
            else
            {
                if (time > 0)
                {
                    var y = end.y;
                    end += m_vo.dir * m_vo.speedH * Time.deltaTime * time;
                    end.Set(end.x, y + m_vo.speedV * time * Time.deltaTime, end.z);
                }
            }

            return end;
        }

        /// <summary>
        /// Sends the periodic position. It uses the normal-jump layout in JUMP_MOVE mode and code
        /// 101 with the curve layout otherwise. The normal branch leaves jType as set by the last
        /// state message.
        /// </summary>
        private void RollSendToServer()
        {
            synTime = Time.unscaledTime;
            if (m_Move_MoveMode == MoveMode.JUMP_MOVE)
            {
                var end = ForecastPos(forecatTime, false);

                m_SJumpInfo.point = end;
                m_SJumpInfo.step = m_vo.step;
                m_SJumpInfo.direction = m_vo.dir;
                m_SJumpInfo.extend = 2;
                Jump_SendPos2Server(m_SJumpInfo);
            }
            else
            {
                m_SJumpInfo.solekey = m_currentJumpPoint.configCode;
                m_SJumpInfo.jType = 101;
                var end = ForecastPos(forecatTime, true);
                m_SJumpInfo.point = end;
                m_SJumpInfo.extend = 2;
                m_SJumpInfo.direction = new Vector3(currerntCurveMoveTime, 0, 0);
                Jump_SendPos2Server(m_SJumpInfo);
            }
        }

        public void Jump_ModifyPosError(float x, float y, float z)
        {
            // Corrections are accepted only while airborne. Landed or idle states ignore them.
            if (state >= JumpState.Reach || state == JumpState.None)
            {
                return;
            }

            isModify = true;
            modifyPos.Set(x, y, z);
        }

        /// <summary>
        /// Eases a remote copy toward the corrected point at Time.deltaTime*2 per frame. It snaps
        /// and clears the flag once within 0.1 units.
        /// </summary>
        private void ModifyPos()
        {
            if (isModify)
            {
                if (Vector3.Distance(transform.localPosition, modifyPos) < 0.1f)
                {
                    SetPosition(modifyPos.x, modifyPos.y, modifyPos.z);
                    isModify = false;
                    return;
                }

                Vector3 pos = Vector3.Lerp(transform.localPosition, modifyPos, Time.deltaTime * 2f);
                SetPosition(pos.x, pos.y, pos.z);
            }
        }

        #endregion

        #region CurveJump

        /// <summary>
        /// Starts a curve jump. A local start begins at time 0. A synced start looks up the jump
        /// point by configId and picks its state from the elapsed time reported by the sync.
        /// </summary>
        public void Move_CurveJump(CurveJumpVo curveJumpVo)
        {
            Move_Stop();
            m_curveVo = curveJumpVo;
            if (!curveJumpVo.isSync)
            {
                currerntCurveMoveTime = 0;
                Curve_StateChange(JumpState.StartJump);
            }
            else
            {
                // For a synced curve jump, the state is picked from the elapsed time: past the glide
                // time it glides, past the glide and drop times it falls.
                m_currentJumpPoint = AutoJumpPoint.JumpPoints[curveJumpVo.configId];

                currerntCurveMoveTime = curveJumpVo.currentTime;
                float t = Time.unscaledTime + currerntCurveMoveTime;
                // Both sides add Time.unscaledTime, so this compares the elapsed time with the
                // glide delay. For example, elapsed 0.5, glide 0.3 and drop 1.0 give Glide. The
                // index needs animStep to be at least 1.
                if (t <= m_curveVo.shiftGlideTime[m_curveVo.animStep - 1] + Time.unscaledTime)
                {
                    Curve_StateChange(JumpState.StartJump);
                }
                else if (t <= m_curveVo.shiftGlideTime[m_curveVo.animStep - 1] + Time.unscaledTime + m_curveVo.dropTime[m_curveVo.animStep - 1])
                {
                    Curve_StateChange(JumpState.Glide);
                }
                else if (t > m_curveVo.shiftGlideTime[m_curveVo.animStep - 1] + Time.unscaledTime + +m_curveVo.dropTime[m_curveVo.animStep - 1])
                {
                    Curve_StateChange(JumpState.Fall);
                }
            }

            // The mode is set after the state change, so the first update already runs the curve
            // path.
            m_Move_MoveMode = MoveMode.CURVEJUMP_MOVE;
        }

        /// <summary>
        /// Advances elapsed curve time, maps it to 0..1 over totalTime (clamped by InverseLerp),
        /// and places the entity on the jump point's curve. It then syncs, turns and checks timing
        /// like the normal jump.
        /// </summary>
        private void Move_UpdateCurveJump(float deltaTime)
        {
            Vector3 nextPos = transform.localPosition;
            Vector3 currentPos = transform.localPosition;
            if (curveState < JumpState.Reach)
            {
                currerntCurveMoveTime += deltaTime;
                float t = Mathf.InverseLerp(0, m_curveVo.totalTime, currerntCurveMoveTime);
                nextPos = m_currentJumpPoint.CurveMove(t);
                this.SetPosition(nextPos.x, nextPos.y, nextPos.z);
            }

            if (curveState < JumpState.Reach)
            {
                if (IsLocalPlayer())
                {
                    if (Time.unscaledTime - synTime >= rollSendTime)
                    {
                        RollSendToServer();
                    }
                }

                // The entity faces its horizontal movement this frame. A purely vertical step
                // leaves the rotation unchanged.
                Vector3 rotationDir = (nextPos - currentPos).normalized;
                rotationDir.y = 0;
                if (rotationDir != Vector3.zero)
                {
                    Quaternion targetQuaternion = Quaternion.LookRotation(rotationDir);
                    if (Quaternion.Angle(transform.localRotation, targetQuaternion) <= 0.5f)
                    {
                        transform.localRotation = targetQuaternion;
                    }
                    else
                    {
                        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetQuaternion, 5);
                    }
                }
            }

            if (!IsLocalPlayer())
            {
                ModifyPos();
            }

            CurveTimeCheck(Time.unscaledTime);
        }

        private void CurveTimeCheck(float unscaledTime)
        {
            // The step advances once elapsed curve time passes the current step's end, while a
            // next step exists, and each new step restarts at StartJump.
            if (m_curveVo.animStep < m_curveVo.animStepTime.Length)
            {
                if (currerntCurveMoveTime > m_curveVo.animStepTime[m_curveVo.animStep - 1])
                {
                    m_curveVo.animStep += 1;
                    CurveJump_AnimaStepChange(m_curveVo.animStep);
                    Curve_StateChange(JumpState.StartJump);
                }
            }

            switch (curveState)
            {
                // These deadlines are per anim step. Each one was made absolute in
                // Curve_StateChange when its state began.
                case JumpState.StartJump:
                    if (unscaledTime > m_curveVo.shiftGlideTime[m_curveVo.animStep - 1])
                    {
                        Curve_StateChange(JumpState.Glide);
                    }
                    break;
                case JumpState.Glide:
                    if (unscaledTime > m_curveVo.dropTime[m_curveVo.animStep - 1])
                    {
                        Curve_StateChange(JumpState.Fall);
                    }
                    break;
                case JumpState.Fall:
                    // Landing on a curve is time-based: Reach starts once elapsed time exceeds
                    // totalTime, and there is no floor test.
                    if (currerntCurveMoveTime > m_curveVo.totalTime)
                    {
                        Curve_StateChange(JumpState.Reach);
                    }
                    break;
                case JumpState.Reach:
                    if (unscaledTime > m_curveVo.attachTime)
                    {
                        Curve_StateChange(JumpState.None);
                    }
                    break;
            }
        }

        /// <summary>
        /// The event fires before the switch here, unlike Jump_StateChange. It always carries extra
        /// data -1.
        /// </summary>
        public void Curve_StateChange(JumpState state)
        {
            curveState = state;
            Jump_CallStateChangeEvent((int)state);
            switch (state)
            {
                case JumpState.None:
                    if (IsLocalPlayer())
                    {
                        SendMsgToServer(0);
                    }

                    ExitCurveJump();
                    break;
                case JumpState.StartJump:
                    // Entering StartJump turns this step's glide delay into a deadline and marks
                    // the entity as jumping. The local player then sends code 101.
                    m_curveVo.shiftGlideTime[m_curveVo.animStep - 1] += Time.unscaledTime;
                    Jump_OnStart();
                    if (IsLocalPlayer())
                    {
                        SendMsgToServer(101);
                    }

                    break;
                case JumpState.Glide:
                    m_curveVo.dropTime[m_curveVo.animStep - 1] += Time.unscaledTime;
                    break;
                case JumpState.Fall:
                    break;
                case JumpState.Reach:
                    m_curveVo.attachTime += Time.unscaledTime;
                    break;
            }
        }

        /// <summary>
        /// Ends a curve jump with end event 0. Recording and isSyncJump are left as they were.
        /// </summary>
        private void ExitCurveJump()
        {
            m_Jump_Jumping = false;
            Jump_CallEvent(0);
            m_Move_MoveMode = MoveMode.NONE;
        }
        #endregion
    }
}
