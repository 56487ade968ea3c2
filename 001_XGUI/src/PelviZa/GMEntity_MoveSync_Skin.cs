/*
 * Drives an entity's position from server movement data, reports its own position, direction and
 * jumps back to the server, and builds and styles its skin avatar. The public Move_Sync* setters
 * choose m_Move_MoveMode and load m_Move_SyncPosList. The private Move_Update* methods take points
 * from that list each frame and bracket a run with Move_OnStart and Move_OnEnd, using
 * m_Move_Moveing as the flag. Outgoing messages are built in the reused tempList, written through
 * LuaSerialization with y and z swapped, and sent to "IMap". Skin_CreateAvatar has to run first,
 * because every per-part and material setter returns early while the avatar it needs is missing.
 */
using System;
using System.Collections.Generic;
using Network;
using UnityEngine;

namespace PelviZa {
    public partial class GMEntity : System.IDisposable, XCullingGroup.ICulling {
        /// <summary>
        /// Splits the path into three per-axis AnimationCurves, one key per point, with time taken
        /// from timeArray[i]; timeArray needs at least positions.Count entries. When positions is
        /// null, three null curves are passed on to the library instead.
        /// </summary>
        private void RecordCurve(List<Vector3> positions, float[] timeArray) {
            AnimationCurve animationCurve = new AnimationCurve();
            AnimationCurve animationCurve2 = new AnimationCurve();
            AnimationCurve animationCurve3 = new AnimationCurve();
            if (positions != null)
            {
                for (int i = 0; i < positions.Count; i++)
                {
                    animationCurve.AddKey(new Keyframe(timeArray[i], positions[i].x));
                    animationCurve2.AddKey(new Keyframe(timeArray[i], positions[i].y));
                    animationCurve3.AddKey(new Keyframe(timeArray[i], positions[i].z));
                }
            }
            else
            {
                animationCurve = null;
                animationCurve2 = null;
                animationCurve3 = null;
            }
            // The library is looked up only after the curves are built, so when it is missing the
            // curves are simply dropped after the error is logged.
            SportLibrary curvelibrary = SportLibrary.GetCurvelibrary();
            if (curvelibrary == null)
            {
                XLogger.ERROR_Format("GMEntity_Move_Jump AnimationCurveGen 曲线运动库不存在！", Array.Empty<object>());
                return;
            }
            curvelibrary.AddCurve(animationCurve, animationCurve2, animationCurve3);
        }

        /// <summary>
        /// A live transform switches to SPECIAL_ATTACHTARGET and turns on late update so
        /// MoveSpecial_Update can follow it. Clearing the target leaves NONE only when attach mode
        /// was active, so another mode set in the meantime survives.
        /// </summary>
        public void Move_SetAttachTarget(Transform ts)
        {
            if (!ts)
            {
                if (m_Move_MoveMode == MoveMode.SPECIAL_ATTACHTARGET)
                {
                    m_Move_MoveMode = MoveMode.NONE;
                }
            }
            else
            {
                m_Move_MoveMode = MoveMode.SPECIAL_ATTACHTARGET;
            }
            isLateUpdateEnabled = ts != null;
            m_MoveAttachSpecial_Target = ts;
            // The field was just assigned, so this branch is the detach case: the entity is
            // dropped onto the floor under it and keeps only its yaw.
            if (!m_MoveAttachSpecial_Target)
            {
                Vector3 position = transform.position;
                float num;
                // GetFloorHeightEx also refreshes m_Move_GroundNormal. If no floor is found, the
                // position and tilt are left exactly as the attachment left them.
                if (PelviZaUtility.GetFloorHeightEx(position.x, position.y, position.z, out num, out m_Move_GroundNormal))
                {
                    SetPosition(position.x, num, position.z);
                    float eulerX, eulerY, eulerZ;
                    GetEulerAngles(out eulerX, out eulerY, out eulerZ);
                    SetEulerAngles(0f, eulerY, 0f);
                }
            }
        }

        /// <summary>
        /// Copies world position and rotation on every call. Unity's bool test also catches a
        /// destroyed target, in which case nothing happens.
        /// </summary>
        private void MoveSpecial_Update(float deltaTime)
        {
            if (!m_MoveAttachSpecial_Target)
            {
                return;
            }
            transform.position = m_MoveAttachSpecial_Target.position;
            transform.rotation = m_MoveAttachSpecial_Target.rotation;
        }
        /// <summary>
        /// Only drops the reference; m_Move_MoveMode and isLateUpdateEnabled are left as they were.
        /// </summary>
        private void MoveSpecial_Release()
        {
            m_MoveAttachSpecial_Target = null;
        }

        /// <summary>
        /// Server coordinates arrive as (x, y, z) with y and z swapped relative to Unity, so they
        /// are stored as (x, z, y). When moving, the list becomes [heading Euler angles, anchor
        /// position] and the update extrapolates from them.
        /// </summary>
        public void Move_SyncSrvPointTagPlayer(float dirx, float diry, float dirz, float x, float y, float z, bool isStop = false)
        {
            m_Move_MoveMode = MoveMode.SYNC_TAGPLAYER;
            m_Move_SyncPosList.Clear();
            if (!isStop)
            {
                m_Move_SyncPosList.Add(new Vector3(dirx, dirz, diry));
                m_Move_SyncPosList.Add(new Vector3(x, z, y));
            }
            else if (Vector3.Distance(transform.localPosition, new Vector3(x, z, y)) > 1)
            {
                m_Move_StartPos = transform.localPosition;
                Move_SyncSrvPoint(x, y, z);
            }
            m_Move_StartTime = Time.time;
        }

        /// <summary>
        /// Predicts where the remote player is now (anchor + heading × elapsed × moveSpeed). If the
        /// prediction is more than 5 units away, the entity snaps there. Otherwise it steers and
        /// adjusts its speed to converge, moving through the character controller.
        /// </summary>
        private void Move_UpdateSyncTagPlayerTime(float deltaTime)
        {
            if (m_Move_SyncPosList.Count < 1)
            {
                if (m_Move_Moveing)
                {
                    m_Move_Moveing = false;
                    Move_OnEnd(false);
                }
                return;
            }
            if (!m_Move_Moveing)
            {
                m_Move_Moveing = true;
                Move_OnStart();
            }
            float moveSpeed = this.moveSpeed;
            // The first entry holds Euler angles, so the heading is forward rotated by them; for
            // example (0, 90, 0) gives +x.
            Vector3 vector = Quaternion.Euler(m_Move_SyncPosList[0]) * Vector3.forward;
            Vector3 vector2 = m_Move_SyncPosList[1];
            Vector3 localPosition = transform.localPosition;
            float time = Time.time;
            float num = time - m_Move_StartTime;
            // Example: anchor (0,0,0), heading +z, moveSpeed 4 and 0.5 s elapsed give a predicted
            // point of (0,0,2).
            Vector3 vector3 = vector2 + vector * num * this.moveSpeed;
            float num2 = Vector3.Distance(vector3, localPosition);
            if (num2 > 5f)
            {
                transform.localPosition = vector3;
                transform.localRotation = Quaternion.LookRotation(vector);
                return;
            }
            // Aiming 5 units beyond the prediction along the heading makes the entity merge onto
            // the predicted line instead of cutting straight to the predicted point.
            Vector3 vector4 = vector3 + vector * 5f - localPosition;
            vector4.Normalize();
            float num3 = Vector3.Angle(vector4, vector);
            // Large corrections are softened by blending from the heading toward the steer
            // direction by angle/100. At 30° the result is 30% of the way to the steer direction;
            // Vector3.Lerp clamps the factor at 1 from 100° upward.
            if (5f < num3)
            {
                float num4 = num3 / 100f;
                vector4 = Vector3.Lerp(vector, vector4, num4);
            }
            // The angle is reused to tell which side of the prediction the entity is on. Above 90°
            // the prediction lies behind it, so it slows; otherwise it is behind and speeds up.
            // Distance is at most 5 here. Example: behind by 3 gives 0.98 × 1.1 = 1.078 ×
            // moveSpeed.
            num3 = Vector3.Angle((vector3 - localPosition).normalized, vector);
            moveSpeed -= moveSpeed * 0.02f;
            if (num3 > 90f)
            {
                if (num2 < 2f)
                {
                    moveSpeed -= moveSpeed * 0.05f;
                }
                else if (num2 < 5f)
                {
                    moveSpeed -= moveSpeed * 0.08f;
                }
                else if (num2 < 6f)
                {
                    moveSpeed -= moveSpeed * 0.1f;
                }
            }
            else if (num2 < 2f)
            {
                moveSpeed += moveSpeed * 0.05f;
            }
            else if (num2 < 4f)
            {
                moveSpeed += moveSpeed * 0.1f;
            }
            else if (num2 < 6f)
            {
                moveSpeed += moveSpeed * 0.2f;
            }
            // The speed is a local copy, so the adjustments never change the moveSpeed field
            // itself.
            Vector3 vector5 = localPosition + vector4 * moveSpeed * deltaTime;
            float num5;
            // The floor is probed at the current height. Without useAxisYMove the step is snapped
            // onto it. With no floor the frame is skipped with a warning and no movement.
            bool floorHeight = PelviZaUtility.GetFloorHeight(vector5.x, transform.localPosition.y, vector5.z, out num5);
            if (!useAxisYMove)
            {
                vector5.y = num5;
            }
            if (!floorHeight)
            {
                Debug.LogWarningFormat("GMEntity.Move_UpdateSyncPointTime:: {0} 目标位置没有逻辑地表 {1}", new object[]
                {
                    gameObject.name,
                    vector5
                });
                return;
            }
            // Once moveTimeOut seconds pass since the last server update, the list is emptied so
            // the next call ends the move.
            if (time - m_Move_StartTime > moveTimeOut)
            {
                m_Move_SyncPosList.Clear();
                return;
            }
            // Unlike the snap branch, this step goes through the character controller, so
            // collisions can cut it short.
            moveCharacterController.Move(vector5 - localPosition);
            Quaternion quaternion = Quaternion.LookRotation(vector4);
            if (m_Move_UseGroundNormal)
            {
                // n × (f × n) keeps the part of the facing that lies in the ground plane, which
                // tilts the entity onto slopes. It is zero when the facing is parallel to the
                // normal, and then the flat rotation is kept.
                Vector3 vector6 = Vector3.Cross(m_Move_GroundNormal, Vector3.Cross(quaternion * Vector3.forward, m_Move_GroundNormal));
                if (vector6 != Vector3.zero)
                {
                    quaternion = Quaternion.LookRotation(vector6, m_Move_GroundNormal);
                }
            }
            // The rotation is eased by 10 × deltaTime per frame; at 0.016 s that covers 16% of the
            // remaining turn.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, quaternion, 10f * deltaTime);
            Move_OnUpdate();
        }
        /// <summary>
        /// Appends without clearing, so points queue up. The start time is not touched here,
        /// because the update anchors it when a run begins.
        /// </summary>
        public void Move_SyncSrvPoint(float x, float y, float z)
        {
            m_Move_MoveMode = MoveMode.SYNC_POINT;
            m_Move_SyncPosList.Add(new Vector3(x, z, y));
        }

        /// <summary>
        /// Walks the queue of points in order, removing each one on arrival. The run ends with
        /// Move_OnEnd(true) once the queue is empty.
        /// </summary>
        private void Move_UpdateSyncPointTime(float deltaTime)
        {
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
                m_Move_StartPos = transform.localPosition;
                m_Move_StartTime = Time.time;
                m_Move_Moveing = true;
                Move_OnStart();
            }
            Vector3 vector = m_Move_SyncPosList[0];
            m_Move_TargetPos.x = vector.x;
            // Without useAxisYMove, both endpoints have y zeroed, so distance and interpolation
            // are horizontal; the height comes from the floor afterwards.
            if (useAxisYMove)
            {
                m_Move_TargetPos.y = vector.y;
            }
            else
            {
                m_Move_TargetPos.y = 0f;
            }
            m_Move_TargetPos.z = vector.z;
            if (!useAxisYMove)
            {
                m_Move_StartPos.y = 0f;
            }
            float num = Vector3.Distance(m_Move_TargetPos, m_Move_StartPos);
            Vector3 vector2 = m_Move_TargetPos - m_Move_StartPos;
            vector2.y = 0f;
            bool flag = num >= 15f;
            // A point already within 0.05 is popped without moving this frame, and the next point
            // is handled on the next call.
            if (num < 0.05f)
            {
                m_Move_SyncPosList.RemoveAt(0);
                return;
            }
            float moveSpeed = this.moveSpeed;
            // The multipliers stack with backlog: 2 queued gives 1.2×, 3 to 5 give 1.8×, and 6 or
            // more give 9×, so a long queue is caught up quickly.
            if (m_Move_SyncPosList.Count > 1)
            {
                moveSpeed *= 1.2f;
            }
            if (m_Move_SyncPosList.Count > 2)
            {
                moveSpeed *= 1.5f;
            }
            if (m_Move_SyncPosList.Count > 5)
            {
                moveSpeed *= 5f;
            }
            float time = Time.time;
            // The start point and start time are re-anchored every frame, so t is this frame's
            // fraction of the remaining distance. Speed 3, 0.02 s elapsed and 0.6 left gives t =
            // 0.1.
            // A gap of 15 or more is crossed at once (t = 1), so the floor below is read at the target itself.
            float t = flag ? 1f : (time - m_Move_StartTime) * moveSpeed / num;
            // Vector3.Lerp clamps t, so an overshoot lands exactly on the target. The new anchor
            // is stored before the floor height is applied.
            Vector3 vector3 = Vector3.Lerp(m_Move_StartPos, m_Move_TargetPos, t);
            m_Move_StartPos = vector3;
            m_Move_StartTime = time;
            float num2;
            // The return value is ignored. A missing floor is only detected through num2 <= 0, and
            // only on the frame a point is reached.
            PelviZaUtility.GetFloorHeight(vector3.x, transform.localPosition.y, vector3.z, out num2);
            if (!useAxisYMove)
            {
                vector3.y = num2;
            }
            // On arrival the point is popped. If the floor there is not above 0, the position is
            // not applied this frame and a warning is logged.
            if (t >= 1f || flag)
            {
                m_Move_StartPos = vector3;
                m_Move_StartTime = time;
                m_Move_SyncPosList.RemoveAt(0);
                if (num2 <= 0f)
                {
                    Debug.LogWarningFormat("GMEntity.Move_UpdateSyncPointTime:: {0} 目标位置没有逻辑地表 {1}", new object[]
                    {
                        gameObject.name,
                        vector3
                    });
                    return;
                }
            }
            transform.localPosition = vector3;
            // The facing comes from the flattened start-to-target vector and is set directly, not
            // eased as in tag-player mode.
            Quaternion quaternion = Quaternion.LookRotation(vector2);
            if (m_Move_UseGroundNormal)
            {
                Vector3 vector4 = Vector3.Cross(m_Move_GroundNormal, Vector3.Cross(quaternion * Vector3.forward, m_Move_GroundNormal));
                if (vector4 != Vector3.zero)
                {
                    quaternion = Quaternion.LookRotation(vector4, m_Move_GroundNormal);
                }
            }
            transform.localRotation = quaternion;
            Move_OnUpdate();
        }

        /// <summary>
        /// Replaces the list with [target, following point] and anchors the run at the current
        /// position with zero distance covered.
        /// </summary>
        public void Move_SyncSrvNextPoint(float x, float y, float z, float cx, float cy, float cz)
        {
            m_Move_MoveMode = MoveMode.SYNC_NEXTPATH;
            m_Move_SyncPosList.Clear();
            m_Move_SyncPosList.Add(new Vector3(x, z, y));
            m_Move_SyncPosList.Add(new Vector3(cx, cz, cy));
            m_Move_StartPos = transform.localPosition;
            m_Move_StartTime = Time.time;
            tempMoveDis = 0f;
        }
        /// <summary>
        /// Needs two points. The speed toward the first point is chosen so that it is reached in
        /// the time the next leg would take at moveSpeed. Once the first point is popped only one
        /// remains, so the next call ends the run.
        /// </summary>
        private void Move_UpdateSyncNextPoint(float deltaTime)
        {
            Move_UpdateRotation(deltaTime);
            if (this.m_Move_SyncPosList.Count < 2)
            {
                if (!this.m_Move_Moveing)
                    return;
                this.m_Move_Moveing = false;
                this.Move_OnEnd(true);
            }
            else
            {
                if (!this.m_Move_Moveing)
                {
                    this.m_Move_Moveing = true;
                    this.Move_OnStart();
                }
                Vector3 mMoveSyncPo1 = this.m_Move_SyncPosList[0];
                Vector3 mMoveSyncPo2 = this.m_Move_SyncPosList[1];
                Vector3 localPosition = this.transform.localPosition;
                this.m_Move_TargetPos = mMoveSyncPo1;
                float num1 = Vector3.Distance(this.m_Move_TargetPos, this.m_Move_StartPos);
                if (num1 < 0.05f)
                {
                    this.m_Move_SyncPosList.RemoveAt(0);
                }
                else
                {
                    float num2 = Vector3.Distance(this.m_Move_TargetPos, mMoveSyncPo2);
                    float moveSpeed = this.moveSpeed;
                    // num1 × moveSpeed / num2. Example: 6 units to the target, a 3-unit next leg
                    // and moveSpeed 3 mean the leg takes 1 s, so the speed is 6.
                    float num3 = num1 / (num2 / moveSpeed);
                    float time = Time.time;
                    // Distance covered accumulates in tempMoveDis, and t is its share of the
                    // anchored distance, so t reaches 1 exactly at the target.
                    this.tempMoveDis += num3 * deltaTime;
                    float t = this.tempMoveDis / num1;
                    Vector3 position = Vector3.Lerp(this.m_Move_StartPos, this.m_Move_TargetPos, t);
                    float floorHeight;
                    // Unlike point mode, this also refreshes m_Move_GroundNormal on every frame.
                    PelviZaUtility.GetFloorHeightEx(position.x, this.transform.localPosition.y, position.z, out floorHeight, out this.m_Move_GroundNormal);
                    if (!this.useAxisYMove)
                        position.y = floorHeight;
                    if (t >= 1f)
                    {
                        this.m_Move_StartPos = position;
                        this.m_Move_StartTime = time;
                        this.m_Move_SyncPosList.RemoveAt(0);
                        if (floorHeight <= 0f)
                        {
                            Debug.LogWarningFormat("GMEntity.Move_UpdateSyncPointTime:: {0} 目标位置没有逻辑地表 {1}", this.gameObject.name, position);
                            return;
                        }
                    }
                    this.transform.localPosition = position;
                    // Height is removed from both points so the facing depends only on the
                    // horizontal step.
                    if (!this.useAxisYMove)
                    {
                        position.y = 0.0f;
                        localPosition.y = 0.0f;
                    }
                    Vector3 vector3 = position - localPosition;
                    vector3.y = 0.0f;
                    // Rotation is not applied here. Only the target direction and quaternion are
                    // stored, and only when the entity actually moved;
                    // Move_SendCurDirAndPos2Server later sends that quaternion.
                    if (vector3 != Vector3.zero)
                    {
                        this.m_Move_TargetDiraction = vector3;
                        this.m_Move_TargetQuaternion = Quaternion.LookRotation(vector3);
                    }
                    this.Move_OnUpdate();
                }
            }
        }
        /// <summary>
        /// isLocal chooses local or world coordinates before sending through the three-float
        /// overload.
        /// </summary>
        public void Move_SendCurPos2Server(bool isLocal = true)
        {
            Vector3 vector3 = Vector3.zero;
            if (isLocal)
                vector3 = this.transform.localPosition;
            else
                vector3 = this.transform.position;
            this.Move_SendPos2Server(vector3.x, vector3.y, vector3.z);
        }
        /// <summary>
        /// Sends three vectors: a tag vector (x is -9998 when isStop is set, -9999 otherwise; y is
        /// 1 with useAxisYMove), the stored target rotation's Euler angles, and the local position.
        /// tempList is cleared afterwards, so it has to be empty on entry.
        /// </summary>
        public void Move_SendCurDirAndPos2Server(bool isStop = false)
        {
            Vector3 localPosition = this.transform.localPosition;
            if (this.IsLocalPlayer() && localPosition.x == 0f && localPosition.y == 0f && localPosition.z == 0f)
                Debug.LogError("GMEntity_Move_Sync.Move_SendCurDirAndPos2Server. 同步 0,0,0 位置给服务器 " + this.m_Move_MoveMode);
            float num = isStop ? -9998f : -9999f;
            this.tempList.Add(new Vector3(num, this.useAxisYMove ? 1f : 0.0f, 0.0f));
            this.tempList.Add(this.m_Move_TargetQuaternion.eulerAngles);
            this.tempList.Add(localPosition);
            this.Move_SendPos2Server(this.tempList);
            this.tempList.Clear();
        }
        /// <summary>
        /// Uses the IMMEDIATE tag and the transform's actual Euler angles instead of the stored
        /// target rotation. It can also send a separate saveDirection message.
        /// </summary>
        public void Move_SendCurDirAndPos2ServerImmediate(bool syncDir = false)
        {
            Vector3 localPosition = this.transform.localPosition;
            if (this.IsLocalPlayer() && localPosition.x == 0f && localPosition.y == 0f && localPosition.z == 0f)
                Debug.LogError("GMEntity_Move_Sync.Move_SendCurDirAndPos2ServerImmediate. 同步 0,0,0位置给服务器" + this.m_Move_MoveMode);
            float posImmediate = GMEntity.MOVE_SERVER_TAG_POS_IMMEDIATE;
            this.tempList.Add(new Vector3(posImmediate, 0.0f, 0.0f));
            this.tempList.Add(this.transform.localEulerAngles);
            this.tempList.Add(localPosition);
            this.Move_SendPos2Server(this.tempList);
            this.tempList.Clear();
            if (!syncDir)
                return;
            this.Move_SendDirction2Server();
        }
        /// <summary>
        /// Same layout as the immediate variant, differing only in the tag value.
        /// </summary>
        public void Move_SendCurDirAndPos2ServerImmediateEX(bool syncDir = false)
        {
            Vector3 localPosition = this.transform.localPosition;
            if (this.IsLocalPlayer() && localPosition.x == 0f && localPosition.y == 0f && localPosition.z == 0f)
                Debug.LogError("GMEntity_Move_Sync.Move_SendCurDirAndPos2ServerImmediateEX. 同步 0,0,0位置给服务器" + this.m_Move_MoveMode);
            float posImmediateEx = GMEntity.MOVE_SERVER_TAG_POS_IMMEDIATE_EX;
            this.tempList.Add(new Vector3(posImmediateEx, 0.0f, 0.0f));
            this.tempList.Add(this.transform.localEulerAngles);
            this.tempList.Add(localPosition);
            this.Move_SendPos2Server(this.tempList);
            this.tempList.Clear();
            if (!syncDir)
                return;
            this.Move_SendDirction2Server();
        }
        /// <summary>
        /// Sends the head of the sync list with the current position. The local player uses "move";
        /// any other entity goes through the id-prefixed "entityMove" message. With an empty list
        /// nothing is sent.
        /// </summary>
        public void Move_SendNextPathPoint2Server()
        {
            if (this.m_Move_SyncPosList.Count < 1)
                return;
            Vector3 localPosition = this.transform.localPosition;
            if (this.IsLocalPlayer() && localPosition.x == 0f && localPosition.y == 0f && localPosition.z == 0f)
                Debug.LogError("GMEntity_Move_Sync.Move_SendNextPathPoint2Server. 同步 0,0,0位置给服务器" + this.m_Move_MoveMode);
            float posNext = GMEntity.MOVE_SERVER_TAG_POS_NEXT;
            this.tempList.Add(new Vector3(posNext, 0.0f, 0.0f));
            this.tempList.Add(this.m_Move_SyncPosList[0]);
            this.tempList.Add(localPosition);
            if (this.IsLocalPlayer())
                this.Move_SendPos2Server(this.tempList);
            else
                this.Move_SendPos2ServerOtherEntity(this.tempList);
            this.tempList.Clear();
        }
        /// <summary>
        /// Sends nothing for non-local players. The count of 1 matches the single position, whose y
        /// and z are written swapped to server order.
        /// </summary>
        public void Move_SendPos2Server(float x, float y, float z)
        {
            if (!this.IsLocalPlayer())
                Debug.LogErrorFormat("Move_SendPos2Server ", new object[1]
                {
                    this.gameObject.name
                });
            else {
                if (this.IsLocalPlayer() && x == 0f && y == 0f && z == 0f)
                    Debug.LogError("GMEntity_Move_Sync.Move_SendPos2Server(float x, float y, float z). 同步 0,0,0位置给服务器" + this.m_Move_MoveMode);
                LuaSerialization.WriteSize(1);
                LuaSerialization.WriteFloat(x);
                LuaSerialization.WriteFloat(z);
                LuaSerialization.WriteFloat(y);
                LuaSerialization.Send("IMap", "move");
            }
        }
        public void Move_SendPos2Server(List<Vector3> posList) {
            if (!this.IsLocalPlayer())
                Debug.LogErrorFormat("非本机玩家调用异常Move_SendPos2Server {0}", this.gameObject.name);
            else {
                // A count prefix is followed by each vector as x, z, y.
                LuaSerialization.WriteSize(posList.Count);
                foreach (Vector3 mPos in posList)
                {
                    LuaSerialization.WriteFloat(mPos.x);
                    LuaSerialization.WriteFloat(mPos.z);
                    LuaSerialization.WriteFloat(mPos.y);
                }
                Vector3 vector3 = posList[posList.Count - 1];
                if (this.IsLocalPlayer() && vector3.x == 0f && vector3.y == 0f && vector3.z == 0f)
                    Debug.LogError("GMEntity_Move_Sync.Move_SendPos2Server(List<Vector3> posList). 同步 0,0,0位置给服务器" + this.m_Move_MoveMode);
                LuaSerialization.Send("IMap", "move");
            }
        }

        /// <summary>
        /// The yaw is truncated to an int, so 271.8° is sent as 271.
        /// </summary>
        public void Move_SendDirction2Server()
        {
            if (!this.IsLocalPlayer())
                Debug.LogErrorFormat("非本机玩家调用异常Move_SendDirction2Server {0}", this.gameObject.name);
            else
            {
                LuaSerialization.WriteInt((int)this.transform.localEulerAngles.y);
                LuaSerialization.Send("IMap", "saveDirection");
            }
        }

        /// <summary>
        /// Sends the last queued point rather than the first, then clears the sync list, so the
        /// current update mode has nothing left to move toward.
        /// </summary>
        public void Move_SendNextPathPointSync2Server()
        {
            if (this.m_Move_SyncPosList.Count < 1)
                return;
            float posNext = GMEntity.MOVE_SERVER_TAG_POS_NEXT;
            this.tempList.Add(new Vector3(posNext, 0.0f, 0.0f));
            this.tempList.Add(this.m_Move_SyncPosList[this.m_Move_SyncPosList.Count - 1]);
            this.tempList.Add(this.transform.localPosition);
            if (this.IsLocalPlayer())
                this.Move_SendPos2Server(this.tempList);
            else
                this.Move_SendPos2ServerOtherEntity(this.tempList);
            this.tempList.Clear();
            this.m_Move_SyncPosList.Clear();
        }
        /// <summary>
        /// Prefixes the entity id fields (type as a byte, typeEx as an int, typeEx2 as a short, id
        /// as an int) to the positions. There is no local-player check here.
        /// </summary>
        public void Move_SendPos2ServerOtherEntity(List<Vector3> posList) {
            LuaSerialization.WriteByte((byte)this.m_EntityId2Server.type);
            LuaSerialization.WriteInt(this.m_EntityId2Server.typeEx);
            LuaSerialization.WriteShort((short)this.m_EntityId2Server.typeEx2);
            LuaSerialization.WriteInt(this.m_EntityId2Server.id);
            LuaSerialization.WriteSize(posList.Count);
            foreach (Vector3 mPos in posList)
            {
                LuaSerialization.WriteFloat(mPos.x);
                LuaSerialization.WriteFloat(mPos.z);
                LuaSerialization.WriteFloat(mPos.y);
            }
            LuaSerialization.Send("IMap", "entityMove");
        }

        /// <summary>
        /// The field order is fixed: id fields, point, step, code, direction, jType, extend,
        /// solekey, then the corner count and corners. Null corners are written as a count of 0.
        /// The message is sent whether or not this is the local player.
        /// </summary>
        public void Jump_SendPos2Server(GMEntity.SJumpInfo sJumpInfo) {
            LuaSerialization.WriteByte((byte)this.m_EntityId2Server.type);
            LuaSerialization.WriteInt(this.m_EntityId2Server.typeEx);
            LuaSerialization.WriteShort((short)this.m_EntityId2Server.typeEx2);
            LuaSerialization.WriteInt(this.m_EntityId2Server.id);
            LuaSerialization.WriteFloat(sJumpInfo.point.x);
            LuaSerialization.WriteFloat(sJumpInfo.point.z);
            LuaSerialization.WriteFloat(sJumpInfo.point.y);
            LuaSerialization.WriteInt(sJumpInfo.step);
            LuaSerialization.WriteInt(sJumpInfo.code);
            LuaSerialization.WriteFloat(sJumpInfo.direction.x);
            LuaSerialization.WriteFloat(sJumpInfo.direction.z);
            LuaSerialization.WriteFloat(sJumpInfo.direction.y);
            LuaSerialization.WriteInt(sJumpInfo.jType);
            LuaSerialization.WriteInt(sJumpInfo.extend);
            LuaSerialization.WriteInt(sJumpInfo.solekey);
            if (sJumpInfo.corners != null)
            {
                LuaSerialization.WriteSize(sJumpInfo.corners.Count);
                foreach (Vector3 mPos in sJumpInfo.corners)
                {
                    LuaSerialization.WriteFloat(mPos.x);
                    LuaSerialization.WriteFloat(mPos.z);
                    LuaSerialization.WriteFloat(mPos.y);
                }
            }
            else
                LuaSerialization.WriteSize(0);
            LuaSerialization.Send("IMap", "jump");
            if (!this.IsLocalPlayer())
                Debug.LogErrorFormat("非本机玩家调用异常Jump_SendPos2Server {0} ", "jump");
        }

        /// <summary>
        /// Reuses the three-vector move layout with the jump tag, the given direction and the local
        /// position. Because it goes through Move_SendPos2Server, non-local players send nothing.
        /// </summary>
        public void Jump_SendCurDir2Server(Vector3 dir)
        {
            this.tempList.Add(new Vector3(GMEntity.JUMP_SERVER_TAG_DIR_CURRENT, 0.0f, 0.0f));
            this.tempList.Add(dir);
            this.tempList.Add(this.transform.localPosition);
            this.Move_SendPos2Server(this.tempList);
            this.tempList.Clear();
        }

        /// <summary>
        /// Static, so one handler is shared by every entity. Skin_CreateAvatar invokes it with
        /// entityId.
        /// </summary>
        public static Action<int> onCreateEvent
        {
            get;
            set;
        }

        public static Action<int> onDestroyEvent
        {
            get;
            set;
        }

        public static Action<int, int, bool, bool> onPartChangeEvent
        {
            get;
            set;
        }

        public static Action<int, int, bool, bool> onPartParticleChangeEvent
        {
            get;
            set;
        }

        public bool onCreateEventCall
        {
            get;
            set;
        }

        public bool onPartChangeEventCall
        {
            get;
            set;
        }

        /// <summary>
        /// A non-player with a capsule uses the capsule; otherwise the character controller is
        /// returned, which can be null.
        /// </summary>
        public Collider collider
        {
            get
            {
                if (skinCapsuleCollider && !IsPlayer())
                {
                    return skinCapsuleCollider;
                }
                return m_Move_CharacterController;
            }
        }

        public Transform skinNode
        {
            get;
            private set;
        }

        public XAvatar mainAvatar
        {
            get;
            private set;
        }

        public XAvatar sparedAvatar
        {
            get;
            private set;
        }

        public Transform simpleShadow
        {
            get;
            private set;
        }

        public CapsuleCollider skinCapsuleCollider
        {
            get;
            private set;
        }
        public USpringBone.SpringManager springManager
        {
            get;
            private set;
        }
        /// <summary>
        /// Set at the very start of Skin_CreateAvatar, before any node or avatar exists.
        /// </summary>
        public bool skinInitialized
        {
            get;
            private set;
        }

        public int skinInitFrameCount
        {
            get;
            private set;
        }
        public MeshRendererOutline mMeshRendererOutline
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates the "skins" node and the collider once. Non-players get a CapsuleCollider and
        /// have the controller disabled; players get an enabled CharacterController. It then
        /// activates the object, builds the main avatar if needed, applies visibility and layer,
        /// and fires onCreateEvent. With isMain false no avatar is created here.
        /// </summary>
        public void Skin_CreateAvatar(bool isMain = true) {
            skinInitialized = true;
            if (!skinNode)
            {
                skinNode = new GameObject("skins").transform;
                UnityExtension.SetParentOEx(skinNode, transform);
            }
            if (!skinCapsuleCollider)
            {
                if (!IsPlayer())
                {
                    skinCapsuleCollider = UnityExtension.TryGetComponent<CapsuleCollider>(transform);
                    if ((bool)m_Move_CharacterController)
                    {
                        m_Move_CharacterController.enabled = false;
                    }
                    skinCapsuleCollider.enabled = true;
                }
                else
                {
                    m_Move_CharacterController = UnityExtension.TryGetComponent<CharacterController>(transform);
                    m_Move_CharacterController.enabled = true;
                }
            }
            else
            {
                skinCapsuleCollider.enabled = !IsPlayer();
            }
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            if (isMain && !mainAvatar)
            {
                GameObject gameObject = new GameObject("MainAvatar");
                mainAvatar = gameObject.AddComponent<XAvatar>();
                UnityExtension.SetParentOEx(gameObject.transform, skinNode);
                // The callbacks are wired only when the avatar is first created, so later calls do
                // not add them twice.
                mainAvatar.onPartParticle = Skin_OnPartParticleChange;
                mainAvatar.onPartComplete = Skin_OnMainAvatarPartComplete;
                mainAvatar.onPartUninstall = Skin_OnMainAvatarPartUninstall;
            }
            Skin_SetVisible(IsVisible(EntityVisibleTag.None));
            if (gameObject.layer != GMEntityLayer)
            {
                UnityExtension.SetLayer(transform, GMEntityLayer, true);
            }
            if (onCreateEvent != null)
            {
                // A failing listener is logged rather than thrown, so creation still completes.
                try
                {
                    onCreateEvent(entityId);
                }
                catch (Exception ex2)
                {
                    XLogger.ERROR(ex2.ToString());
                }
            }
        }

        /// <summary>
        /// Registers the avatar instance with the born-entity projection unless the entity type is
        /// shielded.
        /// </summary>
        private void BronEntityAddCast(int instanceId)
        {
            if (!GMEntityDefine.IsShieldingBronEntity(entityType))
            {
                GetProjBornEntity().AddCast(instanceId, transform, entityId, GetBronEntitySize());
            }
        }

        /// <summary>
        /// A null argument means "leave unchanged". The part comes from AddPart, and if no avatar
        /// exists the call is ignored.
        /// </summary>
        public void Skin_SetAvatarPart(byte partType, string skl, string body, string face, string hair, string hand, string leg, string armor, byte parentType, string parentBoneName, bool isMain = true)
        {
            XAvatar xAvatar = isMain ? mainAvatar : sparedAvatar;
            if (!xAvatar)
            {
                return;
            }
            XAvatarPart xAvatarPart = xAvatar.AddPart(partType);
            xAvatarPart.parentPartType = parentType;
            if (parentBoneName != null)
            {
                xAvatarPart.parentBoneName = parentBoneName;
            }
            if (skl != null)
            {
                // For the body part, a new non-empty skeleton name registers the cast, and an
                // empty one removes it. The check runs before assetName is overwritten so the
                // comparison sees the old name.
                if (xAvatarPart.partType == XAvatar.bodyType)
                {
                    if (!string.IsNullOrEmpty(skl) && xAvatarPart.assetName != skl)
                    {
                        BronEntityAddCast(xAvatar.instanceId);
                    }
                    if (string.IsNullOrEmpty(skl))
                    {
                        GetProjBornEntity().RemoveCast(xAvatar.instanceId);
                    }
                }
                xAvatarPart.assetName = skl;
            }
            // Only the body part uses the sub-asset names; for other part types body through armor
            // are ignored.
            if (xAvatarPart.partType == XAvatar.bodyType)
            {
                XAvatarBodyPart xAvatarBodyPart = xAvatarPart as XAvatarBodyPart;
                if (body != null)
                {
                    xAvatarBodyPart.bodyAssetName = body;
                }
                if (face != null)
                {
                    xAvatarBodyPart.faceAssetName = face;
                }
                if (hair != null)
                {
                    xAvatarBodyPart.hairAssetName = hair;
                }
                if (hand != null)
                {
                    xAvatarBodyPart.handAssetName = hand;
                }
                if (leg != null)
                {
                    xAvatarBodyPart.legAssetName = leg;
                }
                if (armor != null)
                {
                    xAvatarBodyPart.armorAssetName = armor;
                }
            }
        }

        public void Skin_UpdateAvatarPart_ParentConstraint(byte partType, bool isMain = true)
        {
            XAvatar xAvatar = isMain ? mainAvatar : sparedAvatar;
            if (!xAvatar)
            {
                return;
            }
            // An unknown part type is ignored.
            XAvatarPart part = xAvatar.GetPart(partType);
            if (part != null)
            {
                part.UpdateParentConstraint();
            }
        }

        public void Skin_SetAvatarPartScale(byte partType, float x, float y, float z, bool isMain = true)
        {
            XAvatar xAvatar = isMain ? mainAvatar : sparedAvatar;
            if (!xAvatar)
            {
                return;
            }
            XAvatarPart part = xAvatar.GetPart(partType);
            if (part != null)
            {
                part.scaleFactor = new Vector3(x, y, z);
            }
        }

        /// <summary>
        /// Moves the whole avatar object, not a single part.
        /// </summary>
        public void Skin_SetAvatarPartPosition(float x, float y, float z, bool isMain = true)
        {
            XAvatar xAvatar = isMain ? mainAvatar : sparedAvatar;
            if (!xAvatar)
            {
                return;
            }
            xAvatar.transform.localPosition = new Vector3(x, y, z);
        }

        public void Skin_SetAvatarPartVisible(int partType, bool visible, bool isMain = true)
        {
            XAvatar xAvatar = isMain ? mainAvatar : sparedAvatar;
            if (!xAvatar)
            {
                return;
            }
            xAvatar.SetPartVisible(partType, visible);
        }

        /// <summary>
        /// Colors are decoded into static scratch fields shared by all entities and are used at
        /// once.
        /// </summary>
        public void Skin_SetBodyColors(uint color1, uint color2, uint color3)
        {
            if (mainAvatar)
            {
                XUtility.UintToColor(color1, out s_temp_color);
                XUtility.UintToColor(color2, out s_temp_color2);
                XUtility.UintToColor(color3, out s_temp_color3);
                mainAvatar.Material_SetMulityColors(s_temp_color, s_temp_color2, s_temp_color3);
            }
        }

        public void Skin_SetHairColor(uint color)
        {
            if (mainAvatar)
            {
                XUtility.UintToColor(color, out s_temp_color);
                mainAvatar.Material_SetHairColor(s_temp_color);
            }
        }

        public void Skin_ClearHairColor()
        {
            if (mainAvatar)
            {
                mainAvatar.Material_ClearHairColor();
            }
        }

        public void Skin_SetHitColor(uint color, float time = 0.2f)
        {
            if (mainAvatar)
            {
                XUtility.UintToColor(color, out s_temp_color);
                mainAvatar.Material_SetHitRim(s_temp_color, time);
            }
        }

        public void Skin_SetFade(float value, float time, float delay = 0f, int partType = -1, bool removePart = false, bool noAnime = false)
        {
            if (mainAvatar)
            {
                mainAvatar.Material_SetFade(value, time, delay, partType, removePart, noAnime);
            }
        }

        /// <summary>
        /// The value is inverted before being passed on: 0.25 is sent as 0.75.
        /// </summary>
        public void Skin_SetDissolve(float value, float time, float delay = 0f)
        {
            if (mainAvatar)
            {
                mainAvatar.Material_SetDissolve(1f - value, time, delay);
            }
        }

        public void Skin_SetFrozen(float baseHeight, float endHeight, float time, bool sign)
        {
            if (mainAvatar)
            {
                mainAvatar.Material_SetFrozen(baseHeight, endHeight, time, sign);
            }
        }

        /// <summary>
        /// The color is converted even when there is no main avatar to apply it to.
        /// </summary>
        public void Skin_SetFrozen2(uint scatteringColor, float Exponent, float Offset)
        {
            Color uintToColor = XSInterface.gameInterface.GetUintToColor(scatteringColor);
            if (mainAvatar)
            {
                mainAvatar.Material_SetFrozen2(uintToColor, Exponent, Offset);
            }
        }

        public void Skin_ClearFrozen2()
        {
            if (mainAvatar)
            {
                mainAvatar.Material_ClearFrozen2();
            }
        }
    }
}
