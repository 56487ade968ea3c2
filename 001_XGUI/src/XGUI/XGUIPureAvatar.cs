/*
 * Drives one avatar shown in the UI. It builds a root → Pivot → XAvatar hierarchy and loads parts
 * through XAvatar. The root is placed from UI position, rotation and scale values, the Pivot from
 * a bone of part 0, and animator commands are forwarded to the Animators of loaded parts. Get
 * hands out an instance from the GUIPureAvatarRoot pool or a new GameObject, calls mAwake and
 * registers it, while Release clears it and returns it to the pool. XAvatar's part-complete and
 * part-uninstall callbacks are the main entry points: a finished part registers its Animator, and
 * part 0 also refreshes transforms, light, the animation queue and spring bones before
 * onPartLoadDone fires.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using USpringBone;
using UnityEngine.Events;

namespace XGUI
{
    using PelviZa;

    public class XGUIPureAvatar : MonoBehaviour
    {
        #region 静态方法
        /// <summary>
        /// Registry of avatars handed out by Get, shared by all instances.
        /// </summary>
        public static List<XGUIPureAvatar>         s_XGUIPureAvatars = new List<XGUIPureAvatar>();

        /// <summary>
        /// Reuses a "pureRoot" object when both the pool and a pooled object are available.
        /// Otherwise it creates a GameObject named "PureAvatar-" plus the index. Either way the
        /// avatar is re-parented, initialised with mAwake and added to the registry; a pooled
        /// object keeps whatever name it had.
        /// </summary>
        public static XGUIPureAvatar Get(Transform parent, int index)
        {
            GameObjectPool gopGuiPureAvatarRoot = GopManager.Instance.TryGet(GopManager.GUIPureAvatarRoot);
            if (gopGuiPureAvatarRoot != null)
            {
                GameObject pPureRoot = gopGuiPureAvatarRoot.Get("pureRoot");
                if (pPureRoot != null)
                {
                    pPureRoot.SetActive(true);
                    pPureRoot.transform.SetParent(parent);
                    XGUIPureAvatar avatar = pPureRoot.GetComponent<XGUIPureAvatar>();
                    // mAwake builds the Pivot only once per component; a pooled avatar keeps it and
                    // takes the new index and parent.
                    avatar.mAwake(index);

                    s_XGUIPureAvatars.Add(avatar);
                    return avatar;
                }
            }

            GameObject go = new GameObject();
            go.transform.SetParent(parent);
            go.name = "PureAvatar-"+ index;
            XGUIPureAvatar avatarNew = go.AddComponent<XGUIPureAvatar>();
            avatarNew.mAwake(index);

            s_XGUIPureAvatars.Add(avatarNew);
            return avatarNew;
        }

        /// <summary>
        /// Clears the effect, static parts and loaded parts before giving the object back to the
        /// pool under the same "pureRoot" key that Get asks for.
        /// </summary>
        public static void Release(XGUIPureAvatar avatar)
        {
            GameObjectPool gopGuiPureAvatarRoot = GopManager.Instance.TryGet(GopManager.GUIPureAvatarRoot);

            avatar.ClearAvatar();

            if (gopGuiPureAvatarRoot != null)
            {
                gopGuiPureAvatarRoot.Release(avatar.gameObject, "pureRoot");
                s_XGUIPureAvatars.Remove(avatar);
            }
        }
        #endregion

        #region 成员属性
        public XGUIMultiAvatar  xGUIMultiAvatar { get; set; } = null;

        Transform               m_Transform;
        public Transform        avatarTs { get { return m_AvatarTs; } }

        #region 
        /// <summary>
        /// All three components equal to -999 means unset: UpdateAvatarTransform then keeps the
        /// current transform value instead of applying this one.
        /// </summary>
        private Vector3 m_UIPosistion                = new Vector3(-999f, -999f, -999f);
        private Vector3 m_UIRotation                 = new Vector3(-999f, -999f, -999f);
        private Vector3 m_UIScale                    = new Vector3(-999f, -999f, -999f);
        #endregion

        #region effect
        public string               effectPrefab 
        {
            get { return m_EffectPrefab; }
            set
            {
                // Null and empty count as the same value, so switching between them doesn't touch
                // the loader.
                if (m_EffectPrefab == value || (string.IsNullOrEmpty(m_EffectPrefab) && string.IsNullOrEmpty(value)))    { return; }

                m_EffectPrefab = value;
                UpdateEffect();
            }
        }
        public PrefabLoader         effectLoader { get { return m_PrefabLoader; } }
        #endregion

        #region 变形
        public Transform            pivotTs { get { return m_PivotTs; } }
        public string               uiBoneName { get; set; } = null;
        #endregion

        #region avatar
        public PelviZa.XAvatar     xAvatar { get { return m_XAvatar; } }
        private PelviZa.XAvatar    m_XAvatar;

        /// <summary>
        /// Copied onto part 0's SpringManager when that part finishes loading; changing it later
        /// doesn't reach a part that is already loaded.
        /// </summary>
        public bool isUseSpring = true;

        /// <summary>
        /// Each of these three setters re-applies the whole root transform; SetTransform changes
        /// all three with a single update.
        /// </summary>
        public Vector3 uiPosistion
        {
            get { return this.m_UIPosistion; }
            set
            {
                this.m_UIPosistion = value;
                UpdateAvatarTransform();
            }
        }
        public Vector3 uiRotation
        {
            get { return this.m_UIRotation; }
            set
            {
                this.m_UIRotation = value;
                UpdateAvatarTransform();
            }
        }
        public Vector3 uiScale
        {
            get { return this.m_UIScale; }
            set
            {
                this.m_UIScale = value;
                UpdateAvatarTransform();
            }
        }

        #endregion

        #region avatar-骨骼位置
        public string uiSpeciallyBoneName
        {
            get { return m_UISpeciallyBoneName; }
            set
            {
                // An unchanged name skips the update, while a new name re-picks the Pivot bone
                // right away.
                if (m_UISpeciallyBoneName == value) { return; }

                m_UISpeciallyBoneName = value;
                UpdateUIBoneTransform();
            }
        }

        private string              m_UISpeciallyBoneName;                                                      //特殊UIbone点
        #endregion

        #region avatar-事件
        /// <summary>
        /// Called with this avatar's index and the part type after each part with a transform
        /// finishes loading.
        /// </summary>
        public UnityAction<int, int> onPartLoadDone {       get; set; }
        public UnityAction          onSpringBoneLoadDone {  get; set; }
        #endregion

        #region avatarXTouchRotTarget
        public XTouchRotTarget      xTouchRotTarget 
        { 
            set
            {
                this.m_XTouchRotTarget = value;
                // Points the touch target at the Pivot, so rotating by touch leaves the root's UI
                // rotation alone.
                m_XTouchRotTarget.target = this.m_PivotTs;
            }

            get { return m_XTouchRotTarget; }
        }
        #endregion
        #endregion

        #region 成员变量
        //Avatar
        private Transform                   m_AvatarTs;
        private string                      m_EffectPrefab;
        private PrefabLoader                m_PrefabLoader;

        //Pivot
        private Transform                   m_PivotTs;
        /// <summary>
        /// When true, the Pivot keeps unit scale instead of copying the bone's scale.
        /// </summary>
        public bool                         iscombination = false;

        /// <summary>
        /// Index given through mAwake and passed back in onPartLoadDone.
        /// </summary>
        public int                          m_index;

        private XTouchRotTarget             m_XTouchRotTarget;
        private XGUIAvatarAnimationQueue    m_AnimationQueue;

        /// <summary>
        /// Colours last converted by SetMulityColors or SetHairColor; SetHairColor overwrites
        /// color1.
        /// </summary>
        private Color                       color1;
        private Color                       color2;
        private Color                       color3;
        #endregion

        #region 内部相关接口
        /// <summary>
        /// Hooks the two part callbacks. mAwake calls this right after creating the XAvatar, so the
        /// callbacks are in place before any part is added.
        /// </summary>
        private void InitXAvatar(PelviZa.XAvatar xAvatar)
        {
            xAvatar.onPartComplete = new UnityAction<PelviZa.XAvatarPart>(onPartComplete);
            xAvatar.onPartUninstall = new UnityAction<PelviZa.XAvatarPart>(onPartUninstall);
        }

        /// <summary>
        /// Assigned as the SpringManager's OnInit in onPartComplete, so spring initialisation is
        /// relayed to onSpringBoneLoadDone.
        /// </summary>
        public void UpdateSpringBone()
        {
            if (onSpringBoneLoadDone != null) { onSpringBoneLoadDone(); }
        }

        /// <summary>
        /// Parts whose transform is still null are ignored entirely, including the onPartLoadDone
        /// callback.
        /// </summary>
        void onPartComplete(PelviZa.XAvatarPart part)
        {
            if (part.transform != null)
            {
                //初始化动画
                Anim_InitPartAnimator(part);

                // Only part type 0 triggers the root, Pivot, light, animation queue and spring
                // setup below.
                if (part.partType == 0)
                {
                    UpdateAvatarTransform();
                    UpdateUIBoneTransform();
                    UpdateAvatarCustomLight();

                    // The queue component is looked up on the root and pointed at part 0's
                    // Animator; Anim_PlayQueue later repoints it.
                    m_AnimationQueue = avatarTs.TryGetComponent<XGUIAvatarAnimationQueue>();
                    m_AnimationQueue.animation = part.transform.GetComponent<Animator>();

                    if (part.transform)
                    {
                        USpringBone.SpringManager mSpring = part.transform.GetComponent<SpringManager>();
                        if (mSpring)
                        {
                            // Spring simulation follows isUseSpring, and OnInit is hooked so
                            // onSpringBoneLoadDone fires through UpdateSpringBone.
                            mSpring.enabled = isUseSpring;
                            mSpring.OnInit = UpdateSpringBone;
                            mSpring.waitInit = false;
                        }
                    }
                }

                // Static UI parts get EntityAvatarPartStatic switched on; ClearAvatar switches it
                // off and destroys it.
                if (part.isStaticUI)
                {
                    part.transform.TryGetComponent<EntityAvatarPartStatic>().SetStatic(true);
                }

                //回调
                if (onPartLoadDone != null)
                {
                    onPartLoadDone(m_index, part.partType);
                }
            }
        }

        /// <summary>
        /// Drops the part's Animator from the map and re-applies the stand state to the ones that
        /// remain.
        /// </summary>
        void onPartUninstall(PelviZa.XAvatarPart part)
        {
            Anim_UnInitPartAnimator(part);
        }
        #endregion

        #region Unity相关
        //重写唤醒函数
        private bool mbAwake = false;
        /// <summary>
        /// Takes the index and parent on every call and runs setup once. Builds root → Pivot →
        /// XAvatar, so bone offsets, effects and touch rotation all act on the Pivot while UI
        /// transforms act on the root.
        /// </summary>
        public void mAwake(int index)
        {
            m_index = index;
            // m_Transform is the parent space that UpdateAvatarTransform falls back to when the UI
            // position is unset.
            m_Transform = transform.parent;
            if (!mbAwake)
            {
                mbAwake = true;

                m_AvatarTs = transform;
                m_PivotTs = new GameObject("Pivot").transform;
                m_PivotTs.SetParentOEx(m_AvatarTs);

                m_XAvatar = m_PivotTs.gameObject.AddComponent<XAvatar>();
                // Parts are created on the "ShadowsCast" layer and as UI-type avatars.
                m_XAvatar.layer = LayerMask.NameToLayer("ShadowsCast");
                m_XAvatar.avatarType = XAvatar.AvatarType.UI;
                InitXAvatar(m_XAvatar);
            }
        }

        /// <summary>
        /// Drops the callbacks and references set from outside, and resets mbAwake.
        /// </summary>
        void OnDestroy()
        {
            mbAwake = false;

            m_PrefabLoader = null;
            onPartLoadDone = null;
            onSpringBoneLoadDone = null;

            xGUIMultiAvatar = null;

            m_AnimationQueue = null;
        }
        #endregion

        #region Avatar相关
        /// <summary>
        /// Asks XAvatar for a part of this type, then copies asset names and attachment onto it.
        /// Only the body type receives the mesh, hair, face, hand, leg and armor names.
        /// </summary>
        public void SetAvatarInfo(XGUIAvatar.AvatarPartInfo partInfo)
        {
            XAvatarPart part = m_XAvatar.AddPart(partInfo.partType);

            if (part.partType == XAvatar.bodyType)
            {
                ((XAvatarBodyPart)part).bodyAssetName = partInfo.meshAssetName;
                ((XAvatarBodyPart)part).hairAssetName = partInfo.hairAssetName;
                ((XAvatarBodyPart)part).faceAssetName = partInfo.faceAssetName;
                ((XAvatarBodyPart)part).handAssetName = partInfo.handAssetName;
                ((XAvatarBodyPart)part).legAssetName = partInfo.legAssetName;
                ((XAvatarBodyPart)part).armorAssetName = partInfo.armorAssetName;
            }

            part.assetName = partInfo.sklAssetName;
            part.parentPartType = partInfo.attachPartType;
            part.parentBoneName = partInfo.attachBoneName;
            part.isStaticUI = partInfo.isStaticUI;

            // An empty controller name leaves the part's current controller as it is.
            if (!string.IsNullOrEmpty(partInfo.animatorController))
            {
                part.animationAssetName = partInfo.animatorController;
            }
        }

        /// <summary>
        /// Converts each packed uint to a Color with XUtility and stores it; the colours reach
        /// materials only if the XAvatar exists.
        /// </summary>
        public void SetMulityColors(uint colorNum1, uint colorNum2, uint colorNum3)
        {
            XUtility.UintToColor(colorNum1, out color1);
            XUtility.UintToColor(colorNum2, out color2);
            XUtility.UintToColor(colorNum3, out color3);

            if (m_XAvatar)
            {
                m_XAvatar.Material_SetMulityColors(color1, color2, color3);
            }
        }

        public void SetHairColor(uint colorNum)
        {
            XUtility.UintToColor(colorNum, out color1);

            if (m_XAvatar)
            {
                m_XAvatar.Material_SetHairColor(color1);
            }
        }

        public void SetSaturation(int saturation)
        {
            if(m_XAvatar)
            {
                m_XAvatar.Material_SetSaturation(saturation, -1);
            }
        }

        public void SetFresnel(bool isOn, uint fresnelColor, float fresnelPower, float fresnelWidth)
        {
            if (m_XAvatar)
            {
                // Unlike the colour setters, the fresnel colour goes through XSInterface's
                // converter and isn't stored.
                Color c = XSInterface.gameInterface.GetUintToColor(fresnelColor);

                m_XAvatar.Material_SetFresnel(isOn, c, fresnelPower, fresnelWidth);
            }
        }

        /// <summary>
        /// Moves the part under the root for the scale change and then back. SetParent keeps world
        /// transforms by default, so the scale is applied in the root's space and converted into
        /// the original parent's space. Example: if the part's parent is scaled 2 relative to the
        /// root and (1,1,1) is requested, the part ends with local scale 0.5.
        /// </summary>
        public void SetPartScale(int partType, Vector3 scale)
        {
            if (m_XAvatar == null) { return; }

            var part = m_XAvatar.GetPart(partType);
            if (part != null && part.transform != null)
            {
                Transform parent = part.transform.parent;
                part.transform.SetParent(this.transform);
                part.transform.localScale = scale;
                part.transform.SetParent(parent);
            }
        }

        /// <summary>
        /// Sets all three values and applies them with one update.
        /// </summary>
        public void SetTransform(Vector3 pos, Vector3 rot, Vector3 scale)
        {
            this.m_UIPosistion = pos;
            this.m_UIRotation = rot;
            this.m_UIScale = scale;

            UpdateAvatarTransform();
        }

        //更新avatar骨骼锚点信息
        public void UpdateAvatarTransform()
        {
            // Does nothing until mAwake has run.
            if (m_AvatarTs == null) { return; }

            Vector3 pos = this.m_UIPosistion;
            // Only the exact triple (-999, -999, -999) counts as unset; (-999, 0, 0) is applied as
            // given. An unset position is rebuilt from the world position in the parent's space,
            // which equals the current local position, so the root stays put.
            if (pos.x == -999 && pos.y == -999 && pos.z == -999)
            {
                pos = this.m_Transform.InverseTransformPoint(this.m_AvatarTs.position);
            }
            this.m_AvatarTs.localPosition = pos;

            Vector3 rot = this.m_UIRotation;
            if (rot.x == -999 && rot.y == -999 && rot.z == -999)
            {
                // An unset rotation keeps the current local Euler angles.
                rot = this.m_AvatarTs.localEulerAngles;
            }
            this.m_AvatarTs.localRotation = Quaternion.Euler(rot);

            Vector3 scale = this.m_UIScale;
            if (scale.x == -999 && scale.y == -999 && scale.z == -999)
            {
                scale = this.m_AvatarTs.localScale;
            }
            this.m_AvatarTs.localScale = scale;

            // Every refresh makes this root the centre of the shared GUI projected shadow, so the
            // avatar updated last holds it.
            XProjShadow.gui.centerTransform = this.m_AvatarTs;
        }

        //更新UIBone(这里传特殊ui点，是avatar给的对应ui点，避免挂件部位不一样而产生的变形,判断优先级，优先特殊gui点，其次gui点，再者 bone骨骼点)
        void UpdateUIBoneTransform()
        {
            // Without uiBoneName the Pivot is left as it is, even if uiSpeciallyBoneName is set.
            if (string.IsNullOrEmpty(uiBoneName)) { return; }

            XAvatarPart part = m_XAvatar.GetPart(0);
            Vector3 pos = Vector3.zero;
            Vector3 rot = Vector3.zero;
            Vector3 scale = Vector3.one;
            // When part 0 is missing or neither bone is found, the Pivot is reset to the origin,
            // no rotation and unit scale.
            if (part != null)
            {
                Transform bone = null;
                if(!string.IsNullOrEmpty(uiSpeciallyBoneName)) { bone = part.GetBone(uiSpeciallyBoneName); }
                if (bone == null){ bone = part.GetBone(uiBoneName);}

                if (bone != null)
                {
                    pos = bone.localPosition;
                    rot = bone.localEulerAngles;
                    scale = bone.localScale;
                }
                    
            }

            m_PivotTs.localPosition = pos;
            m_PivotTs.localRotation = Quaternion.Euler(rot);

            if (!iscombination)
            {
                m_PivotTs.localScale = scale;
            }
            else
            {
                m_PivotTs.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// The PrefabLoader sits on the Pivot, so effects follow the bone offset. It is fetched
        /// once and cached; ClearAvatar resets its name and clears it.
        /// </summary>
        void UpdateEffect()
        {
            if (m_PrefabLoader == null)
            {
                m_PrefabLoader = m_PivotTs.TryGetComponent<PrefabLoader>();
            }

            m_PrefabLoader.assetName = m_EffectPrefab;
        }

        public void UpdateAvatarCustomLight()
        {
            // A zero angle vector means no custom light, and the material light direction is then
            // left untouched.
            if (xGUIMultiAvatar.lightDirAngles != Vector3.zero)
            {
                m_XAvatar.Material_SetLightDir(xGUIMultiAvatar.lightDirAngles.x, xGUIMultiAvatar.lightDirAngles.y, xGUIMultiAvatar.lightDirAngles.z, true);
            }
        }

        //清理Avatar
        public void ClearAvatar()
        {
            if (m_PrefabLoader)
            {
                m_EffectPrefab = null;
                m_PrefabLoader.assetName = null;
                m_PrefabLoader.Clear();
            }

            // Static parts are handled before m_XAvatar.Clear because their transforms are reached
            // through avatarParts.
            if (m_XAvatar != null && m_XAvatar.avatarParts != null)
            {
                foreach (var item in m_XAvatar.avatarParts)
                {
                    if (item.Value.isStaticUI && item.Value.transform != null)
                    {
                        EntityAvatarPartStatic mStatic = item.Value.transform.GetComponent<EntityAvatarPartStatic>();
                        if(mStatic != null){ mStatic.SetStatic(false); }

                        Destroy(mStatic);
                    }
                }
            }

            m_XAvatar.Clear();

            if (m_AnimationQueue)
            {
                m_AnimationQueue.animation = null;
            }
        }
        #endregion

        #region 动作控制
        /// <summary>
        /// Stored by Anim_StandRunBlendIndex and reset to 0 by Anim_Release.
        /// </summary>
        public float standBlendTreeIdx { get; private set; }
        public float runBlendTreeIdx { get; private set; }
        public bool crossBool { get; private set; }

        public float runAnimationSpeed
        {
            get { return m_RunAnimationSpeed; }
            set
            {
                // Only a changed value triggers a refresh, which applies it to tagged Animators
                // while the body's move parameter is non-zero.
                if (m_RunAnimationSpeed == value) { return; }
                m_RunAnimationSpeed = value;
                Anim_RefreshRunAnimSpeed();
            }
        }

        private float m_RunAnimationSpeed = 1f;
        static int s_move_hash = Animator.StringToHash("move");
        /// <summary>
        /// Static, so the tag from the last Anim_PlayRun or Anim_PlayRunAdd on any avatar decides
        /// which Animators the run speed reaches.
        /// </summary>
        static int s_run_tag = 1;

        /// <summary>
        /// Only part types listed in typeToTag get an Animator registered; the default isMainAvatar
        /// stores it in mainAvatarAnimators.
        /// </summary>
        private void Anim_InitPartAnimator(PelviZa.XAvatarPart part, bool isMainAvatar = true)
        {
            //没有tag，不需要添加控制动画
            if (!PelviZa.XAvatar.typeToTag.ContainsKey(part.partType)) { return; }

            //添加主动画
            if (isMainAvatar)
            {
                Anim_SetupAnimator(ref mainAvatarAnimators, part);
            }

            // A finishAnimInfo that differs from the default struct is replayed once and then
            // reset; otherwise the stand state is re-applied. A value of type Trigger with all
            // numbers zero equals the default and counts as unset.
            if(!finishAnimInfo.Equals(new BodyFinishAnimInfo()))
            {
                Anim_UpdateAnimMixture();
                finishAnimInfo = new BodyFinishAnimInfo();
            }
            else
            {
                Anim_UpdateAnimState();
            }
        }

        private void Anim_UnInitPartAnimator(PelviZa.XAvatarPart part, bool isMainAvatar = true)
        {
            if (isMainAvatar && mainAvatarAnimators != null && mainAvatarAnimators.ContainsKey(part.partType))
            {
                mainAvatarAnimators.Remove(part.partType);
            }

            Anim_UpdateAnimState();
        }

        /// <summary>
        /// dict is passed by ref so a dictionary created here is stored back into the caller's
        /// field. Animators are set to AlwaysAnimate so they update even when not visible, and a
        /// reloaded part replaces the earlier entry for its type.
        /// </summary>
        private void Anim_SetupAnimator(ref Dictionary<int, Animator> dict, PelviZa.XAvatarPart part)
        {
            if (part.transform)
            {
                Animator animator = part.transform.GetComponent<Animator>();
                if (animator == null) { return; }

                animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                animator.enabled = true;

                if (dict == null)
                {
                    dict = new Dictionary<int, Animator>();
                }

                if (!dict.ContainsKey(part.partType))
                {
                    dict.Add(part.partType, animator);
                }
                else
                {
                    dict[part.partType] = animator;
                }
            }
        }

        public enum AnimParamType
        {
            Trigger,
            Float,
            Integer,
            TriggerInteger,
            TriggerFloat,
        }
        public struct BodyFinishAnimInfo
        {
            public AnimParamType type;
            public int trigger;
            public int integer;
            public float value;
        }

        private void Anim_UpdateAnimMixture()
        {
            // Only TriggerInteger and TriggerFloat have an effect; for the integer case value is
            // truncated, e.g. 2.7 becomes 2.
            switch (finishAnimInfo.type)
            {
                case AnimParamType.TriggerInteger:
                    Anim_SetTriggerInteger(finishAnimInfo.trigger, finishAnimInfo.integer, (int)finishAnimInfo.value);
                    break;
                case AnimParamType.TriggerFloat:
                    Anim_SetTriggerFloat(finishAnimInfo.trigger, finishAnimInfo.integer, finishAnimInfo.value);
                    break;
            }
        }

        private void Anim_UpdateAnimState()
        {
            Anim_PlayStand();
        }

        public void Anim_PlayStand(int tag = 1)
        {
            // move is set to 0 here, 1 in Anim_PlayRun and 2 in Anim_PlayRunAdd; the tag defaults
            // to 1.
            Anim_SetInteger(s_move_hash, 0, tag);
        }

        public void Anim_PlayRun(int tag = 1)
        {
            s_run_tag = tag;
            Anim_SetInteger(s_move_hash, 1, tag);
        }

        public void Anim_PlayRunAdd(int tag = 1)
        {
            s_run_tag = tag;
            Anim_SetInteger(s_move_hash, 2, tag);
        }

        private void Anim_Update(float deltaTime)
        {
        }

        public void Anim_StandRunBlendIndex(int stand, int run)
        {
            standBlendTreeIdx = stand;
            runBlendTreeIdx = run;
            Anim_UpdateAnimState();
        }

        private bool Anim_ValidAmiator(Animator anim)
        {
            // Filters out Animators that are inactive, have no controller or are not yet
            // initialised, so parameters are only sent to ones that can take them.
            return anim.isActiveAndEnabled && anim.runtimeAnimatorController != null && anim.isInitialized;
        }

        /// <summary>
        /// Tag filter: -1 reaches every tagged Animator; otherwise an Animator matches when all
        /// bits of its tag are in tag, e.g. tag 3 reaches tags 1 and 2 but not 4. Each setter then
        /// re-derives the run speed.
        /// </summary>
        public void Anim_SetTrigger(int id, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetTrigger(id);
                            }
                        }
                    }
                }

                Anim_RefreshRunAnimSpeed();
            }
        }

        public void Anim_SetBool(int id, bool value, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetBool(id, value);
                            }
                        }
                    }
                }

                Anim_RefreshRunAnimSpeed();
            }
        }

        public void Anim_SetFloat(int id, float value, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetFloat(id, value);
                            }
                        }
                    }
                }

                Anim_RefreshRunAnimSpeed();
            }
        }

        public void Anim_SetInteger(int id, int value, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetInteger(id, value);
                            }
                        }
                    }
                }

                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// Unlike the single-parameter setters, the default tag here is 1, not -1.
        /// </summary>
        public void Anim_SetTriggerInteger(int trigger, int integer, int integerValue = 0, int tag = 1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetTrigger(trigger);
                                item.Value.SetInteger(integer, integerValue);
                            }
                        }
                    }
                }

                Anim_RefreshRunAnimSpeed();
            }
        }

        public void Anim_SetTriggerFloat(int trigger, int integer, float floatValue = 0f, int tag = 1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.SetTrigger(trigger);
                                item.Value.SetFloat(integer, floatValue);
                            }
                        }
                    }
                }

                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// For each matching Animator, the shared queue on the root is repointed at it and told to
        /// play str, so with several matches the queue ends on the last one.
        /// </summary>
        public void Anim_PlayQueue(System.String str, int tag = 1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                XGUIAvatarAnimationQueue queue = avatarTs.GetComponent<XGUIAvatarAnimationQueue>();
                                if(queue != null)
                                {
                                    queue.animation = item.Value.GetComponent<Animator>();
                                    queue.PlayAnimation(str);
                                }
                            }
                        }
                    }
                }

                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// Sets speed without a refresh, because Anim_RefreshRunAnimSpeed itself calls this method.
        /// </summary>
        public void Anim_SetSpeed(float speed, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.speed = speed;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the body Animator's move value: 0 gives speed 1, any other value gives
        /// runAnimationSpeed, applied to Animators matching s_run_tag. Example: after
        /// Anim_PlayRun(1) with runAnimationSpeed 1.5, move is 1 and tag-1 Animators run at 1.5.
        /// </summary>
        private void Anim_RefreshRunAnimSpeed()
        {
            Animator bodyAnim = (this.mainAvatarAnimators != null && this.mainAvatarAnimators.ContainsKey(XAvatar.bodyType) ? this.mainAvatarAnimators[XAvatar.bodyType] : null);
            if (bodyAnim && Anim_ValidAmiator(bodyAnim))
            {
                int moveIdx = bodyAnim.GetInteger(s_move_hash);
                Anim_SetSpeed(moveIdx == 0 ? 1f : m_RunAnimationSpeed, s_run_tag);
            }
        }

        /// <summary>
        /// Does nothing when there is no XAvatar or no part of that type.
        /// </summary>
        public void Anim_SetAnimationController(string assetName, int partType = 0)
        {
            XAvatarPart part = (bool)xAvatar ? xAvatar.GetPart(partType) : null;
            if (part != null)
            {
                part.animationAssetName = assetName;
            }
        }

        public void Anim_SetAnimationControllerEx(string exName, int partType = 0)
        {
            XAvatarPart part = (bool)xAvatar ? xAvatar.GetPart(partType) : null;
            if (part != null)
            {
                part.animationExName = exName;
            }
        }

        public string Anim_GetAnimationController(int partType = 0)
        {
            XAvatarPart part = (bool)xAvatar ? xAvatar.GetPart(partType) : null;
            if (part != null)
            {
                return part.animationAssetName;
            }
            return null;
        }

        public Animator Anim_GetAnimator(int partType, bool isMainAvatar = true)
        {
            if (mainAvatarAnimators == null || !mainAvatarAnimators.ContainsKey(partType))
            {
                return null;
            }

            return mainAvatarAnimators[partType];
        }

        /// <summary>
        /// Unlike the other setters, this one doesn't require the XAvatar and doesn't refresh the
        /// speed.
        /// </summary>
        public void Anim_SetUpdateMode(AnimatorUpdateMode mode, int tag = -1)
        {
            if(mainAvatarAnimators != null)
            {
                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.updateMode = mode;
                            }
                        }
                    }
                }
            }
        }

        public void Anim_PlayAnim(string name, int tag = -1)
        {
            if (string.IsNullOrEmpty(name)) { return; }

            if (xAvatar)
            {
                if (mainAvatarAnimators == null) { return; }

                foreach (var item in mainAvatarAnimators)
                {
                    int itemTag;
                    if (PelviZa.XAvatar.typeToTag.TryGetValue(item.Key, out itemTag))
                    {
                        if (tag == -1 || (tag & itemTag) == itemTag)
                        {
                            if (Anim_ValidAmiator(item.Value))
                            {
                                item.Value.Play(name);
                            }
                        }
                    }
                }
            }
        }

        public void SetAnimations(params string[] anims)
        {
            m_ActionNames = anims;
        }
        public string[] m_ActionNames;

        public void PlayAnim(int animNum, int partType = 0)
        {
            if (m_XAvatar.GetPart(partType) != null)
            {
                animNum = Mathf.Min(Mathf.Max(animNum, 1), 4);
            }
        }

        /// <summary>
        /// Resets the blend indices and crossBool and empties the Animator map, but keeps the
        /// dictionary itself.
        /// </summary>
        private void Anim_Release()
        {
            crossBool = false;
            runBlendTreeIdx = 0f;
            standBlendTreeIdx = 0f;

            if (mainAvatarAnimators != null)
                mainAvatarAnimators.Clear();
        }

        private void Anim_Dispose()
        {

        }

        #region 特殊演出
        /// <summary>
        /// Set before parts load so it is replayed once, in place of the stand state, when the next
        /// tagged part finishes.
        /// </summary>
        public BodyFinishAnimInfo finishAnimInfo;
        #endregion
        #endregion

        #region 动画状态机参数
        /// <summary>
        /// Part type to Animator for loaded tagged parts; null until the first Animator is
        /// registered.
        /// </summary>
        private Dictionary<int, Animator> mainAvatarAnimators;
        #endregion
    }
}
