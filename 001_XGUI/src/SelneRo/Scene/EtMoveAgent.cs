/*
 * Moves and turns one scene object each frame, using a mode chosen by the last command: stick
 * input, navmesh paths, fixed path points or server sync points. Commands such as VSKeyBoardMove,
 * NavFindMove, FightNavMove, PathPointMove and SyncPointMove fill the shared waypoint queue
 * m_syncList, set m_mode and call StartMove. Player sync commands also fill the parallel direction
 * queue m_synDirList. The owner then calls Update every frame, which sends the work to the step
 * method for the current mode. Each step writes the transform straight onto terrain height, or
 * moves through the CharacterController for stick input, and calls FaceToTarget or FaceToDir so
 * UpdateRotate can ease the facing. MoveFinish ends a move and raises OnEndMove; Reset and Clean
 * drop the controller, the callbacks and the object references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;

namespace SelneRo.Scene
{
    /// <summary>
    /// 场景内的实体的移动控制
    /// </summary>
    public class EtMoveAgent
    {
        /// <summary>
        /// Chooses which step method UpdateMove runs; inside UpdateSyncPoint the player sync values
        /// also change speed, facing, forecasting and end rules.
        /// </summary>
        public enum MoveMode
        {
            NONE=1,
            VS_KEYBOARD = 2,
            FIND_NAV = 3,
            FIND_NAV_FIGHT = 4,
            PATH_POINT = 5,
            SYNC_POINT_Other = 6,
            SYNC_POINT_PLAYER = 7,
            SYNC_POINT_PLAYER_Final = 8
        }
        /// <summary>
        /// When true, SYNC_POINT_Other moves also raise OnUpdateMove; every other mode ignores this
        /// flag.
        /// </summary>
        public bool       monsterMoveCallLua = false;
        /// <summary>
        /// Speed read by every step method; while moving, Update eases it toward targetmSpeed,
        /// which is the value the MoveSpeed setter writes.
        /// </summary>
        public float      m_moveSpeed  = 7.0f;     //每秒移动距离
        /// <summary>
        /// Lerp factor for UpdateRotate; every FaceTo call overwrites it.
        /// </summary>
        private float m_rotaSpeed = 10;
        /// <summary>
        /// Same object as characterCtrl: null until CreatCharacterCtrl runs, and null again after
        /// Reset.
        /// </summary>
        public CharacterController CharacterCtrlAgent { get { return m_navAgent; } }//2019-8-15更改，需要客户端控制CharacterController 组建进行ChackSphere判断
        //----movement
        private MoveMode   m_mode      = MoveMode.NONE;
        /// <summary>
        /// When true, Update returns at once, so rotation, movement and the slow-down glide all
        /// freeze, and IsFtStoping reports stopped.
        /// </summary>
        private bool       m_lockMove  = false;
        /// <summary>
        /// Set when the last step hit a wall or left the terrain; UpdateSyncPoint clears it at the
        /// start of each call.
        /// </summary>
        public  bool       m_mapEdge   = false;

        //rotation
        private bool       m_isTurning = false;
        private bool       m_lockRotate= false;

        //----variables
        public    int      entityType   = -1;
        /// <summary>
        /// Last destination recorded by the sync and nav commands; stick moves and offset moves set
        /// it to zero. The step methods never read it; it is only exposed through TargetPos and
        /// ctargetPos.
        /// </summary>
        private   Vector3  mtargetPos   = Vector3.zero;
        /// <summary>
        /// Horizontal direction to face; while it is zero, UpdateRotate finishes at once and snaps
        /// to m_faceTarQua.
        /// </summary>
        private   Vector3  m_faceTarget = Vector3.zero;
        private   bool     m_isMoveing        = false;
        /// <summary>
        /// Slow-down state: after movement stops, the object glides forward at m_slowDownspeed,
        /// which decays at a rate set by m_slowDownFactor.
        /// </summary>
        private   bool     m_checkSlowDown    = false;
        private   float    m_slowDownFactor   = 5;
        private   float    m_slowDownspeed    = 0;

        //件入逻辑层的委托
        public System.Action  OnBeginMove;
        public System.Action  OnEndMove;
        public ActionX<bool>  OnUpdateMove;
        
        /// <summary>
        /// Multiplying by this drops the y part of the camera forward vector so stick input stays
        /// horizontal.
        /// </summary>
        private   Vector3  ssVector3          = new Vector3(1, 0, 1);
        private   Vector3  m_moveDirction     = Vector3.zero;
        private Transform       transform ;
        private GameObject       gameObject;
        /// <summary>
        /// When positive, scales the x part of the sync-move direction after normalizing, so x
        /// speed changes but z speed does not.
        /// </summary>
        private float XSpeedOffset;
        private CharacterController m_navAgent = null;
        /// <summary>
        /// Waypoint queue whose head is the current target; in player sync modes m_synDirList holds
        /// one facing direction per point and is popped together with it.
        /// </summary>
        private List<Vector3> m_syncList = new List<Vector3>();
        private List<Vector3> m_synDirList = new List<Vector3>();
        /// <summary>
        /// Speed that m_moveSpeed eases toward while moving; it starts at 0 and only the MoveSpeed
        /// setter changes it.
        /// </summary>
        private float     targetmSpeed;
        /// <summary>
        /// Last direction applied in player sync; ForecastMove extrapolates along it, and a
        /// non-zero value turns on the 45 degree check in UpdateSyncPoint.
        /// </summary>
        private Vector3   lastDir      = Vector3.zero;
        /// <summary>
        /// Scratch vectors with y forced to 0 so UpdateSyncPoint measures only horizontal distance.
        /// </summary>
        private Vector3   tarpos       = Vector3.zero;
        private Vector3   curpos       = Vector3.zero;
        private Vector3   tarDir       = Vector3.zero;
        /// <summary>
        /// Counts ForecastMove calls since the last StartMove; a forecast point is only added while
        /// the count is below 4.
        /// </summary>
        private int       PrePosNum    = 0;
        private Quaternion  m_faceTarQua ;
        private Transform   m_cameraTransform = null;

        /// <summary>
        /// Smoothed speed for player sync; it is seeded from m_moveSpeed on first use and is not
        /// reset anywhere shown.
        /// </summary>
        private float LerpSpeed;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="target"></param>
        public EtMoveAgent( GameObject target )
        {
            // All movement is written to this transform, and the controller is looked up on this
            // object.
            transform  = target.transform;
            gameObject = target;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="deltaTime"></param>
        public void Update(float deltaTime, float time)
        {
            // A locked agent keeps its whole state, so unlocking resumes the same move.
            if (m_lockMove){
                return;
            }

            //更新朝向
            if (!m_lockRotate){
                UpdateRotate(deltaTime);
            }
            
            //更新移动
            if (m_isMoveing){
                // Example: speed 7, target 10, deltaTime 0.02 gives lerp t 0.01, so the speed
                // becomes 7.03 this frame; the speed changes only while moving.
                if (m_moveSpeed != targetmSpeed) {
                    m_moveSpeed = Mathf.Lerp(m_moveSpeed, targetmSpeed, deltaTime* 0.5f);
                }
                // Stop clears the queues and ends the move, but UpdateMove still runs this frame
                // on the emptied state.
                if (m_moveSpeed <= 0) {
                    Stop();
                }
                UpdateMove(deltaTime);
            }
            else if(m_checkSlowDown){
                SlowDownMove(deltaTime);
            }
        }
        //移动过程中每帧调用
        private void CallUpdateMove(bool isvkMove = false) {
            // Raised only while moving and only on even frame counts, so it fires every other
            // frame at most.
            if (OnUpdateMove != null && m_isMoveing && Time.frameCount % 2 ==0) {
                OnUpdateMove(isvkMove);
            }
        }

        public void StopSlowDown()
        {
            m_checkSlowDown  = false;
            m_slowDownspeed   = 0;
        }
        /// <summary>
        /// Uses the current speed as the glide start speed; when the speed is exactly 0 it does
        /// nothing.
        /// </summary>
        public void StartSlowDown(float factor = 5)
        {
            if(m_moveSpeed == 0){
                return;
            }
            m_slowDownFactor = factor;
            m_checkSlowDown   = true;
            m_slowDownspeed    = m_moveSpeed;
        }
        private void SlowDownMove(float deltaTime)
        {
            if (m_slowDownspeed <= 0){
                m_checkSlowDown  = false;
                m_slowDownspeed   = 0;
                return;
            }
            // Example: glide speed 7, factor 5, deltaTime 0.02 gives t 0.1, so the speed drops to
            // 6.3 and the object moves 0.126 units along its facing.
            m_slowDownspeed   = Mathf.Lerp(m_slowDownspeed, 0, deltaTime * m_slowDownFactor);
            Vector3 vpos = transform.position + transform.forward * m_slowDownspeed * deltaTime;
            // The position only changes where terrain height is positive, so at the map edge the
            // glide keeps decaying in place.
            if (SceneUtil.GetTerrainHeight(vpos.x, vpos.z, true) > 0) {
                transform.position = vpos;
            }
        }

        //--------------------------移动相关-----------------------

        protected void UpdateMove(float deltaTime)
        {
            // Step dispatch; NONE has no case, so nothing moves until a command sets a mode.
            switch (m_mode)
            {
                case MoveMode.VS_KEYBOARD:
                    this.UpdateVsKeyBoard(deltaTime);
                    CallUpdateMove(true);
                    break;
                case MoveMode.FIND_NAV_FIGHT:
                case MoveMode.FIND_NAV:
                    this.UpdateSyncPoint(deltaTime);
                    CallUpdateMove();
                    break;
                case MoveMode.SYNC_POINT_PLAYER:
                case MoveMode.SYNC_POINT_PLAYER_Final:
                    // Player sync raises the callback only when a step was really taken, never on
                    // frames that only drop or forecast points.
                    if (this.UpdateSyncPoint(deltaTime)){
                        CallUpdateMove();
                    }
                    break;
                case MoveMode.SYNC_POINT_Other:
                      this.UpdateSyncPoint(deltaTime);
                    if (monsterMoveCallLua) {
                        CallUpdateMove();
                    }

                    break;
               
                case MoveMode.PATH_POINT:
                        this.UpdatePathPoint(deltaTime); CallUpdateMove(); break;
            }
        }

        /// <summary>
        /// Returns x and writes y and z through the refs, so callers can read the target without a
        /// Vector3.
        /// </summary>
        public float TargetPos(ref float y,ref float z) {
            y = mtargetPos.y;
            z = mtargetPos.z;
            return mtargetPos.x;
        }
        public Vector3 ctargetPos
        {
            get{ return mtargetPos; }
            set { mtargetPos = value; }
        }

        public float TargetDir(ref float y, ref float z) {
            y = m_faceTarget.y;
            z = m_faceTarget.z;
            return m_faceTarget.x;
        }

        public CharacterController characterCtrl
        {
            get { return m_navAgent; }
        }
        /// <summary>
        /// The getter returns the current speed; the setter only changes the target, so a new speed
        /// takes effect gradually and only while moving.
        /// </summary>
        public float MoveSpeed
        {
            get { return m_moveSpeed; }
            set
            {
                targetmSpeed = value;
            }
        }

        public bool lockRotate
        {
            get { return m_lockRotate; }
            set { m_lockRotate = value; }
        }

        public bool IsMoveing{
            get { return m_isMoveing; }
        }

        public List<Vector3> PointPath{
            get { return m_syncList; }
        }

        /// <summary>
        /// 停止移动
        /// </summary>
        public void Stop(bool callLua = true)
        {
            // callLua only decides whether OnEndMove fires; the queues, stick direction and
            // rotation are reset either way.
            if (callLua) {
                this.MoveFinish(true);
            }
            else {
                this.MoveFinish(false);
            }
            this.ResetMove();
            this.RotateFinish();
        }
        public bool LockMove
        {
            get { return m_lockMove; }
            set
            {                
                m_lockMove = value;
            }
        }

        ////--------------------------转身相关-----------------------
        protected void UpdateRotate(float deltaTime)
        {
            if (!m_isTurning){
                return;
            }

            //小于0.1度不再计算
            if (m_faceTarget == Vector3.zero || Mathf.Abs(m_faceTarQua.eulerAngles.y - transform.rotation.eulerAngles.y) < 0.1f){
                this.RotateFinish();
                return;
            }
            transform.rotation = Quaternion.Lerp(transform.rotation, m_faceTarQua, deltaTime * m_rotaSpeed);
        }

        /*
        //结束移动
        */
        public void MoveFinish(bool callLua = true)
        {
            // Fires only on the change from moving to idle, so calling it again does nothing.
            if (m_isMoveing){
                m_isMoveing = false;
                if (callLua && OnEndMove != null){
                    OnEndMove();
                }
            }
        }

        /*
        //开始转身
        */
        protected void StartRotate( bool notCount = false )
        {
            // With notCount true, the quaternion already set by the caller (FaceToY) is kept.
            if (!notCount) {
                m_faceTarQua = Quaternion.LookRotation(m_faceTarget);
            }
            if (!m_isTurning)
            {
                m_isTurning = true;
            }
        }

        /*
        //结束转身
        */
        public void RotateFinish()
        {
            if (m_isTurning)
            {
                // Snaps to the exact target so the partial lerp leaves no leftover angle.
                transform.rotation = m_faceTarQua;
                m_isTurning = false;
            }
        }

        //------------------------NavMesh相关 ----------------

        /*
        //朝向目标
        */
        public void FaceToTarget(Vector3 target, float speed = 10)
        {
            // The speed changes even when the method returns early; a target straight above or
            // below, or at the same spot, flattens to zero and keeps the old facing.
            m_rotaSpeed = speed;
            var abspos = target - transform.position;
            abspos.y = 0;
            abspos.Normalize();
            if (abspos == Vector3.zero){ return; }
            m_faceTarget = abspos;
            StartRotate();
        }
        /// <summary>
        /// The direction is flattened but not normalized; LookRotation does not need a unit vector.
        /// </summary>
        public void FaceToDir(Vector3 tardir, float speed = 10)
        {
            m_rotaSpeed = speed;
            tardir.y = 0;
            if (tardir == Vector3.zero) { return; }
            m_faceTarget = tardir;
            StartRotate();
        }

        /// <summary>
        /// Sets an absolute yaw without touching m_faceTarget; when m_faceTarget is zero,
        /// UpdateRotate snaps to this yaw on the next frame.
        /// </summary>
        public void FaceToY(float y, float speed = 10) {
            m_rotaSpeed = speed;
            m_faceTarQua = Quaternion.Euler(0, y, 0);
            StartRotate(true);
        }
          
        /// <summary>
        /// Resets the forecast count on every call, but OnBeginMove fires only when going from idle
        /// to moving.
        /// </summary>
        private void StartMove()
        {
            PrePosNum = 0;
            if (!m_isMoveing) {
                m_isMoveing = true;
                if (OnBeginMove != null) {
                    OnBeginMove();
                }
            }
        }

        /**
         生成移动身体对象
        */
        public CharacterController CreatCharacterCtrl(GameObject bodyObject)
        {
            // Runs only once: later calls return the cached controller and ignore the new
            // bodyObject. The body's controller shape is copied onto the root controller, and the
            // body's own controller is then disabled.
            if (m_navAgent == null)
            {
                var oldCharCrtl = bodyObject.GetComponent<CharacterController>();
                m_navAgent = gameObject.GetComponent<CharacterController>();
                if (m_navAgent == null )
                {
                    m_navAgent = gameObject.AddComponent<CharacterController>();
                }
                if (oldCharCrtl != null)
                {
                    m_navAgent.slopeLimit = oldCharCrtl.slopeLimit;
                    m_navAgent.stepOffset = oldCharCrtl.stepOffset;
                    m_navAgent.minMoveDistance = oldCharCrtl.minMoveDistance;
                    m_navAgent.center = oldCharCrtl.center;
                    m_navAgent.radius = oldCharCrtl.radius;
                    m_navAgent.height = oldCharCrtl.height;
                    oldCharCrtl.enabled = false;
                }
            }
            return m_navAgent;
        }

        //获取当前视角朝向
        public Transform CameraTransform
        {
            get
            {
                // Looks up the main camera again whenever the cached one is destroyed or inactive.
                if (null == m_cameraTransform || !m_cameraTransform.gameObject.activeInHierarchy)
                {
                    m_cameraTransform = XCamera.mainCamera.transform;                   
                }

                return m_cameraTransform;
            }
        }

        //根据视角朝向，转换手柄的x,y映射到世界坐标的方向
        public Vector3 ConverstDirection(float h, float v)
        {
            Vector2 stickValue = new Vector2(h, v);
            // Clamps diagonal stick input to length 1, for example (1,1) becomes (0.707,0.707);
            // (0.5,0) is kept as it is.
            if (stickValue.sqrMagnitude > 1) stickValue.Normalize();

            // Camera right is not flattened, which is why VSKeyBoardMove zeroes y afterward.
            return stickValue.x * CameraTransform.right + stickValue.y * Vector3.Scale(CameraTransform.forward, ssVector3).normalized;
        }

        /**
        手柄移动
        */
        public void VSKeyBoardMove(float h, float v)
        {
            m_moveDirction = ConverstDirection(h,v);
            m_moveDirction.y = 0;
            // A zero stick direction ends the move with OnEndMove.
            mtargetPos = Vector3.zero;
            if (m_moveDirction != Vector3.zero)
            {
                m_mode = MoveMode.VS_KEYBOARD;
                this.StartMove();                
            }
            else 
            {
                this.MoveFinish(true);
            }
        }

        private void UpdateVsKeyBoard(float deltaTime)
        {
            // Stick movement needs the controller from CreatCharacterCtrl; without it the step is
            // skipped.
            if (m_navAgent == null){return;}
            if ( m_moveDirction == Vector3.zero)
            {
                this.MoveFinish(true);
                return;
            }

            var curpos = transform.position ;
            var movdist = m_moveDirction * deltaTime * m_moveSpeed;

            Vector3 oldPos = curpos;
            Vector3 newPos = oldPos + movdist;

            //获取地形高度
            float terrainH = SceneUtil.GetTerrainHeight(newPos.x, newPos.y, newPos.z, false);

            bool isHit     = false;
            // A terrain height of 0 is taken as leaving the map, so the move is refused and marked
            // as a hit.
            if (terrainH != 0)
            {
                float deltaH   = terrainH - oldPos.y;
                // The vertical part becomes the height difference so the controller follows the
                // terrain; any side collision counts as hitting a wall.
                movdist.y = deltaH;
                m_navAgent.Move(movdist);
                if ((m_navAgent.collisionFlags & CollisionFlags.Sides) != 0)
                {
                    //撞墙了
                    isHit = true;
                }
            }
            else{
                isHit = true;//掉出场景边界了
            }
            // FaceToDir flattens this vector, so the height change does not tilt the facing.
            this.FaceToDir( movdist, 10);

            m_mapEdge = isHit;
        }
        //---------------同步点移动----------------------
        public List<Vector3> SyncList {
            get {return m_syncList;}
        }
        /// <summary>
        /// With no sync point queued, extrapolates 0.2 seconds ahead along lastDir, for example 1.4
        /// units at speed 7. A point is only added when CrashWallTest does not return 1 and the
        /// terrain is positive, and at most three points are added per StartMove.
        /// </summary>
        private void ForecastMove(float deltaTime)
        {
            PrePosNum++;
            var curpos = transform.position;
            float vr = SceneUtil.CrashWallTest(curpos.x, curpos.y, curpos.z, lastDir.x, lastDir.y, lastDir.z, 0.5f);
            if (vr != 1)
            {
                lastDir.y = 0;
                Vector3 vmoveDir = transform.position + lastDir * m_moveSpeed * 0.2f;
                float vMoveHeight = SceneUtil.GetTerrainHeight(vmoveDir.x,  vmoveDir.z, false);

                if (PrePosNum < 4)
                {
                    if (vMoveHeight > 0)
                    {
                        m_syncList.Add(vmoveDir);
                        m_synDirList.Add(lastDir);
                    }
                }
            }
        }

        //同步点移动
        private bool  UpdateSyncPoint( float deltaTime )
        {
            m_mapEdge = false;

            // An empty queue keeps SYNC_POINT_PLAYER predicting, while other modes, Final
            // included, stop turning and end the move; false means no step was taken.
            if (m_syncList.Count == 0){
                if (m_mode == MoveMode.SYNC_POINT_PLAYER) {
                    ForecastMove(deltaTime);
                }
                else
                {
                    this.RotateFinish();
                    this.MoveFinish();
                }                
                return false;
            }

            tarpos.x = m_syncList[0].x;
            tarpos.y = 0;
            tarpos.z = m_syncList[0].z;

            var curpos = transform.position ;
            this.curpos.x = curpos.x;
            this.curpos.y = 0;
            this.curpos.z = curpos.z;

            Vector3 sendDir =  tarpos-this.curpos;
            // Already on the point: drop it and take no step this frame.
            if(sendDir == Vector3.zero){
                m_syncList.RemoveAt( 0 );
                if (m_synDirList.Count > 0) {
                    m_synDirList.RemoveAt(0);
                }
                return false;
            }

            sendDir.Normalize();
          
            // Once a direction has been applied, a point whose stored direction is more than 45
            // degrees off the heading toward it is dropped. This depends on m_synDirList staying
            // in step with m_syncList.
            if (m_mode == MoveMode.SYNC_POINT_PLAYER || m_mode== MoveMode.SYNC_POINT_PLAYER_Final) {
                tarDir.x = m_synDirList[0].x;
                tarDir.y = 0;
                tarDir.z = m_synDirList[0].z;
                if (lastDir != Vector3.zero && Vector3.Angle(tarDir, sendDir) > 45) {
                    m_syncList.RemoveAt(0);
                    if (m_synDirList.Count > 0) {
                        m_synDirList.RemoveAt(0);
                    }
                    return false;
                }
            }

            float tarDist = Vector3.Distance(tarpos, this.curpos);
            //玩家延长距离，方便服务器校正位置
            bool forceEnd = false;

            // Example: speed 7 and distance 4.5 give speedK 11.2; with LerpSpeed 7, c =
            // 0.5/(11.2/7) = 0.3125, and deltaTime 0.02 moves LerpSpeed to about 7.026. A larger
            // speed ratio makes the easing slower.
            float pmSp = m_moveSpeed;
            if (m_mode == MoveMode.SYNC_POINT_PLAYER || m_mode == MoveMode.SYNC_POINT_PLAYER_Final) {
                // At 13 units or more the step below jumps straight onto the point.
                forceEnd = tarDist >= 13;
                if (LerpSpeed == 0) {
                    LerpSpeed = m_moveSpeed;
                }

                float speedK = 0;
                if (tarDist > 7) {
                    speedK = m_moveSpeed * 2.5f;
                }
                else if (tarDist > 6)
                {
                    speedK = m_moveSpeed * 2f;
                }
                else if (tarDist > 5)
                {
                    speedK = m_moveSpeed * 2.8f;
                }
                else if (tarDist > 4)
                {
                    speedK = m_moveSpeed * 1.6f;
                }
                else if(tarDist>3)
                {
                    speedK = m_moveSpeed * 1.4f;
                }
                else if (tarDist > 2)
                {
                    speedK = m_moveSpeed * 1.2f;
                }
                else if (tarDist > 1)
                {
                    speedK = m_moveSpeed * 1;
                }
                else
                {
                    speedK = m_moveSpeed ;
                }
                float maxAng = System.Math.Max(speedK, LerpSpeed);
                float minAng = System.Math.Min(speedK, LerpSpeed);
                float c = 0.5f / (maxAng / minAng);
                LerpSpeed = Mathf.Lerp(LerpSpeed, speedK, deltaTime * c);
                pmSp = LerpSpeed;
            }
            else if (m_mode == MoveMode.SYNC_POINT_Other)
            {
                // Other units jump at 15 units; nav modes never jump.
                forceEnd = tarDist >= 15;
            }

            float vdistance = pmSp * deltaTime;

            if (XSpeedOffset > 0) {
                sendDir.x *= XSpeedOffset;
            }
            

            var curPos = this.curpos + sendDir * vdistance;

            // The height is sampled at the new spot; a height of 0 drops the point, flags the map
            // edge and cancels the step.
            float terrainH = SceneUtil.GetTerrainHeight(curPos.x, curPos.z, true);
            if (terrainH == 0)
            {
                m_mapEdge = true;
                m_syncList.RemoveAt( 0 );
                if (m_synDirList.Count > 0) {
                    m_synDirList.RemoveAt(0);
                }
                return false;
            }

            //判断目标是否在移动距离的目标
            if (Vector3.Distance(curPos, this.curpos) >= tarDist | forceEnd)
            {
                curPos = tarpos;
                m_syncList.RemoveAt(0);
                // Only player modes keep a direction list, so only they pop it here.
                if (m_mode == MoveMode.SYNC_POINT_PLAYER || m_mode == MoveMode.SYNC_POINT_PLAYER_Final) {
                    if (m_synDirList.Count > 0) {
                        m_synDirList.RemoveAt(0);
                    }
                }
            }

            if (m_mode == MoveMode.FIND_NAV_FIGHT || m_mode == MoveMode.FIND_NAV)
            {
                this.FaceToTarget(tarpos, 10);
            }
            else if (m_mode == MoveMode.VS_KEYBOARD)
            {
                this.FaceToTarget(tarpos, 2);
            }
            else if (m_mode == MoveMode.SYNC_POINT_PLAYER || m_mode == MoveMode.SYNC_POINT_PLAYER_Final) {
                // Player modes face the stored server direction and record it as lastDir for
                // forecasting and the angle check.
                if (tarDir != Vector3.zero) {
                    this.FaceToDir(tarDir, 10);
                    lastDir = tarDir;
                }
            }
            else
            {
                this.FaceToTarget(tarpos, 10);
            }
            curPos.y = terrainH;

            var curY = transform.position.y;
            // In player modes, a terrain rise of more than 2 above a positive current height is
            // ignored and the current height is kept.
            if (curY > 0) {
                if (m_mode == MoveMode.SYNC_POINT_PLAYER || m_mode == MoveMode.SYNC_POINT_PLAYER_Final) {
                    if((terrainH - curY) > 2)
                    curPos.y = curY;
                }
            }

            // Written straight to the transform, so the CharacterController's collisions do not
            // apply to sync or nav moves.
            transform.position = curPos;
            
            return true;
        }

        /*服务器端不同步固定的移动路线
        //路径点移动
        */
        public void PathPointMove(Vector3[] pos)
        {
            // Appends to the existing queue without clearing it, and switches the mode so any
            // points already queued are walked as path points too.
            m_mode = MoveMode.PATH_POINT;
            int cnt = pos.Length;
            for (int i = 0; i < cnt; i++)
            {
                m_syncList.Add(pos[i]);
            }
            this.StartMove();
        }

        /*路径点移动*/
        public void PathPointMove(Vector3 pos)
        {
            m_mode = MoveMode.PATH_POINT;
            m_syncList.Add(pos);
            this.StartMove();
        }

        public void PathPointMove(float x, float y, float z)
        {
            PathPointMove( new Vector3(x,y,z));
        }

        /**
         更新路径点移动
        */
        private void UpdatePathPoint( float deltaTime )
        {
            // An empty queue ends the move and raises OnEndMove.
            if( m_syncList.Count == 0 ){
                this.MoveFinish();
                return;
            }

            var vpos   = m_syncList[0];
            vpos.y = 0;
            var dist   = m_moveSpeed * deltaTime;
            var curPos = new Vector3(transform.position.x, 0, transform.position.z);
            var normal = vpos - curPos;
            float stepDist = Vector3.Distance(vpos, curPos);
            normal.Normalize();
            Vector3 stepPos = curPos + normal * dist;
            // Clamps an overshoot to the point so the exact comparison below can detect arrival.
            if (Vector3.Distance(stepPos, curPos) > stepDist)
            {
                stepPos = vpos;
            }
            this.FaceToTarget(vpos, 10);
            // Terrain height is used for the position, then y is zeroed again so stepPos can match
            // vpos, which has y 0.
            stepPos.y = SceneUtil.GetTerrainHeight(stepPos.x,stepPos.z,true);
            transform.position = stepPos;
            stepPos.y = 0;
            if (stepPos == vpos)
            {
                m_syncList.RemoveAt(0);
            }
        }

        /**添加同步点*/
        public void SyncPointMove(Vector3 pos,Vector3 dir ,bool isPlayer = false ,bool isFinal = false)
        {
            // Clearing the flag first makes StartMove raise OnBeginMove for every point added.
            m_isMoveing = false;
            if (!isPlayer)
            {
                m_mode = MoveMode.SYNC_POINT_Other;
            }
            else
            {
                if (isFinal)
                {
                    m_mode = MoveMode.SYNC_POINT_PLAYER_Final;
                }
                else
                {
                    m_mode = MoveMode.SYNC_POINT_PLAYER;
                }
                // Only player points add a direction, keeping both queues the same length in
                // player modes.
                m_synDirList.Add(dir);
            }
            m_syncList.Add(pos);
            mtargetPos = pos;
            this.StartMove();     
        }

        public void SyncPlayerPointMove(float x,float y,float z ,float dx,float dy ,float dz) {
            // Player commands clear the queue first, so only the newest server point is followed;
            // OtherPointMove appends instead.
            ResetMove();
            SPMPos.x = x;
            SPMPos.y = y;
            SPMPos.z = z;
            SPMDir.x = dx;
            SPMDir.y = dy;
            SPMDir.z = dz;
            this.SyncPointMove(SPMPos, SPMDir, true, false);
        }

        public void SyncPlayerPointMoveFainel(float x, float y, float z, float dx, float dy, float dz)
        {
            ResetMove();
            SPMPos.x = x;
            SPMPos.y = y;
            SPMPos.z = z;
            SPMDir.x = dx;
            SPMDir.y = dy;
            SPMDir.z = dz;
            this.SyncPointMove(SPMPos, SPMDir, true, true);
        }

        public void OtherPointMove(float x, float y, float z) {
            SPMPos.x = x;
            SPMPos.y = y;
            SPMPos.z = z;
            this.SyncPointMove(SPMPos, Vector3.zero,false,false);
        }

        /// <summary>
        /// Reports stopped when the queue is empty, the agent is idle or movement is locked.
        /// </summary>
        public bool IsFtStoping() {
            if (m_syncList.Count == 0) { return true; }
            return !m_isMoveing || m_lockMove;
        }

        public void SetXSpeed(float val) {
            XSpeedOffset = val;
        }
        public bool FightNavMove(float x, float y, float z) {
            FNMPos.x = x;
            FNMPos.y = y;
            FNMPos.z = z;
            return this.FightNavMove(FNMPos);
        }

        private Vector3 SPMPos  = Vector3.zero;
        private Vector3 SPMDir  = Vector3.zero;
        private Vector3 FNMPos  = Vector3.zero;
        //战斗导航移动
        private NavMeshPath ftpath = new NavMeshPath();
        private bool FightNavMove(Vector3 tarPos)
        {
            // If there is no path, raycasts on the navmesh toward the target at the current
            // height, retargets to the hit point and tries again.
            CalculatePath( tarPos, ref ftpath);

            if (ftpath.status == NavMeshPathStatus.PathInvalid)
            {
                //检测碰撞点
                var hitinfo = SceneUtil.NavMeshRaycast(this.transform.position.x, this.transform.position.y, this.transform.position.z, tarPos.x, this.transform.position.y, tarPos.z);
                if (hitinfo.hit)
                {
                    tarPos.x = hitinfo.position.x;
                    tarPos.z = hitinfo.position.z;
                }

                CalculatePath(tarPos, ref ftpath);
            }
            mtargetPos = tarPos;
            
            m_syncList.Clear();
            m_synDirList.Clear();
            if (ftpath.status != NavMeshPathStatus.PathInvalid)
            {
                m_mode = MoveMode.FIND_NAV_FIGHT;
                // Replaces the shared list, so lists taken earlier from PointPath or SyncList keep
                // pointing at the old one; the first corner is the start point and is removed.
                m_syncList = new List<Vector3>(ftpath.corners);
                if (m_syncList.Count > 0)
                {
                    m_syncList.RemoveAt(0);
                }
                if (m_syncList.Count > 0)
                {
                    this.StartMove();
                    return true;
                }
                // False only when the path holds just the start corner; a still-invalid path falls
                // back to a straight PathPointMove and returns true.
                return false;
            }
            else
            {
                this.PathPointMove(tarPos);
            }
            return true;
        }

        private void CalculatePath(Vector3 tarPos , ref NavMeshPath path) {
            NavMesh.CalculatePath(transform.position, tarPos, NavMesh.AllAreas, path);
        }

        private Vector3 nafMoPos = Vector3.zero;
        private Vector3 NvOPos = Vector3.zero;
        NavMeshPath nvpath = new NavMeshPath();
        //自动寻路移动
        public void NavFindMove(float x,float y,float z) {
            nafMoPos.x = x;
            nafMoPos.y = y;
            nafMoPos.z = z;
            this.NavFindMove(nafMoPos);
        }
        public void NavFindMove(Vector3 pos)
        {
            // If the target has no path, samples the navmesh within 50 units of it and paths to
            // the nearest point found.
            CalculatePath( pos, ref nvpath);
            if (nvpath.status == NavMeshPathStatus.PathInvalid)
            {
                NavMeshHit hit;
                if (NavMesh.SamplePosition(pos, out hit, 50, NavMesh.AllAreas))
                {
                    CalculatePath(hit.position, ref nvpath);
                }
            }
            this.NavFindMove(nvpath);
        }

       
        /// <summary>
        /// The queues are cleared even when the path is invalid; in that case the mode stays
        /// unchanged and no move is started here.
        /// </summary>
        public void NavFindMove(NavMeshPath path)
        {
            m_syncList.Clear();
            m_synDirList.Clear();
            if (path.status != NavMeshPathStatus.PathInvalid)
            {
                m_mode = MoveMode.FIND_NAV;
                if (path.corners.Length > 0)
                {
                    // The recorded target is the final corner, which is the reachable end point.
                    mtargetPos = path.corners[path.corners.Length-1];
                }
           
                m_syncList = new List<Vector3>(path.corners);
                if (m_syncList.Count > 0)
                {
                    m_syncList.RemoveAt(0);
                }
                if (m_syncList.Count > 0)
                {
                    this.StartMove();
                }
            }
        }

        public void NavMoveOffset(float x ,float y,float z) {
            NvOPos.x = x;
            NvOPos.y = y;
            NvOPos.z = z;
            NavMoveOffset(NvOPos);
        }
        public void NavMoveOffset(Vector3 offset)
        {
            // One direct controller move, so collisions apply; without a controller it does
            // nothing.
            if (m_navAgent == null)
            {
                return;
            } 
            m_navAgent.Move(offset);
            mtargetPos = Vector3.zero;
        }
        /// <summary>
        /// Leaves m_isMoveing and the mode as they are, so the next step finds an empty queue and
        /// ends the move, or forecasts in SYNC_POINT_PLAYER.
        /// </summary>
        public void ResetMove()
        {
            m_moveDirction = Vector3.zero;
            m_syncList.Clear();
            m_synDirList.Clear();
            lastDir = Vector3.zero;
        }

        /// <summary>
        /// Destroys the controller component and drops all callbacks, so CreatCharacterCtrl must
        /// run again before stick or offset moves.
        /// </summary>
        public void Reset()
        {
            ResetMove();
            if (m_navAgent!=null)
            {
                GameObject.Destroy(m_navAgent);
            }
            m_navAgent = null;
            OnBeginMove  = null;
            OnEndMove    = null;
            OnUpdateMove = null;
        }
        /// <summary>
        /// After this, transform is null, so Update and the move commands must not be called again.
        /// </summary>
        public void Clean()
        {
            Reset();
            transform  = null;
            gameObject = null;            
        }
    }
}
