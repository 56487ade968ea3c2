/*
 * Wraps a pooled scene object and lazily attaches helper agents to it for movement, motion, avatar
 * parts, animation, bounds, triggers, effects and body render effects, each built the first time
 * its property or getter method is used. InitByLua sets the name, type and combine ID and pushes
 * them into agents already built. Cached life, visibility, on-screen and state values are kept on
 * the entity so a trigger agent built later starts in step. Update ticks the existing agents each
 * frame. LuaReset resets agents for reuse, Dispose cleans and drops them, and CSClean disposes and
 * then returns the pooled objects.
 */
using UnityEngine;
using System.Collections.Generic;
using SelneRo.Mapfting;
using DG.Tweening;
using SelneRo;

namespace SelneRo.Scene
{
    /// <summary>
    /// 类型有person，monster，NPC
    /// </summary>
    public class GameEntity : BaseEntity
    {
        /// <summary>
        /// Agent fields stay null until first built; the lifecycle methods check each one for null
        /// before calling it.
        /// </summary>
        private EtMoveAgent m_moveAgent;
        private FTMotionsAgent m_motionAgent;
        private EtAnimAgent m_animAgent;
        private EtAutoJumpAgent m_autoJumpAgent;
        private ETBoundAgent m_bundAgent;
        private EtAvatarAnimAgent m_avatarAgent;
        private EtTriggerAgent m_triggerAgent;
        private EtReflectiveAgent m_reflectiveAgent;
        private EtDeadDissolveAgent m_deadDissolveAgent;
        private EtEffectAgent m_effectAgent;
        private EtGhostEyeAgent m_ghostEyeAgent;
        private EtStoneAgent m_stoneAgent;
        private EtConstraintAgent m_constraintAgent;
        /// <summary>
        /// Collider on the entity's own object that CorrectCollider finds and the Fix methods
        /// replace or reshape.
        /// </summary>
        private Collider mCollider;
        /// <summary>
        /// CorrectCollider resets these to 1.5 and 1, and the Fix methods then overwrite them with
        /// the part collider's size scaled by bodySize.
        /// </summary>
        public float boxRadius = 0.5f;
        public float boxHeight = 1f;
        /// <summary>
        /// Pooled child marker 3.5 units above the root; it is registered as the head bar bone and
        /// is also the camera point's rest position.
        /// </summary>
        private Transform head_temp;
        private Transform camera_pos;
        private string m_combineID;
        public string combineID
        {
            get
            {
                return m_combineID;
            }
        }
        /// <summary>
        /// Cached so that a trigger agent built later starts with the current life, visibility,
        /// on-screen state and state name.
        /// </summary>
        private bool blive;
        private bool visible;
        private bool inScnece;
        private string m_stateName;
        private GameObjectPool m_pool_empty;
        private GameObject avatarObj;
        public bool invalidAutoJump;
        /// <summary>
        /// Agents built before InitByLua copy this NONE value at creation, which is why InitByLua
        /// writes the real type into the agents already built.
        /// </summary>
        private int entityType = (int)EntityType.NONE;


        /// <summary>
        /// Takes the shell object from the empty pool under the key "EntityEmpty" and parents it
        /// under the map's entity parent; CSClean releases it under the same key.
        /// </summary>
        public GameEntity(string name)
        {
            m_pool_empty = GopManager.Instance.TryGet(GopManager.Empty);
            gameObject = m_pool_empty.Get("EntityEmpty", true);
            gameObject.SetActive(true);
            gameObject.name = name;

            mtransfrom = gameObject.GetComponent<Transform>();
            mtransfrom.SetParentOEx(MapFtingPro.instance.entityParent);

            head_temp = m_pool_empty.Get("Empty", true).transform;
            head_temp.gameObject.SetActive(true);
            head_temp.name = "Head_temp";
            head_temp.transform.SetParentOEx(mtransfrom);
            /// 角色头顶标记点
            head_temp.transform.LocalPositionEx(0, 3.5f, 0);
        }

        /// <summary>
        /// Starts the camera point at the head marker; TweenCameraPos reads camera_pos without a
        /// null check, so this must run first.
        /// </summary>
        public Transform CreateCameraPos()
        {
            camera_pos = m_pool_empty.Get("Empty", true).transform;
            camera_pos.gameObject.SetActive(true);
            camera_pos.name = "Camera_pos";
            camera_pos.transform.SetParentOEx(mtransfrom);
            camera_pos.transform.localPosition = head_temp.localPosition;
            return camera_pos;
        }
        /// <summary>
        /// With no target, the point eases back to the head marker in local space over time
        /// seconds; with a target, it moves in world space to the target's current position.
        /// </summary>
        public void TweenCameraPos(float time = 1f, Transform target = null)
        {
            if (target == null)
            {
                camera_pos.DOLocalMove(head_temp.localPosition, time);

            }
            else
            {
                camera_pos.DOMove(target.position, time);
            }
        }
        /// <summary>
        /// Must run after construction, and should run before agents that copy the type are first
        /// used.
        /// </summary>
        public void InitByLua(string sname, int eType, string combineid)
        {
            gameObject.name = sname;
            entityType = eType;
            m_combineID = combineid;
            // Registers the head marker under combineid; LuaReset and Dispose unregister it by the
            // same ID.
            EntityHeadBarBones.AddItem(m_combineID, head_temp);
            // Only the local player is marked in scene here; for other entities Update copies the
            // flag from the bound agent each frame.
            if (eType == (int)EntityType.LOCAL_PLAYER)
            {
                inScnece = true;
            }
            #region code
            if (m_moveAgent != null)
            {
                m_moveAgent.entityType = eType;
            }
            if (m_avatarAgent != null)
            {
                m_avatarAgent.entityType = eType;
                m_avatarAgent.entityName = sname;
                m_avatarAgent.m_combineID = combineid;
            }
            if (m_autoJumpAgent != null)
            {
                m_autoJumpAgent.entityType = eType;
            }
            if (m_bundAgent != null)
            {
                m_bundAgent.entityType = eType;
            }
            // The type is assigned above before this access, so the getter picks the local-player
            // trigger class when it builds the agent here; from this point the trigger agent
            // exists.
            triggerAgent.combineID = combineid;
            triggerAgent.entityType = eType;
            #endregion
        }
        public Transform transfrom
        {
            get
            {
                return mtransfrom;
            }
        }
        /// <summary>
        /// 动作
        /// </summary>
        public FTMotionsAgent motionAgent
        {
            get
            {
                // Built once around the root transform and kept until Dispose.
                if (m_motionAgent == null)
                {
                    m_motionAgent = new FTMotionsAgent(mtransfrom);
                }
                return m_motionAgent;
            }
        }
        /// <summary>
        /// 父类使用了移动接口
        /// </summary>
        public EtMoveAgent moveAgent
        {
            get
            {
                // Copies the entity type only at creation; InitByLua updates it afterwards.
                if (m_moveAgent == null)
                {
                    m_moveAgent = new EtMoveAgent(this.gameObject);
                    m_moveAgent.entityType = entityType;
                }
                return m_moveAgent;
            }
        }
        /// <summary>
        /// Builds the auto-jump agent on the shared move agent, creating that agent too if needed;
        /// each call replaces both callbacks, so passing no autoJumpFun clears the second one.
        /// </summary>
        public EtAutoJumpAgent GetSkipAgent(ActionX<string> lanuchFun, ActionX<int> autoJumpFun = null)
        {
            if (m_autoJumpAgent == null)
            {
                m_autoJumpAgent = new EtAutoJumpAgent(mtransfrom, moveAgent);
            }
            m_autoJumpAgent.entityType = entityType;
            m_autoJumpAgent.LaunghJump = lanuchFun;
            m_autoJumpAgent.LaunghJump2 = autoJumpFun;
            return m_autoJumpAgent;
        }
        /// <summary>
        /// Reads the avatar and move agent fields directly rather than through their properties, so
        /// both agents must already exist and the body part must be loaded.
        /// </summary>
        public CharacterController CreatBodyCharacterCtrl()
        {
            var go = m_avatarAgent.GetPart(XAvatarPartType.TYPE_BODY).transformSkeleton.gameObject;
            return m_moveAgent.CreatCharacterCtrl(go);
        }
        /// <summary>
        /// 动画处理
        /// </summary>
        public EtAnimAgent aimAgent
        {
            get
            {
                // Reading this also builds the avatar agent; it returns null while no body part is
                // loaded.
                var bodyPart = avatarAgent.GetPart(XAvatarPartType.TYPE_BODY);
                if (bodyPart == null) return null;
                Transform skeleton = bodyPart.transformSkeleton;
                // Bound once to the body skeleton's object; ChangeBodyModel and SwitchAvatar drop
                // it so that the next read binds to the new skeleton.
                if (m_animAgent == null && skeleton != null)
                {
                    m_animAgent = new EtAnimAgent();
                    m_animAgent.InitAnimator(skeleton.gameObject);
                }
                return m_animAgent;
            }
        }
        /// <summary>
        /// 换装
        /// </summary>
        public EtAvatarAnimAgent avatarAgent
        {
            get
            {
                if (m_avatarAgent == null)
                {
                    // Builds a pooled "AVATAR" child under the root to hold the parts; CSClean
                    // returns it to the pool.
                    avatarObj = m_pool_empty.Get(GopManager.Empty, true);
                    avatarObj.SetActive(true);
                    avatarObj.name = "AVATAR";
                    Transform avatarTransform = avatarObj.transform;
                    avatarTransform.SetParentOEx(mtransfrom);
                    // Uses the entity type as it stands at this moment.
                    m_avatarAgent = new EtAvatarAnimAgent(avatarTransform, entityType);
                    m_avatarAgent.entityName = gameObject.name;
                }
                return m_avatarAgent;
            }

        }
        /// <summary>
        /// 包围盒
        /// </summary>
        public ETBoundAgent bundAgent
        {
            get
            {
                if (m_bundAgent == null)
                {
                    // Takes the entity type at creation; InitByLua updates it later.
                    m_bundAgent = new ETBoundAgent(mtransfrom, entityType);
                }
                return m_bundAgent;
            }

        }
        public EtReflectiveAgent reflectiveAgent
        {
            get
            {
                XAvatarPart xpart = avatarAgent.GetPart(XAvatarPartType.TYPE_BODY);
                // The agent is built only once the body part has a skinned mesh renderer, so the
                // property returns null until then.
                if (xpart != null && xpart.skinnedMeshRenderer && m_reflectiveAgent == null)
                {
                    m_reflectiveAgent = new EtReflectiveAgent();
                }
                if (m_reflectiveAgent != null)
                {
                    // The renderer is reassigned on every read so the agent follows the current
                    // body mesh after a model change.
                    m_reflectiveAgent.renderer = xpart.skinnedMeshRenderer;
                }
                return m_reflectiveAgent;
            }

        }
        public EtDeadDissolveAgent deadDissolveAgent
        {
            get
            {
                XAvatarPart xpart = avatarAgent.GetPart(XAvatarPartType.TYPE_BODY);
                // Same rule as the reflective agent: built only once a skinned body mesh exists,
                // then rebound to that mesh on each read.
                if (xpart != null && xpart.skinnedMeshRenderer && m_deadDissolveAgent == null)
                {
                    m_deadDissolveAgent = new EtDeadDissolveAgent();
                }
                if (m_deadDissolveAgent != null)
                {
                    m_deadDissolveAgent.renderer = xpart.skinnedMeshRenderer;
                }
                return m_deadDissolveAgent;
            }

        }
        public EtGhostEyeAgent ghostEyeAgent
        {
            get
            {
                XAvatarPart xpart = avatarAgent.GetPart(XAvatarPartType.TYPE_BODY);
                // Same build-once, rebind-on-read pattern against the body's skinned mesh
                // renderer.
                if (xpart != null && xpart.skinnedMeshRenderer && m_ghostEyeAgent == null)
                {
                    m_ghostEyeAgent = new EtGhostEyeAgent();
                }
                if (m_ghostEyeAgent != null)
                {
                    m_ghostEyeAgent.renderer = xpart.skinnedMeshRenderer;
                }
                return m_ghostEyeAgent;
            }

        }
        public EtStoneAgent stoneAgent
        {
            get
            {
                XAvatarPart xpart = avatarAgent.GetPart(XAvatarPartType.TYPE_BODY);
                // Same pattern again; ChangeBodyModel does not drop this agent.
                if (xpart != null && xpart.skinnedMeshRenderer && m_stoneAgent == null)
                {
                    m_stoneAgent = new EtStoneAgent();
                }
                if (m_stoneAgent != null)
                {
                    m_stoneAgent.renderer = xpart.skinnedMeshRenderer;
                }
                return m_stoneAgent;
            }

        }
        public EtConstraintAgent constraintAgent
        {
            get
            {
                // Looks up the component on every read and adds one if it is missing, so the field
                // always reflects the attached component.
                m_constraintAgent = this.gameObject.GetComponent<EtConstraintAgent>();
                if (m_constraintAgent == null)
                {
                    m_constraintAgent = this.gameObject.AddComponent<EtConstraintAgent>();
                }
                return m_constraintAgent;
            }
        }
        public EtTriggerAgent triggerAgent
        {
            get
            {
                if (m_triggerAgent == null)
                {
                    // The class is chosen only on first access, so entityType must already be set;
                    // only the local player's agent is wired to OnColliderEnter.
                    if (entityType == (int)EntityType.LOCAL_PLAYER)
                    {
                        m_triggerAgent = this.gameObject.GetComponent<LocalEtTriggerAgent>();
                        if (m_triggerAgent == null)
                        {
                            m_triggerAgent = this.gameObject.AddComponent<LocalEtTriggerAgent>();
                        }
                        m_triggerAgent.GetTriggerEnter += OnColliderEnter;

                    }
                    else
                    {
                        m_triggerAgent = this.gameObject.GetComponent<EtTriggerAgent>();
                        if (m_triggerAgent == null)
                        {
                            m_triggerAgent = this.gameObject.AddComponent<EtTriggerAgent>();
                        }
                    }
                    // Seeds the new agent with the cached state collected before it existed.
                    m_triggerAgent.live = blive;
                    m_triggerAgent.visible = visible;
                    m_triggerAgent.inScnece = inScnece;
                    m_triggerAgent.stateName = m_stateName;
                }
                return m_triggerAgent;
            }

        }
        /// <summary>
        /// 特效
        /// </summary>
        public EtEffectAgent effectAgent
        {
            get
            {
                if (m_effectAgent == null)
                {
                    m_effectAgent = new EtEffectAgent(mtransfrom);
                }
                return m_effectAgent;
            }

        }
        private void OnColliderEnter(Collider other)
        {
            // Forwards collider contacts to auto-jump only for the local player, only while
            // auto-jump exists and has not been disabled through invalidAutoJump.
            if (m_autoJumpAgent != null && !invalidAutoJump && entityType == (int)EntityType.LOCAL_PLAYER)
            {
                m_autoJumpAgent.OnColliderEnter(other);
            }
        }
        public static Dictionary<GameEntity, bool> g_total = new Dictionary<GameEntity, bool>();
        public string stateName
        {
            get
            {
                return m_stateName;
            }
            set
            {
                // Pushes the value into agents already built; a trigger agent built later reads it
                // from m_stateName.
                m_stateName = value;
                if (m_triggerAgent != null)
                {
                    m_triggerAgent.stateName = m_stateName;
                }
                if (m_avatarAgent != null)
                {
                    m_avatarAgent.stateName = m_stateName;
                }
            }
        }
        /// <summary>
        ///获取第一部分的动画机制. 兼容模型和骨骼动画
        /// </summary>
        public Animation GetPartAnimation(int type = 1)
        {
            // Prefers the skeleton's Animation over the mesh's; returns null when the part is
            // missing or has neither.
            XAvatarPart xapart = avatarAgent.GetPart(type);
            Animation anim = null;
            if (xapart != null)
            {
                if (xapart.transformSkeleton != null)
                {
                    anim = xapart.transformSkeleton.GetComponent<Animation>();
                }
                else if (xapart.transformMesh != null)
                {
                    anim = xapart.transformMesh.GetComponent<Animation>();
                }
            }
            return anim;
        }
        /// <summary>
        /// 清除动作接口资源,如果发生换装.
        /// </summary>
        public void AnimLoadClean()
        {
            if (m_animAgent != null)
            {
                // Resets the animation agent but keeps it, unlike ChangeBodyModel, which drops it.
                m_animAgent.Reset();
            }
        }
        /// <summary>
        /// Cleans and drops the agents bound to the old body so that their next property read
        /// rebuilds them on the new model.
        /// </summary>
        public void ChangeBodyModel()
        {
            if (m_animAgent != null)
            {
                m_animAgent.Clean();
            }
            m_animAgent = null;

            if (m_reflectiveAgent != null)
            {
                m_reflectiveAgent.Clean();
            }
            m_reflectiveAgent = null;

            if (m_deadDissolveAgent != null)
            {
                m_deadDissolveAgent.Clean();
            }
            m_deadDissolveAgent = null;
            if (m_ghostEyeAgent != null)
            {
                m_ghostEyeAgent.Clean();
            }
            m_ghostEyeAgent = null;
        }
        /// <summary>
        /// 外部控制的可见性
        /// </summary>
        public void SetVisiblely(bool bol, bool blimit)
        {
            // Reading avatarAgent and bundAgent here builds them if they are absent.
            avatarAgent.SetVisible(bol);
            visible = bol;//实时控制到物体表现行为
            if (m_triggerAgent != null)
            {
                m_triggerAgent.visible = bol;//控制到物体的死活
            }
            // The bounds limit is on only when the entity is hidden and blimit is set; every other
            // call turns it off.
            if (bol == false && blimit)
            {
                bundAgent.SetLimit(true);
            }
            else
            {
                bundAgent.SetLimit(false);
            }
        }
        public void SwitchAvatar(int num)
        {
            if (m_animAgent != null)
            {
                m_animAgent.Clean();
            }
            // Drops the animation agent before the model switch so that aimAgent rebinds to the
            // newly shown model's skeleton.
            m_animAgent = null;
            avatarAgent.ShowModel(num);
        }
        protected override void Update(float deltaTime, float time)
        {
            // Avatar and animation agents tick only on frames divisible by 5, such as frames 5, 10
            // and 15, while the other agents tick every frame.
            if (Time.frameCount % 5 == 0)
            {
                if (m_avatarAgent != null)
                {
                    m_avatarAgent.Update();
                }
                if (m_animAgent != null)
                {
                    m_animAgent.Update();
                }
            }
            if (m_bundAgent != null)
            {
                // Bounds are updated only for entity types numerically above LOCAL_PLAYER.
                if (entityType > (int)EntityType.LOCAL_PLAYER)
                {
                    m_bundAgent.Update();
                }
                if (m_triggerAgent != null)
                {
                    // Keeps the trigger agent's on-screen flag in step with the bound agent's
                    // result each frame.
                    m_triggerAgent.inScnece = m_bundAgent.m_inScreen;
                }
            }
            if (m_moveAgent != null)
            {
                m_moveAgent.Update(deltaTime, time);
            }
            if (m_reflectiveAgent != null)
            {
                m_reflectiveAgent.Update(deltaTime, time);
            }
            if (m_deadDissolveAgent != null)
            {
                m_deadDissolveAgent.Update(deltaTime, time);
            }
            if (m_effectAgent != null)
            {
                m_effectAgent.Update();
            }
            // The trigger agent is ticked only while its trigger flag is set.
            if (m_triggerAgent != null && m_triggerAgent.trigger)
            {
                m_triggerAgent.UpdateEx();
            }
            if (m_motionAgent != null)
            {
                m_motionAgent.Update(time, deltaTime);
            }
            if (m_autoJumpAgent != null)
            {
                m_autoJumpAgent.Update();
            }
        }
        public override void Dead()
        {
            base.Dead();
            // Writes to the trigger agent and the cache so that a trigger agent built later also
            // starts dead.
            if (m_triggerAgent != null) m_triggerAgent.live = false;
            blive = false;
        }

        public override void Live(bool lanuchUpdate = true)
        {
            base.Live(lanuchUpdate);
            // Writes to the trigger agent and the cache so that a trigger agent built later also
            // starts live.
            if (m_triggerAgent != null) m_triggerAgent.live = true;
            blive = true;
        }
        /// <summary>
        /// 重置属性
        /// </summary>
        public override void LuaReset()
        {
            // Keeps every agent for reuse and only resets its state; Dispose is the path that
            // discards agents.
            base.LuaReset();
            EntityHeadBarBones.RemoveItem(m_combineID);
            if (m_bundAgent != null)
            {
                m_bundAgent.Reset();
            }
            if (m_triggerAgent != null)
            {
                m_triggerAgent.Resetx();
            }
            if (m_autoJumpAgent != null)
            {
                m_autoJumpAgent.Reset();
            }
            if (m_moveAgent != null)
            {
                m_moveAgent.Reset();
            }
            if (m_motionAgent != null)
            {
                m_motionAgent.Reset();
            }
            if (m_effectAgent != null)
            {
                m_effectAgent.Reset();
            }
            //reset时关闭此效果
            if (m_reflectiveAgent != null)
            {
                m_reflectiveAgent.Reset();
            }
            if (m_deadDissolveAgent != null)
            {
                m_deadDissolveAgent.Reset();
            }
            if (m_ghostEyeAgent != null)
            {
                m_ghostEyeAgent.Reset();
            }
            if (m_animAgent != null)
            {
                m_animAgent.Reset();
            }
            if (m_avatarAgent != null)
            {
                m_avatarAgent.ResetEx();
            }
            if (m_constraintAgent != null)
            {
                m_constraintAgent.Resetx();
            }
        }
        public override void CSClean()
        {
            // Dispose runs first so that agents are cleaned while the pooled objects are still
            // attached.
            base.CSClean();
            this.Dispose();
            // Each object is released under the key it was taken with; after this the entity has
            // no game object and cannot be used.
            m_pool_empty.Release(this.gameObject, "EntityEmpty");
            m_pool_empty.Release(head_temp.gameObject, GopManager.Empty);
            if (camera_pos != null)
            {
                m_pool_empty.Release(camera_pos.gameObject, GopManager.Empty);
            }
            if (avatarObj != null)
            {
                m_pool_empty.Release(avatarObj, GopManager.Empty);
            }
            this.gameObject = null;
            this.mtransfrom = null;
            avatarObj = null;

        }

        public override void Dispose()
        {
            // Unregisters the head bar so that the ID no longer points at this entity's bone.
            base.Dispose();
            EntityHeadBarBones.RemoveItem(m_combineID);
            if (m_moveAgent != null)
            {
                m_moveAgent.Clean();
            }
            if (m_animAgent != null)
            {
                m_animAgent.Clean();
            }
            if (m_bundAgent != null)
            {
                m_bundAgent.Clean();
            }
            if (m_avatarAgent != null)
            {
                m_avatarAgent.Clean();
            }
            if (m_autoJumpAgent != null)
            {
                m_autoJumpAgent.Clean();
            }
            if (m_triggerAgent != null)
            {
                // Detaches the trigger callback before cleaning so that no contact reaches this
                // entity afterwards.
                m_triggerAgent.GetTriggerEnter = null;
                m_triggerAgent.Clean();
            }
            if (m_motionAgent != null)
            {
                m_motionAgent.Clean();
            }
            if (m_reflectiveAgent != null)
            {
                m_reflectiveAgent.Clean();

            }
            if (m_deadDissolveAgent != null)
            {
                m_deadDissolveAgent.Clean();
            }
            if (m_effectAgent != null)
            {
                m_effectAgent.Clean();
            }
            if (m_ghostEyeAgent != null)
            {
                m_ghostEyeAgent.Clean();
            }
            // Nulls these agents so that any later property read would build fresh ones.
            m_moveAgent = null;
            m_animAgent = null;
            m_bundAgent = null;
            m_avatarAgent = null;
            m_triggerAgent = null;
            m_reflectiveAgent = null;
            m_deadDissolveAgent = null;
            m_ghostEyeAgent = null;
            m_autoJumpAgent = null;
        }
        private void FixEtCollide(Collider cllider, float bodySize = 1f)
        {
            if (cllider != null)
            {
                // The part's own collider is turned off, so only the collider on the root reacts.
                cllider.enabled = false;
            }
            // Any root collider that is not a box is destroyed and replaced with a BoxCollider.
            if (mCollider != null && !(mCollider is BoxCollider))
            {
                Object.Destroy(mCollider);
                mCollider = null;
            }
            if (mCollider == null)
            {
                mCollider = this.gameObject.AddComponent<BoxCollider>();
            }
            BoxCollider box = mCollider as BoxCollider;
            var bc = cllider as BoxCollider;
            Vector3 vv = Vector3.zero; vv.y = 0.5f;
            if (bc != null)
            {
                var bv = bc.size;
                // For a box source the box size, boxRadius, boxHeight and the center height are
                // scaled by bodySize.
                boxRadius = bv.x * bodySize;
                boxHeight = bv.y * bodySize;
                // For example, a source size of (1,2,1) with bodySize 2 gives a box of (2,4,2),
                // with boxRadius 2 and boxHeight 4.
                box.size = bv * bodySize;
                var bc0 = bc.center;
                bc0.y = bc0.y * bodySize;
                box.center = bc0;
                return;
            }
            // When the source is not a box, a CharacterController supplies radius, height and
            // center; otherwise the defaults from CorrectCollider stay in place.
            var Cc = cllider as CharacterController;

            if (Cc != null)
            {
                boxRadius = Cc.radius * bodySize;
                boxHeight = Cc.height * bodySize;
                vv = Cc.center;
            }
            // With no usable source and bodySize 2, the center becomes (0,1,0) and the size
            // becomes (1.5,1,1.5); the x and z extents both take boxRadius.
            vv.y = vv.y * bodySize;
            box.center = vv;
            box.size = new Vector3(boxRadius, boxHeight, boxRadius);
        }
        private void FixCapsuleCollider(CapsuleCollider cllider, float bodySize = 1f)
        {
            // Any root collider that is not a capsule is destroyed and replaced with a
            // CapsuleCollider.
            if (mCollider != null && !(mCollider is CapsuleCollider))
            {
                Object.Destroy(mCollider);
                mCollider = null;
            }
            if (mCollider == null)//要求全部挂载在top级目录
            {
                mCollider = this.gameObject.AddComponent<CapsuleCollider>();
            }
            CapsuleCollider box = mCollider as CapsuleCollider;
            cllider.enabled = false;
            var bvc = cllider.center;
            // Only the center's y is scaled; for example, radius 0.5 and height 2 with bodySize
            // 1.5 become 0.75 and 3.
            bvc.y *= bodySize;
            box.center = bvc;
            boxRadius = cllider.radius * bodySize;
            boxHeight = cllider.height * bodySize;
            box.radius = boxRadius;
            box.height = boxHeight;
        }
        public bool CorrectCollider(int pType, float bodySize = 1f)
        {
            // The local player's collider is left alone, and false tells the caller that nothing
            // changed.
            if (entityType == (int)EntityType.LOCAL_PLAYER)
            {
                return false;
            }
            boxRadius = 1.5f; boxHeight = 1f;
            // Takes the first collider already on the root, if there is one, as the collider to
            // reuse or replace.
            mCollider = this.gameObject.GetComponent<Collider>();
            var prt = GetPartCollider(pType);
            // A capsule part collider keeps its capsule shape; any other part collider, or none,
            // yields a box.
            if (prt != null && prt is CapsuleCollider)
            {
                FixCapsuleCollider(prt as CapsuleCollider, bodySize);//CapsuleCollider碰撞
            }
            else
            {
                FixEtCollide(prt, bodySize);//CharacterController自带的碰撞
            }
            // The result is always enabled as a solid, non-trigger collider.
            mCollider.enabled = true;
            mCollider.isTrigger = false;
            return true;
        }
        /// <summary>
        ///获取第parType部分的碰撞体. 兼容模型和骨骼动画
        /// </summary>
        public Collider GetPartCollider(int type = 1)
        {
            // Searches the skeleton first, then the mesh, including inactive children, and returns
            // the first collider found or null.
            XAvatarPart xapart = avatarAgent.GetPart(type);
            Collider prt = null;
            if (xapart != null)
            {
                if (xapart.transformSkeleton != null)
                {
                    prt = xapart.transformSkeleton.GetComponentInChildren<Collider>(true);
                }
                else if (xapart.transformMesh != null)
                {
                    prt = xapart.transformMesh.GetComponentInChildren<Collider>(true);
                }
            }
            return prt;
        }
        //怪物小ghost使用
        /// <summary>
        /// 让部件回归
        /// </summary>
        public void ResetBodyTrans()
        {
            // Snaps the body skeleton back onto the avatar root's origin and rotation.
            XAvatarPart xpart = avatarAgent.GetPart(XAvatarPartType.TYPE_BODY);
            if (xpart != null && xpart.transformSkeleton != null)
            {
                xpart.transformSkeleton.localPosition = Vector3.zero;
                xpart.transformSkeleton.localRotation = Quaternion.identity;
            }
        }

        public Transform HeadBarTransfrom
        {
            get
            {
                // Returns the head marker even after UpdateHUDTextBone has registered a different
                // bone for the head bar.
                return head_temp;
            }
        }
        public void UpdateHUDTextBone(int parType, string boneName)
        {
            // The head bar is rebound only when the named bone exists; otherwise the previous
            // binding stays.
            Transform t = avatarAgent.GetBone(parType, boneName);
            if (t != null)
            {
                EntityHeadBarBones.RemoveItem(m_combineID);
                EntityHeadBarBones.AddItem(m_combineID, t);
            }
        }
    }
}
