/*
 * Drives a 2D player body. Update turns key presses into one-shot flags, and FixedUpdate consumes
 * them to start dashes, jumps and gravity flips. It then builds a velocity from running speed,
 * timed extra velocities, dash force and gravity, and writes it to the Rigidbody2D. Grounding is a
 * list of floor instance IDs fed by collision and trigger callbacks, plus a timed KeepOnFloor
 * action that keeps the player counted as grounded briefly after leaving a floor. Hanging inverts
 * gravity and mirrors the model through a timed TweeningPosY action. Downward raycasts on the
 * floor layer give the floor normal and the camera spot height. Listener delegates are wrapped in
 * try/catch, so a throwing handler is only logged.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace TinyGame
{
    /// <summary>
    /// Player entity that works through ExtraVelocityMap and ExtraActionMap calls made on itself.
    /// Its OnActionControl methods react when those actions begin, update, complete or are removed.
    /// </summary>
    public class TPlayerEntity : TEntity, INumericalControl, IActionControl
    {
        /// <summary>
        /// Multiplied with runningSpeedMagnitude and floorRight to get the running velocity. With
        /// the defaults 1 and 3 on flat ground, the run is (3, 0).
        /// </summary>
        [Rename("跑步速度系数")]
        public float runningFactor = 1;
        [Rename("跑步速度")]
        public float runningSpeedMagnitude = 3;
        [Rename("重力")]
        public Vector2 gravity = new Vector2(0, -3);

        [Rename("跳跃力")]
        public Vector2 jumpForce = new Vector2(0, 7.5f);
        [HideInInspector]
        Vector3 m_floorUp = Vector3.up;
        public Vector3 floorUp
        {
            // Returns world up while airborne, so gravity and the running direction fall back to
            // flat-ground values.
            get
            {
                if (!OnFloor)
                    return Vector3.up;
                return m_floorUp;
            }
            set
            {
                m_floorUp = value;
            }
        }
        public Vector3 floorRight
        {
            get
            {
                if (!OnFloor)
                    return Vector3.right;

                // Projects world right onto the floor surface. For floorUp (0,1,0) the two crosses
                // give (1,0,0). For the slope normal (-0.6,0.8,0) they give (0.64,0.48,0), whose
                // length is 0.8, so running also slows on slopes. A normal pointing straight
                // sideways gives zero, which stops the run.
                return Vector3.Cross(Vector3.Cross(floorUp, Vector3.right), floorUp);
            }
        }
        public float runningHorizentalSpeed
        {
            get
            {
                // Example: on the 0.64/0.48 slope with default speed this is 0.64 * 3 * 1 = 1.92.
                return floorRight.x * runningSpeedMagnitude * runningFactor;
            }
        }
        public float runningVerticalSpeed
        {
            get
            {
                return floorRight.y * runningSpeedMagnitude * runningFactor;
            }
        }

        [Rename("跳跃力持续时间")]
        public float jumpDuration = 0.5f;

        [Rename("跳跃力(二段)")]
        public Vector2 jumpTwiceForce = new Vector2(0, 7.5f);

        [Rename("跳跃力(二段)持续时间")]
        public float jumpTwiceDuration = 0.5f;

        [Rename("可跳跃次数")]
        public int jumpableTimes = 2;

        [Rename("跳跃时反重力的持续时间"), Tooltip("[<= 0]时使用对应跳跃力持续时间")]
        public float jumpAntiGravityDuration = -1;

        [Tooltip("[=-1 ] 时 使用counterNormalize作为衰减系数\n [=0 ] 时;不衰减\n [>0 ] 时;为线性衰减forceDamped -= forceDamped * damp * deltaTime")]
        [Rename("跳跃时反重力的衰减")]
        public float jumpAntiGravityDamp = -1;

        [Rename("覆盖之前的跳跃速度")]
        public bool coverJumpVelocity;

        [Rename("冲刺力")]
        public Vector2 dashForce = new Vector2(2.3f, 0);

        [Rename("冲刺力方向")]
        public Vector2 dashDirection = Vector2.right;

        [Rename("冲刺力持续时间")]
        public float dashDuration = 0.8f;
        [HideInInspector]
        public int jumpCounter;
        [HideInInspector]
        public float dashCounter;
        [HideInInspector]
        public float dashCounterNormalize;

        [Rename("手动下翻力")]
        public Vector2 fallForce = new Vector2(0, -5);


        [Rename("手动下翻力持续时间")]
        public float fallDuration = 0.3f;

        [Rename("可手动下翻次数")]
        public int fallableTime = 1;
        [HideInInspector]
        public int fallCounter;
        /// <summary>
        /// Length of the TweeningPosY action that moves the player between the top and underside of
        /// a floor.
        /// </summary>
        public float tweeningPosYDuration = 0.333f;
        /// <summary>
        /// Instance IDs of floor-layer objects currently touching the player. A non-empty list
        /// makes both OnFloor and RealOnFloor true.
        /// </summary>
        List<int> StayingFloors = new List<int>();
        [HideInInspector]
        public int m_lastStayingFloorID = -1;
        [HideInInspector]
        public int obstructColliderID;
        [HideInInspector]
        public int lastFloorCollider2D = -1;
        public Rigidbody2D rig;
        public Vector2 m_extendVelocity = Vector2.zero;

        [Rename("冲刺时ColliderOffet")]
        public Vector2 dashColliderOffset = new Vector2(0, -0.125f);

        [Rename("冲刺时dashColliderSize")]
        public Vector2 dashColliderSize = new Vector2(0.6f, 1);

        [Rename("ColliderOffset")]
        public Vector2 colliderOffet = new Vector2(0, 0);
        [Rename("ColliderSize")]
        public Vector2 colliderSize = new Vector2(0.6f, 1.25f);
        /// <summary>
        /// Input latches. They are set in Update and consumed in FixedUpdate, so a press made
        /// between physics steps is still acted on. All four are cleared whenever CanOperate fails.
        /// </summary>
        bool m_isLeftControlClick;
        bool m_isSpaceClick;
        bool m_isDownArrowClick;
        bool m_isUpArrowClick;
        /// <summary>
        /// UpdateCameraSpot runs once every this many fixed steps. With 1 it runs every step, with
        /// 3 every third step.
        /// </summary>
        public int UpdateCameraSpotFrequency = 1;
        int _UpdateCameraSpotFrequency;
        /// <summary>
        /// Shifts the camera ray origin 0.1 units left of the player.
        /// </summary>
        public Vector3 CameraSpotRayOriginOffset = Vector3.right * -0.1f;


        /// <summary>
        /// Makes the capsule solid and applies the Default, Entity and Floor masks. It ends every
        /// flip tween and runs at Start.
        /// </summary>
        public void SetAsDefaultColliderMask()
        {
            capsuleCollider2d.isTrigger = false;
            ChangeColliderMask(defaultColliderMaskNames);
        }
        /// <summary>
        /// Turns the capsule into a trigger so it can pass through floor geometry while DOHang's
        /// tween moves it. SetAsDefaultColliderMask undoes it when the tween completes or is
        /// cleared.
        /// </summary>
        public void SetAsTranslateColliderMask()
        {
            capsuleCollider2d.isTrigger = true;
            ChangeColliderMask(defaultColliderMaskNames);
        }
        [HideInInspector]
        public static string[] defaultColliderMaskNames = new string[] { "Default", "Entity", "Floor" };
        [HideInInspector]
        public static string[] translateColliderMaskNames = new string[] { "Entity" };



        /// <summary>
        /// Registers the contact handlers before setting up the platform effector and the default
        /// collider state.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // Any enabled contact with a Floor-layer object counts as a landing. It resets jump
            // and fall counts and records the floor ID.
            onCollisionEnter2D = collision =>
            {
                if (collision == null || collision.gameObject == null)
                    return;
                if (collision.enabled && collision.gameObject.layer == LayerMask.NameToLayer("Floor"))
                {
                    SetJumpCount(0);

                    fallCounter = 0;


                    int id = collision.gameObject.GetInstanceID();
                    AddStayingFloor(id);

                    // Refreshes the wall check first. When no wall blocks, the KeepOnFloorPoint
                    // saved on leaving the ground is dropped, so the camera follows the new
                    // ground.
                    CheckObstructed();
                    if (!IsObstructed)
                    {
                        this.ExtraActionMapRemove(TPlayerActionType.KeepOnFloorPoint, true);
                    }

                    // Landing mid-flip on anything but an edge collider aborts the tween.
                    // ClearTweenerPosY also puts the player back on the non-hanging side.
                    if (m_isTweeningPosY)
                    {
                        if (!IsEdgeCollider2DGround())
                        {
                            ClearTweenerPosY();
                        }
                    }
                }
            };

            // Leaving a Floor-layer object removes its ID. The rest runs only when no floor and no
            // KeepOnFloor grace remain.
            onCollisionExit2D = collision =>
            {
                if (collision == null || collision.gameObject == null)
                    return;
                if (collision.gameObject.layer == LayerMask.NameToLayer("Floor"))
                {
                    int id = collision.gameObject.GetInstanceID();
                    RemoveStayingFloor(id);
                    if (!OnFloor)
                    {
                        obstructColliderID = 0;
                        // A jump count of 0 means the player walked off rather than jumped. That
                        // case gets five fixed steps of grounded grace and a pull of 10% gravity:
                        // (0,-3) gives (0,-0.3), flipped when hanging.
                        if (jumpCounter <= 0)
                        {
                            this.ExtraActionMapAdd(TPlayerActionType.KeepOnFloor, TinyGameManager.instance.fixedDeltaTime * 5f);
                            this.ExtraVelocityMapAdd(TEntityDefine.KD_TINYGRAVITY, GetGravitySign() * gravity * 0.1f, TinyGameManager.instance.fixedDeltaTime * 5f);
                        }
                        // Re-adds KeepOnFloorPoint, carrying over the point of an existing one or
                        // else the current floorPoint. The camera then keeps the height of the
                        // ground just left.
                        var action = this.GetExtraActionMap(TPlayerActionType.KeepOnFloorPoint);
                        var onKeepOnFloor = this.ExtraActionMapAdd(TPlayerActionType.KeepOnFloorPoint, -1, true);
                        onKeepOnFloor.tActionEvent = new TActionEvent { vector3Value = action != null ? action.tActionEvent.vector3Value : floorPoint };
                    }
                }
            };

            // While tweening, the player's own collider is a trigger, so floor contacts arrive
            // here instead of onCollisionEnter2D. Only solid Floor-layer colliders count.
            onTriggerEnter2D = collider2d =>
            {
                if (collider2d.gameObject.layer == LayerMask.NameToLayer("Floor") && !collider2d.isTrigger)
                {
                    // Only a non-edge collider, reached while the current floor is not an edge
                    // collider, ends a running flip and resets the counters. Edge colliders are
                    // passed through, but every solid floor still gets recorded.
                    if (!(collider2d is EdgeCollider2D))
                    {
                        if (!IsEdgeCollider2DGround())
                        {
                            if (m_isTweeningPosY)
                            {
                                ClearTweenerPosY();
                                SetJumpCount(0);
                                fallCounter = 0;
                            }
                        }
                    }

                    int id = collider2d.gameObject.GetInstanceID();
                    AddStayingFloor(id);
                }
            };

            InitPlatformEffector2D();
            SetAsDefaultColliderMask();
        }

        /// <summary>
        /// True from DOHang's start until the tween completes or ClearTweenerPosY runs. While set,
        /// UpdateVelocity zeroes vertical velocity, so the tween alone moves y.
        /// </summary>
        private bool m_isTweeningPosY;

        /// <summary>
        /// Detaches this entity from the extra velocity and extra action registries it uses.
        /// </summary>
        public override void OnDestroy()
        {
            this.UnregisterExtraVelocity();
            this.UnregisterExtraVelocityMap();
            this.UnregisterExtraActionMap();
        }
        protected override void Update()
        {
            base.Update();
            if (!IsVaild()) return;

            // Pending presses are dropped while control is blocked, so a press made during a pause
            // or story cannot fire afterwards.
            if (!CanOperate())
            {
                m_isDownArrowClick = false;
                m_isLeftControlClick = false;
                m_isSpaceClick = false;
                m_isUpArrowClick = false;
                return;
            }

            // On the ground, down only flips the player through an edge collider. In the air it
            // always requests a flip, and FixedUpdate decides whether it happens.
            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
            {
                if (IsGrounded())
                {
                    if (IsEdgeCollider2DGround())
                    {
                        Operation_ManualFall();
                    }
                }
                else
                {
                    Operation_ManualFall();
                }
            }

            if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.K))
            {
                if (CanDash())
                {
                    Operation_Dash();
                }
            }

            // CanJump is false while hanging, so the jump key then acts as a request to flip back
            // up.
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.J))
            {
                if (CanJump())
                {
                    Operation_Jump();
                }
                else if (IsHanging())
                {
                    Operation_UnHang();
                }
            }


            //arrow up 为操作反重力而非向上跳
            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
            {
                if (IsHanging())
                {
                    Operation_UnHang();
                }
            }

            // Runs every frame so onCanUpChange fires as soon as flipping back becomes possible or
            // impossible.
            CheckCanUp();

        }

        /// <summary>
        /// Needs a valid entity, a running game manager and player control enabled.
        /// </summary>
        public bool CanOperate()
        {
            if (!IsVaild()) return false;
            if (!TinyGameManager.instance.isRunning) return false;
            if (!TinyGameManager.playerControllable) return false;

            return true;
        }

        /// <summary>
        /// These entry points can be called from outside Update. Each re-checks the same conditions
        /// before setting its latch, and FixedUpdate acts on the latch.
        /// </summary>
        public void Operation_ManualFall()
        {
            if (!CanOperate()) return;
            m_isDownArrowClick = true;
        }


        public void Operation_UnHang()
        {
            if (!CanOperate()) return;
            m_isUpArrowClick = true;
        }

        public void Operation_Dash()
        {
            if (!CanOperate()) return;
            if (!CanDash()) return;
            m_isLeftControlClick = true;
        }
        public void Operation_Jump()
        {
            if (!CanOperate()) return;
            if (!CanJump()) return;
            m_isSpaceClick = true;
        }

        /// <summary>
        /// Running enables physics and horizontal motion. End keeps physics on but leaves
        /// simulatedX as it was. Any other state freezes the body, makes it a trigger, stops
        /// horizontal motion, and clears recorded floors when in a story.
        /// </summary>
        public override void OnStateChange(GameState state, GameState oldState)
        {
            if (state == GameState.Running)
            {
                simulatedX = true;
                rig.simulated = true;
                capsuleCollider2d.isTrigger = false;
            }
            else
            if (state == GameState.End)
            {
                rig.simulated = true;
                capsuleCollider2d.isTrigger = false;
            }
            else
            {
                if(TinyGameManager.instance.isInStory)
                {
                    StayingFloors.Clear();
                }
                rig.simulated = false;
                capsuleCollider2d.isTrigger = true;
                simulatedX = false;
            }
        }

        /// <summary>
        /// Order matters here. The floor-collider check runs before the latches are read, and the
        /// velocity is written only after counters, collider shape and floor normal are updated.
        /// </summary>
        protected override void FixedUpdate()
        {
            Animator_SetFloat(TEntityDefine.ANIME_HASH_MOVE, simulatedX ? 1 : 0);
            base.FixedUpdate();
            CheckCurrentFloorColliderChange();

            // Needs the player airborne or standing on an edge collider. Otherwise the latch stays
            // set and fires on a later step, once one of those holds. DOHang resets fallCounter to
            // 0 when starting from the non-hanging side, so the increment persists only when
            // DOHang finds no floor.
            if (m_isDownArrowClick)
            {
                if (!OnFloor || lastFloorColliderIsEdge)
                {
                    m_isDownArrowClick = false;
                    if (!IsHanging() && fallCounter < fallableTime)
                    {
                        fallCounter += 1;
                        DOHang();
                    }
                }
            }

            // Flips back only when hanging and currently on an edge collider.
            if (m_isUpArrowClick)
            {
                m_isUpArrowClick = false;
                if (CanHang() && IsHanging())
                {
                    DOHang();
                }
            }




            // Starts a dash with a full counter and an after-image action lasting just as long. It
            // also nudges the body along dashDirection.
            if (m_isLeftControlClick)
            {
                m_isLeftControlClick = false;
                this.dashCounter = dashDuration;
                this.ExtraActionMapAdd(TPlayerActionType.CreateGhost, dashDuration);
                transform.localPosition += (Vector3)(dashDirection * 0.05f);
            }

            int animeValue = 0;
            // While airborne, the dash is held open. If subtracting a step would end it, one step
            // is added back: 0.01 minus 0.02 gives -0.01, then back to 0.01. The CreateGhost
            // action is kept alive the same way until landing.
            if (IsDashing())
            {
                animeValue = 1;
                this.dashCounter -= Time.fixedDeltaTime;
                if (IsJumping())
                {
                    if (dashCounter <= 0)
                    {
                        dashCounter += Time.fixedDeltaTime;
                    }
                    var action = this.GetExtraActionMap(TPlayerActionType.CreateGhost);
                    if (action != null)
                    {
                        if (action.counter - Time.fixedDeltaTime <= 0)
                        {
                            action.counter += Time.fixedDeltaTime;
                        }
                    }
                }
            }

            // The dash animation is suppressed while airborne even when the dash is being held
            // open.
            if (dashCounter < 0 || IsJumping())
            {
                animeValue = 0;
            }
            // Clamped at 0, as the counter can end a step below 0 and would leave a backward dash force.
            dashCounterNormalize = Mathf.Max(0f, dashCounter) / dashDuration;
            Animator_SetInt(TEntityDefine.ANIME_HASH_DASH_STATE, animeValue);

            // Clearing the floors and removing KeepOnFloor makes OnFloor false at once. A ground
            // jump goes from count 0 to 1 and uses jumpForce; a mid-air press goes to 2 and uses
            // jumpTwiceForce. Walking off an edge leaves the count at 0, so the first air jump
            // still uses jumpForce.
            if (m_isSpaceClick)
            {
                m_isSpaceClick = false;
                SetJumpCount(jumpCounter + 1);
                ClearStayingFloor();
                var jumpForceV3 = (Vector3)jumpForce;
                var jumpForceDuration = jumpDuration;
                var jumpAntiGravityDura = jumpDuration;
                if (jumpCounter > 1)
                {
                    jumpForceV3 = (Vector3)jumpTwiceForce;
                    jumpForceDuration = jumpTwiceDuration;
                    jumpAntiGravityDura = jumpTwiceDuration;
                }
                if (jumpAntiGravityDuration > 0)
                {
                    jumpAntiGravityDura = jumpAntiGravityDuration;
                }
                this.ExtendVelocityMapRemove(TEntityDefine.KD_TINYGRAVITY);
                // Anti-gravity opposes gravity with the current sign. Unhung with the default
                // gravity, it adds (0,3) against the airborne (0,-3), so only the jump force lifts
                // the player.
                this.ExtraVelocityMapAdd(TEntityDefine.KD_ANTIGRAVITY, -GetGravitySign() * gravity, jumpAntiGravityDura, jumpAntiGravityDamp, true);
                this.ExtraVelocityMapAdd(TEntityDefine.KD_JUMP, jumpForceV3, jumpForceDuration, coverJumpVelocity: coverJumpVelocity);
                this.ExtraActionMapRemove(TPlayerActionType.KeepOnFloor, true);
            }

            // Animator values: jumpState is 1 while airborne or flipping. jumpIntValue is -2 while
            // flipping, 1 while rising, and -1 while falling; the falling case also fires
            // OnFallBegin.
            int jumpState = 1;
            if (!IsJumping() || OnFloor || m_isTweeningPosY)
            {
                jumpState = 0;
            }
            int jumpIntValue = 0;
            if (m_isTweeningPosY)
            {
                jumpIntValue = -2;
            }
            else
            {
                if (rig.velocity.y > 0)
                {
                    jumpIntValue = 1;
                }
                else if (!OnFloor)
                {
                    OnFallBegin();
                    jumpIntValue = -1;
                }
            }

            if (m_isTweeningPosY)
            {
                jumpState = 1;
                jumpIntValue = -2;
            }

            Animator_SetInt(TEntityDefine.ANIME_HASH_JUMP_STATE, jumpState);
            Animator_SetInt(TEntityDefine.ANIME_HASH_JUMP_INT_VALUE, jumpIntValue);
            // The jump velocity is dropped while a dash-trigger velocity is present.
            if (this.ExtendVelocityMapExist(TEntityDefine.KD_JUMP) && this.ExtendVelocityMapExist(TEntityDefine.KD_DASH_TRIGGER))
            {
                this.ExtendVelocityMapRemove(TEntityDefine.KD_JUMP);
            }
            // Refreshes the floor normal before the collider shape and velocity use it. Camera and
            // wall checks then see this step's results.
            CheckStayingFloor(ref m_floorUp);
            CheckColliderSpec();
            UpdateVelocity(Time.fixedDeltaTime);

            CheckHangCorrection();
            _UpdateCameraSpotFrequency += 1;
            if (_UpdateCameraSpotFrequency >= UpdateCameraSpotFrequency)
            {
                UpdateCameraSpot();
                _UpdateCameraSpotFrequency = 0;
            }

            CheckObstructed();
        }
        /// <summary>
        /// Sets the camera spot's height from the floor under the player. A height saved in
        /// KeepOnFloorPoint takes priority, and Vector3.zero in floorPoint means no floor was
        /// found.
        /// </summary>
        public void UpdateCameraSpot()
        {
            var lastFloorPoint = floorPoint;
            var floorBefores = this.GetExtraActionMap(TPlayerActionType.KeepOnFloorPoint);
            var distance = 20f;
            // The ray starts above the head. With size.y 1.25, that is 0.75 above the pivot and
            // 0.1 to the left, and it reaches 20 units down.
            Vector3 rayOrigin = transform.position + Vector3.up * capsuleCollider2d.size.y / 2 * 1.2f + CameraSpotRayOriginOffset;
            var hit = Physics2D.Raycast(rayOrigin, Vector3.down, distance, (int)TBlockUtility.FloorLayer);
            if (!hit)
            {
                if (TinyGameManager.debug)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin + Vector3.down * distance * 1.1f, Color.red, 0.05f);
                }
                // On losing the floor below, the last floor point is kept for 1.5 s as
                // KeepOnFloorPoint, unless one already exists.
                if (floorPoint != Vector3.zero)
                {
                    if (!this.ExtraActionMapExist(TPlayerActionType.KeepOnFloorPoint))
                    {
                        this.ExtraActionMapAdd(TPlayerActionType.KeepOnFloorPoint, 1.5f).tActionEvent = new TActionEvent { vector3Value = floorPoint };
                    }
                }
                floorPoint = Vector3.zero;
            }
            else
            {
                if (TinyGameManager.debug)
                {
                    Debug.DrawLine(rayOrigin, hit.point, Color.green, 0.05f);
                }
                // A stored KeepOnFloorPoint overrides the fresh hit, so the camera height stays on
                // the remembered ground.
                if (floorBefores != null && floorBefores.tActionEvent != null)
                {
                    floorPoint = floorBefores.tActionEvent.vector3Value;
                }
                else
                {
                    floorPoint = hit.point;
                }
                lastFloorObject = hit.collider.gameObject.GetInstanceID();
            }
            if (floorBefores != null && floorBefores.tActionEvent != null)
            {
                lastFloorPoint = floorBefores.tActionEvent.vector3Value;
            }
            // Falls back to the player's position when no floor point is known.
            if (lastFloorPoint == Vector3.zero)
            {
                lastFloorPoint = transform.position;
            }
            Vector3 targetPoint = transform.position;
            var p = TinyGameManager.instance.cameraSpot.position;
            if (targetPoint.x < p.x)
            {
                targetPoint.x = p.x;
            }
            targetPoint.y = lastFloorPoint.y;

            //悬挂时计算更新的position，防止敌人和玩家上下晃动太严重
            //1.敌人消失，上浮距离
            //2.玩家上浮距离

            if (transform.position.y < lastFloorPoint.y)
            {
                if (floorBefores == null)
                {
                    //悬挂 敌人消失
                    targetPoint.y -= (lastFloorPoint.y - transform.position.y) * TinyGameManager.instance.hangingCameraSpotYFactor;
                }
                else
                {
                    if (hit)
                    {
                        targetPoint.y = transform.position.y;
                    }
                }
            }
            // Only the y of CameraSpotOffset is set here. Its x is advanced by UpdateVelocity.
            CameraSpotOffset.y = targetPoint.y;
            TinyGameManager.instance.cameraSpot.position = CameraSpotOffset;
        }


        /// <summary>
        /// Runs every fixed step, so the collider shape switches on the first and last dash steps
        /// and mirrors with gravity.
        /// </summary>
        public void CheckColliderSpec()
        {
            if (IsDashing())
            {
                capsuleCollider2d.offset = dashColliderOffset * GetGravitySign();
                capsuleCollider2d.size = dashColliderSize;
            }
            else
            {
                capsuleCollider2d.offset = colliderOffet * GetGravitySign();
                capsuleCollider2d.size = colliderSize;
            }
        }
        /// <summary>
        /// Keeps the animator's jump count in step. Direct writes to jumpCounter, as in DOHang,
        /// bypass it.
        /// </summary>
        public void SetJumpCount(int value)
        {
            jumpCounter = value;
            Animator_SetInt(TEntityDefine.ANIME_HASH_JUMP_COUNT, jumpCounter);
        }
        public bool m_lastCanUp;

        /// <summary>
        /// Edge detector: calls OnCanUpChange only when the CanUp result differs from the last
        /// stored value.
        /// </summary>
        public void CheckCanUp()
        {
            var nowCanUp = CanHang() && IsHanging();
            if (m_lastCanUp == nowCanUp)
            {
                return;
            }
            m_lastCanUp = nowCanUp;
            OnCanUpChange();
        }
        public System.Action<bool> onCanUpChange;
        public void OnCanUpChange()
        {
            if (onCanUpChange == null) return;

            try
            {
                onCanUpChange(m_lastCanUp);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
        public bool CanUp()
        {
            return CanHang() && IsHanging();
        }
        public System.Action onFallBegin;
        /// <summary>
        /// Fires once per arming. With no listener the trigger stays armed, and
        /// ResetFallBeginTrigger re-arms it after a fire.
        /// </summary>
        public void OnFallBegin()
        {
            if (onFallBegin == null)
                return;
            if (!m_fallBeginTrigger)
                return;

            m_fallBeginTrigger = false;
            try
            {
                onFallBegin();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }

        }
        public bool m_fallBeginTrigger = true;
        public void ResetFallBeginTrigger()
        {
            m_fallBeginTrigger = true;
        }

        public System.Action onTweeningPosYBegin;
        /// <summary>
        /// Same one-shot pattern as OnFallBegin. Nothing in this class calls it, so firing depends
        /// on outside callers.
        /// </summary>
        public void OnTweeningPosYBegin()
        {
            if (onTweeningPosYBegin == null)
                return;
            if (!m_beginTweeningPosYTrigger)
                return;

            m_beginTweeningPosYTrigger = false;
            try
            {
                onTweeningPosYBegin();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }

        }
        public bool m_beginTweeningPosYTrigger = true;
        public void ResetBeginTweeningPosYTrigger()
        {
            m_beginTweeningPosYTrigger = true;
        }
        /// <summary>
        /// Target for the camera spot. Vector3.zero means uninitialised, and UpdateVelocity
        /// replaces it with the player's position.
        /// </summary>
        public Vector3 CameraSpotOffset = Vector3.zero;
        public float TraceCameraSpotFactor = 0.8f;
        /// <summary>
        /// Lag distance at which the catch-up boost in UpdateVelocity reaches its maximum.
        /// </summary>
        public float TraceCameraSpotMaxRange = 5;
        /// <summary>
        /// True while the player is on the underside of a floor with inverted gravity. Read by
        /// GetGravitySign and UpdateModelFlip.
        /// </summary>
        bool m_hanging;

        /// <summary>
        /// Sums running along floorRight, timed extra velocities, fading dash force and gravity.
        /// Flat ground, grounded, with no extras: (3,0) + (0,-0.3) = (3,-0.3).
        /// </summary>
        public Vector2 GetExpectVelocity(float deltaTimeForUpdate = 0)
        {
            Vector2 extendVelocityExceptJump = this.UpdateExtraVelocity(deltaTimeForUpdate);
            Vector2 v_gravity = GetGravityValue();
            Vector2 expectVelocity = (Vector2)(runningFactor * runningSpeedMagnitude * floorRight) + extendVelocityExceptJump + dashForce * dashCounterNormalize + v_gravity;
            return expectVelocity;
        }

        /// <summary>
        /// Gravity points into the floor along -floorUp, flipped while hanging. It drops to 10%
        /// when grounded and not against a wall: magnitude 3 becomes 0.3.
        /// </summary>
        public Vector2 GetGravityValue()
        {

            var v_gravity = -floorUp * gravity.magnitude * GetGravitySign();
            if (!IsObstructed && IsGrounded())
                v_gravity *= 0.1f;

            return v_gravity;
        }

        /// <summary>
        /// Extra actions advance first, so a running flip lerp has moved y before the velocity is
        /// computed.
        /// </summary>
        public void UpdateVelocity(float deltaTime)
        {
            this.UpdateExtraAction(deltaTime);
            Vector2 expectVelocity = GetExpectVelocity(deltaTime);
            Vector2 multilpleVelocity = Vector2.one;
            if (CameraSpotOffset == Vector3.zero)
            {
                CameraSpotOffset = transform.position;
            }
            // The camera offset advances by the planned horizontal travel. Multiplying by
            // Vector2.up zeroes it when horizontal motion is off.
            Vector3 moveOffset = Vector3.right * expectVelocity.x * deltaTime;
            if (!simulatedX)
            {
                moveOffset = (Vector3)((Vector2)moveOffset * Vector2.up);
            }
            CameraSpotOffset += moveOffset;
            // Catch-up boost: the lag of the player behind the camera spot, clamped to 0..max,
            // raises x velocity by lag/max. With max 5, a lag of 2.5 gives ×1.5, a lag of 5 or
            // more gives ×2, and a player ahead gives ×1.
            float v = TinyGameManager.instance.cameraSpot.position.x - transform.position.x;
            v = Mathf.Clamp(v, 0, TraceCameraSpotMaxRange);
            multilpleVelocity += Vector2.right * v / TraceCameraSpotMaxRange;
            rig.velocity = expectVelocity * multilpleVelocity;
            // Vertical velocity is zeroed during a flip or without Y simulation. Horizontal
            // velocity is zeroed against a wall or without X simulation.
            if (!simulatedY || m_isTweeningPosY)
            {
                rig.velocity *= Vector2.right;
            }
            if (!simulatedX || IsObstructed)
            {
                rig.velocity *= Vector2.up;
            }
        }

        /// <summary>
        /// Only runs while truly touching floors, ignoring the KeepOnFloor grace. Two rays as long
        /// as the collider's width go right: one from the top edge and one 30% of the height below
        /// center. A hit blocks only if it belongs to a touched floor and its normal is within 15°
        /// of facing left.
        /// </summary>
        public bool CheckObstructed()
        {
            if (!RealOnFloor) return false;
            float raySize = capsuleCollider2d.size.x;
            Vector2 rayOrigin = Vector2.zero;
            rayOrigin = new Vector2(transform.position.x, transform.position.y + capsuleCollider2d.size.y / 2) + capsuleCollider2d.offset;
            var hit = Physics2D.Raycast(rayOrigin, Vector3.right, raySize, (int)TBlockUtility.FloorLayer);
            if (!hit)
            {
                if (TinyGameManager.debug)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin + (Vector2)Vector3.right * raySize, Color.red, 0.05f);
                }
                obstructColliderID = 0;
            }
            else
            {
                if (TinyGameManager.debug)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin + (Vector2)Vector3.right * raySize, Color.green, 0.05f);
                }
                var id = hit.collider.gameObject.GetInstanceID();
                var angle = Vector2.Angle(hit.normal, (Vector2)Vector3.right * -1);
                if (ExistStayingFloor(id) && angle < 15f)
                {
                    obstructColliderID = id;
                    return true;
                }
            }

            rayOrigin = new Vector2(transform.position.x, transform.position.y - capsuleCollider2d.size.y / 2 * 0.6f) + capsuleCollider2d.offset;
            hit = Physics2D.Raycast(rayOrigin, Vector3.right, raySize, (int)TBlockUtility.FloorLayer);
            if (!hit)
            {
                if (TinyGameManager.debug)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin + (Vector2)Vector3.right * raySize, Color.red, 0.05f);
                }
                obstructColliderID = 0;
            }
            else
            {
                if (TinyGameManager.debug)
                {
                    Debug.DrawLine(rayOrigin, rayOrigin + (Vector2)Vector3.right * raySize, Color.green, 0.05f);
                }
                var id = hit.collider.gameObject.GetInstanceID();
                var angle = Vector2.Angle(hit.normal, (Vector2)Vector3.right * -1);
                if (ExistStayingFloor(id) && angle < 15f)
                {
                    obstructColliderID = id;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// While hanging and not flipping, flips back up if the current floor hit is a solid,
        /// non-edge collider above the player's position.
        /// </summary>
        public void CheckHangCorrection()
        {
            if (m_isTweeningPosY) return;
            if (m_hanging)
            {
                var hit = GetCurrentFloorHit();
                if (hit.collider
                && hit.collider.isTrigger == false)
                {
                    bool flag = false;

                    if (!(hit.collider is EdgeCollider2D))
                    {
                        if (hit.point.y > transform.position.y)
                        {
                            flag = true;
                        }
                    }

                    if (flag)
                    {
                        DOHang();
                    }
                }
            }

        }
        public float GetGravitySign()
        {
            if (!m_hanging)
                return 1f;
            else return -1f;
        }

        /// <summary>
        /// Toggles between standing on and hanging under the current floor, and returns false when
        /// there is no floor hit. The goal sits 0.575 collider heights from the hit point. With
        /// size.y 1.25 and a hit at y 0, hanging goes to -0.71875 and standing to +0.71875.
        /// </summary>
        public bool DOHang(bool immediately = false)
        {
            var hit = GetCurrentFloorHit();
            if (!hit) return false;
            this.ExtendVelocityMapRemove(TEntityDefine.KD_JUMP);

            this.ExtraActionMapRemove(TPlayerActionType.TweeningPosY, true);
            float goalY = hit.point.y - capsuleCollider2d.size.y * 1.15f * 0.5f;
            if (m_hanging)
            {
                goalY = hit.point.y + capsuleCollider2d.size.y * 1.15f * 0.5f;
            }

            // m_hanging flips now, so gravity sign and collider offset change at once. The sprite
            // flip waits for the tween's completion.
            m_isTweeningPosY = true;
            if (m_hanging)
            {
                jumpCounter = 0;
            }
            else
            {
                fallCounter = 0;
            }
            m_hanging = !m_hanging;


            // The immediate path always places the player on top, clears every flip state and
            // snaps y without a tween.
            if (immediately)
            {
                goalY = hit.point.y + capsuleCollider2d.size.y * 1.15f * 0.5f;
                SetAsDefaultColliderMask();
                Animator_SetInt(TEntityDefine.ANIME_HASH_JUMP_STATE, 0);
                Animator_SetInt(TEntityDefine.ANIME_HASH_JUMP_INT_VALUE, 0);
                SetJumpCount(0);

                fallCounter = 0;
                m_isTweeningPosY = false;
                m_hanging = false;
                UpdateModelFlip();

                var pos = transform.position;
                pos.y = goalY;
                transform.position = pos;
                return true;
            }

            SetAsTranslateColliderMask();
            // KeepOnFloor covers the tween plus five fixed steps, so the player stays grounded
            // during the move. OnActionControlUpdate lerps y toward goalY.
            this.ExtraActionMapAdd(TPlayerActionType.KeepOnFloor, tweeningPosYDuration + TinyGameManager.instance.fixedDeltaTime * 5f, true);
            var extraA = this.ExtraActionMapAdd(TPlayerActionType.TweeningPosY, tweeningPosYDuration);
            var tActionEvent = new TActionEvent { floatValue = goalY };
            extraA.tActionEvent = tActionEvent;
            // On completion the collider turns solid again, the model mirrors and a 10% gravity
            // pull with the new sign presses the player onto the surface.
            extraA.onComplete = () =>
            {
                SetAsDefaultColliderMask();
                m_isTweeningPosY = false;
                UpdateModelFlip();

                this.ExtraVelocityMapAdd(TEntityDefine.KD_TINYGRAVITY, GetGravitySign() * gravity * 0.1f, TinyGameManager.instance.fixedDeltaTime * 5f);
            };
            return true;
        }
        /// <summary>
        /// Aborts a flip and always leaves the player on the non-hanging side, unmirrored.
        /// </summary>
        public void ClearTweenerPosY()
        {
            this.ExtraActionMapRemove(TPlayerActionType.TweeningPosY, true);

            SetAsDefaultColliderMask();
            m_isTweeningPosY = false;
            m_hanging = false;
            UpdateModelFlip();
        }

        Vector3 m_InverseYV3 = new Vector3(1, -1, 1);
        Vector3 m_NormalYV3 = new Vector3(1, 1, 1);
        /// <summary>
        /// Mirrors the sprite and the model root's position and scale in y, relative to their
        /// stored originals.
        /// </summary>
        public void UpdateModelFlip()
        {
            spriteRenderer.flipY = m_hanging;
            if (ModelRoot)
            {
                ModelRoot.localPosition = Vector3.Scale(modelRoot_localPosition, m_hanging ? m_InverseYV3 : m_NormalYV3);
                ModelRoot.localScale = Vector3.Scale(modelRoot_localScale, m_hanging ? m_InverseYV3 : m_NormalYV3);
            }

        }


        /// <summary>
        /// Dashing needs the player grounded, including the KeepOnFloor grace, and not already
        /// dashing.
        /// </summary>
        public bool CanDash()
        {
            return !IsJumping() && !IsDashing();
        }

        public bool IsDashing()
        {
            return dashCounter > 0;
        }

        public void StopDash()
        {
            dashCounter = 0;
        }

        public bool IsJumping()
        {
            return !IsGrounded();
        }

        public bool CanJump()
        {
            return jumpCounter < jumpableTimes && !IsHanging();
        }
        /// <summary>
        /// Airborne, with flips left and no flip in progress.
        /// </summary>
        public bool CanManualFall()
        {
            return IsJumping() && fallCounter < fallableTime && !m_isTweeningPosY;
        }

        public bool CanHang()
        {
            return IsGrounded() && IsEdgeCollider2DGround();
        }
        /// <summary>
        /// Uses an exact type match on the current floor collider. With no floor it returns false.
        /// </summary>
        public bool IsEdgeCollider2DGround()
        {
            var currentFloor = GetCurrentFloorCollider();
            return currentFloor != null && currentFloor.GetType() == typeof(EdgeCollider2D);
        }

        public System.Action<bool> onCurrentFloorColliderChange;
        [HideInInspector]
        public bool m_lastFloorColliderIsEdge;
        /// <summary>
        /// Fires onCurrentFloorColliderChange only when the floor object's ID changes, using -1 for
        /// none. The edge flag is also updated only then.
        /// </summary>
        public void CheckCurrentFloorColliderChange()
        {
            var currentFloor = GetCurrentFloorCollider();
            var isEdge = currentFloor != null && currentFloor.GetType() == typeof(EdgeCollider2D);
            var id = currentFloor == null ? -1 : currentFloor.gameObject.GetInstanceID();
            if (lastFloorCollider2D != id)
            {
                m_lastFloorColliderIsEdge = isEdge;
                lastFloorCollider2D = id;

                if (onCurrentFloorColliderChange != null)
                {
                    try
                    {
                        onCurrentFloorColliderChange(lastFloorColliderIsEdge);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }

                }
            }
        }
        public bool IsObstructed
        {
            get
            {
                return obstructColliderID != 0;
            }
        }
        public bool lastFloorColliderIsEdge
        {
            get
            {
                return m_lastFloorColliderIsEdge;
            }
        }

        public bool IsHanging()
        {
            return m_hanging;
        }
        public bool IsGrounded()
        {
            return OnFloor;
        }
        /// <summary>
        /// Includes the KeepOnFloor grace, so it stays true briefly after walking off or during a
        /// flip.
        /// </summary>
        public bool OnFloor
        {
            get
            {
                return (StayingFloors != null && StayingFloors.Count > 0)
                    || this.ExtraActionMapExist(TPlayerActionType.KeepOnFloor);
            }
        }
        /// <summary>
        /// Counts only real floor contacts.
        /// </summary>
        public bool RealOnFloor
        {
            get
            {
                return (StayingFloors != null && StayingFloors.Count > 0);
            }
        }

        public System.Action<bool> onGroundedChange;
        /// <summary>
        /// Called on every add and remove, even when the grounded state did not change.
        /// </summary>
        public void OnGroundedChange()
        {
            if (onGroundedChange != null)
            {
                try
                {

                    onGroundedChange(OnFloor);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }

            }
        }
        //通知玩家已经站立
        public void AddStayingFloor(int instanceId)
        {
            if (StayingFloors == null)
            {
                StayingFloors = new List<int>();
            }
            // Duplicate IDs are ignored, but listeners are still notified.
            if (!StayingFloors.Contains(instanceId))
            {
                StayingFloors.Add(instanceId);
                m_lastStayingFloorID = instanceId;
            }
            OnGroundedChange();
        }
        public void RemoveStayingFloor(int instanceId)
        {
            if (StayingFloors == null)
            {
                StayingFloors = new List<int>();
            }
            if (StayingFloors.Contains(instanceId))
            {
                StayingFloors.Remove(instanceId);
            }

            OnGroundedChange();
        }
        public bool ExistStayingFloor(int instanceId)
        {
            if (StayingFloors == null)
            {
                StayingFloors = new List<int>();
            }
            return StayingFloors.Contains(instanceId);
        }
        public void ClearStayingFloor()
        {
            if (StayingFloors == null)
            {
                StayingFloors = new List<int>();
            }
            StayingFloors.Clear();
        }

        /// <summary>
        /// Casts from 100 units above the player down 110 units, from y+100 to y-10. The first
        /// floor hit is used, so a surface above the player can win. A miss leaves the previous
        /// normal in place.
        /// </summary>
        public bool CheckStayingFloor(ref Vector3 _floorUp)
        {
            float raySize = 100;
            var hit = Physics2D.Raycast(transform.position + Vector3.up * raySize,
                Vector3.down, raySize * 1.1f, (int)TBlockUtility.FloorLayer);

            if (hit)
            {
                _floorUp = hit.normal;
                lastFloorObject = hit.collider.gameObject.GetInstanceID();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The distance is positive when the player is above the hit surface, and -9999 when
        /// nothing is hit.
        /// </summary>
        public bool CheckStayingFloorAndDistance(out float distance)
        {
            float raySize = 100;
            var hit = Physics2D.Raycast(transform.position + Vector3.up * raySize,
                Vector3.down, raySize * 1.1f, (int)TBlockUtility.FloorLayer);
            distance = -9999;
            if (hit)
            {
                floorUp = hit.normal;
                distance = transform.position.y - hit.point.y;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Removes every floor of the destroyed block from the grounding list.
        /// </summary>
        public override void OnDestroyBlock(Transform block)
        {
            var floors = TBlockUtility.GetFloor(block);
            foreach (var item in floors)
            {
                if (item)
                    RemoveStayingFloor(item.GetInstanceID());
            }
        }
        public AfterImageEffects spriteGhostCreator;
        /// <summary>
        /// Finds the AfterImageEffects component, or adds one if there is none. Init runs only when
        /// enabling.
        /// </summary>
        public void GhostSwitch(bool enabled)
        {
            if (spriteGhostCreator == null)
            {
                spriteGhostCreator = gameObject.GetComponent<AfterImageEffects>();
            }
            if (spriteGhostCreator == null)
            {
                spriteGhostCreator = gameObject.AddComponent<AfterImageEffects>();
            }
            if (enabled)
            {
                spriteGhostCreator.Init();
            }
            spriteGhostCreator._OpenAfterImage = enabled;
        }

        public System.Action<ExtraAction> onActionControlBegin;
        public System.Action<ExtraAction> onActionControlUpdate;
        public System.Action<ExtraAction> onActionControlComplete;
        public System.Action<ExtraAction> onActionControlRemove;
        /// <summary>
        /// Listeners run first. Then CreateGhost turns on after-images, and AddForce becomes a
        /// timed extra velocity keyed by the action name with the event's force, duration and damp.
        /// </summary>
        public void OnActionControlBegin(ExtraAction extraAction)
        {
            if (onActionControlBegin != null)
            {
                try
                {
                    onActionControlBegin(extraAction);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }

            }
            if (extraAction.actionType == TPlayerActionType.CreateGhost)
            {
                GhostSwitch(true);
            }
            else if (extraAction.actionType == TPlayerActionType.AddForce)
            {
                var tff = extraAction.tActionEvent;
                this.ExtraVelocityMapAdd(TPlayerActionType.AddForce.ToString(), tff.force, tff.duration, tff.damp, true);
            }
        }

        public void OnActionControlUpdate(ExtraAction extraAction)
        {
            if (onActionControlUpdate != null)
            {
                try
                {
                    onActionControlUpdate(extraAction);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }

            }
            if (TinyGameManager.instance == null)
            {
                return;
            }
            var tActionEvent = extraAction.tActionEvent;
            // Attracts every attractable, idle TTriggerEntity in active platform blocks that lies
            // within the event's distance.
            if (extraAction.actionType == TPlayerActionType.TranslateEntity)
            {
                if (tActionEvent != null)
                {
                    if (TinyGameManager.instance.platformBlockRoots == null) return;
                    foreach (var platformBlockRoot in TinyGameManager.instance.platformBlockRoots)
                    {
                        if (platformBlockRoot == null) continue;
                        if (platformBlockRoot.ActiveBlocks == null) continue;
                        foreach (var platformBlock in platformBlockRoot.ActiveBlocks)
                        {
                            if (platformBlock == null) continue;
                            if (platformBlock.entitys == null) continue;
                            foreach (var entity in platformBlock.entitys)
                            {
                                var te = entity as TTriggerEntity;
                                if (entity != null && te != null)
                                {
                                    if (te.attractable && !te.attracting && te.distanceFromPlayer <= tActionEvent.attractBonusDistance)
                                    {
                                        te.DOAttract(tActionEvent.attractBonusSmoothness);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (extraAction.actionType == TPlayerActionType.TweeningPosY)
            {
                if (tActionEvent != null)
                {
                    var pos = transform.position;
                    // Lerps from the current y, not the start, so each step covers the fraction 1
                    // - counterNormalize of the remaining gap. At counterNormalize 0.75 it covers
                    // a quarter of what is left.
                    pos.y = Mathf.Lerp(pos.y, tActionEvent.floatValue, 1 - extraAction.counterNormalize);
                    transform.position = pos;
                }

            }
        }

        public void OnActionControlComplete(ExtraAction extraAction)
        {
            if (onActionControlComplete != null)
            {
                try
                {
                    onActionControlComplete(extraAction);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }

            }
            // Ending the CreateGhost action turns the after-image effect off.
            if (extraAction.actionType == TPlayerActionType.CreateGhost)
            {
                GhostSwitch(false);
            }
        }

        public void OnActionControlRemove(ExtraAction extraAction)
        {
            if (onActionControlRemove != null)
            {
                try
                {
                    onActionControlRemove(extraAction);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
        /// <summary>
        /// One-shot: it is skipped when checking is off or the game is initializing. Unlike
        /// OnFallBegin, the trigger is consumed even with no listener.
        /// </summary>
        public override void OnOutOfSight(OutOfSightType outOfSightType)
        {
            if (!TinyGameManager.checkPlayerOutOfSight)
            {
                return;
            }
            if (TinyGameManager.instance.IsState(GameState.Initialize))
                return;
            if (!m_outOfSightTrigger)
                return;
            m_outOfSightTrigger = false;
            if (onOutOfSight != null)
            {
                try
                {
                    onOutOfSight((int)outOfSightType);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
