/*
 * Controls how the entity's avatar looks and behaves: material effects, colliders, show and hide,
 * delayed clearing of hidden skins, quality levels, rotation and scale tweens, and queries on
 * avatar parts. Most public setters forward to mainAvatar and do nothing while it is missing. Each
 * quality property stores an index and re-applies settings to mainAvatar only when the value
 * changes; Skin_OnXCullingDistance re-applies the LOD-dependent ones when the culling level
 * crosses their thresholds. Skin_Release resets timers and quality state and clears both avatars,
 * while Skin_Dispose only drops references, so the avatars are cleared only if Skin_Release runs
 * first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using USpringBone;

namespace PelviZa {
    public partial class GMEntity : IDisposable, XCullingGroup.ICulling {
        #region  皮肤功能
        //麻痹状态
        public void Skin_SetParalysis(bool sign) {
            // The bool test on the avatar skips the call while no main avatar is set, as in every
            // forwarding setter below.
            if (mainAvatar) {
                mainAvatar.Material_SetParalysis(sign);
            }
        }

        //设置不可见
        public void Skin_SetInvisible(bool sign) {
            if (mainAvatar) {
                mainAvatar.Material_SetInvisible(sign);
            }
        }

        public void MeshSkin_SetInvisible(bool sign)
        {
            if (mainAvatar)
            {
                mainAvatar.MeshMaterial_SetInvisible(sign);
            }
        }

        //角色描边
        public void Skin_SetOutLine(bool enabled, float colorR = 0f, float colorG = 0f, float colorB = 0f) {
            // The outline is only applied once the body part exists with a transform. The color's
            // alpha is 1, and the defaults give black.
            if (mainAvatar) {
                //目前主要是身体部位使用了描边，所以这里获取身体部位
                XAvatarPart body = mainAvatar.GetPart(XAvatarPartType.BODY);
                if (body != null && body.transform != null)
                {
                    // The outline component is looked up on the avatar root once and cached;
                    // Skin_Release switches it off and drops the cache, so the next call looks it
                    // up again.
                    if (mMeshRendererOutline == null)
                    {
                        mMeshRendererOutline = mainAvatar.transform.TryGetComponent<MeshRendererOutline>();
                    }
                    Color color = new Color(colorR, colorG, colorB);
                    mMeshRendererOutline.outlineColor = color;
                    mMeshRendererOutline.isOn = enabled;
                }
            }
        }

        public void Skin_SetPerspective(bool enabled) {
            if (mainAvatar) {
                mainAvatar.Perspective_SetInvisible(enabled);
            }
        }

        //菲尼尔效果
        public void Skin_SetFresnel(bool isOn, uint fresnelColor, float fresnelPower, float fresnelWidth) {
            // The packed color is converted before the avatar check, so the conversion runs even
            // when there is no avatar.
            Color ntFresnelColor = XSInterface.gameInterface.GetUintToColor(fresnelColor);
            if (mainAvatar) {
                mainAvatar.Material_SetFresnel(isOn, ntFresnelColor, fresnelPower, fresnelWidth);
            }
        }

        //一星变身/精灵变身亮背
        public void Skin_SetShining(bool sign, float ShiningColorR, float ShiningColorG, float ShiningColorB, float ShiningStrength, float UpShiningColorR, float UpShiningColorG, float UpShiningColorB, float ShiningUpIntensity) {
            // Both colors are built from RGB only, so their alpha is 1.
            Color _CustomColor = new Color(ShiningColorR, ShiningColorG, ShiningColorB);
            Color _CustomColor_Up = new Color(UpShiningColorR, UpShiningColorG, UpShiningColorB);
            if (mainAvatar) {
                mainAvatar.Material_SetShining(sign, _CustomColor, ShiningStrength, _CustomColor_Up, ShiningUpIntensity);
            }
        }


        public void Skin_SetFurQuality(int level) {
            if (mainAvatar) {
                mainAvatar.Material_SetFurQuality(level);
            }
        }


        //设置灯光方向,跟随相机
        public void Skin_SetLightCamerDir(bool value) {
            if (mainAvatar) {
                mainAvatar.useLightCameraDir = value;

            }
        }

        //设置骨骼特效
        public void Skin_SetAvatarBoneEffect(string assetName, int partType = -1) {
            if (mainAvatar) {
                // partType (default -1) is passed through unchanged, and the avatar decides which
                // parts it targets.
                mainAvatar.SetPartBoneEffect(partType, assetName);
            }
        }
        public void Skin_SetAVatarBoneEffectVisible(bool value, int partType = -1) {
            if (mainAvatar) {
                mainAvatar.SetPartEffectVisible(partType, value);
            }
        }
        #region Skin_Init
        /// <summary>
        /// Runs when a part of the main avatar finishes loading. The body part sets up collider,
        /// head look, hot radius, spring bones and fur quality. A mount part only refreshes fur
        /// quality. Every part, body and mount included, then gets its animator set up.
        /// </summary>
        private void Skin_OnMainAvatarPartComplete(XAvatarPart part) {
            if (part.partType == XAvatar.bodyType) {
                Skin_InitCollider(part);
                HeadLook_InitController(part);
                HotRadius_InitBodyRadius();
                Skin_InitSpringBone(part);
                Skin_UpdateFurMaterialQuality();//毛发着色器Instance问题		
            } else if (part.partType == XAvatar.mountType) {
                Skin_UpdateFurMaterialQuality();//毛发着色器Instance问题
            }

            Anim_InitPartAnimator(part, true);
            // For entity type 1, decorate quality slots 0 and 1 are refreshed for each loaded
            // part.
            if (entityType == 1) {
                mainAvatar.Quality_OnDecorateQualityChange(0, part.partType);
                mainAvatar.Quality_OnDecorateQualityChange(1, part.partType);
            }

            // The change event is raised last, so listeners see the part with its collider,
            // animator and quality already applied.
            Skin_CallPartChangeEvent(true, part.partType);
        }

        private void Skin_OnPartParticleChange(XAvatarPart part, bool isAttach) {
            Skin_CallPartParticleEvent(isAttach, part.partType);
        }

        /// <summary>
        /// Mirrors the load path: for the body part the spring manager is disabled and forgotten,
        /// so Skin_UpdateSpringBoneQuality looks it up again on the next body.
        /// </summary>
        private void Skin_OnMainAvatarPartUninstall(XAvatarPart part) {
            if (part.partType == XAvatar.bodyType) {
                if (springManager) {
                    springManager.enabled = false;
                    springManager = null;
                }
                HeadLook_UnInitController();
            }
            Anim_UnInitPartAnimator(part, true);
            Skin_CallPartChangeEvent(false, part.partType);
        }
        #endregion
        #region Collider
        /// <summary>
        /// Copies the body part's capsule dimensions onto the entity's own collider and disables
        /// the part's capsule so only one collider is active. Values are scaled by the part's Y
        /// scale: radius 0.5 at scale 2 gives 1.0. A missing transform returns before
        /// colliderInitialized is set; a missing capsule still sets it.
        /// </summary>
        private void Skin_InitCollider(XAvatarPart part) {
            if (!part.transform) {
                return;
            }

            CapsuleCollider col = part.transform.GetComponent<CapsuleCollider>();
            float mulY = 1f;
            if (col) {
                col.enabled = false;
                mulY = col.transform.localScale.y;
            }

            if (IsPlayer()) {
                if (col) {
                    Vector3 center = col.center * mulY;
                    // An exact center height of 1 after scaling is raised to 1.08. For example,
                    // center y 0.5 at scale 2 gives 1.0 and becomes 1.08, while 0.9 stays 0.9.
                    center.y = center.y == 1f ? 1.08f : center.y;
                    moveCharacterController.center = center;
                    moveCharacterController.radius = col.radius * mulY;
                    moveCharacterController.height = col.height * mulY;
                    // The slope limit is in degrees and is set only for players.
                    moveCharacterController.slopeLimit = 50;
                }
            } else {
                if (col) {
                    skinCapsuleCollider.center = col.center * mulY;
                    skinCapsuleCollider.radius = col.radius * mulY;
                    skinCapsuleCollider.height = col.height * mulY;
                }
            }

            colliderInitialized = true;
        }
        /// <summary>
        /// Multiplies the current radius, so repeated calls compound: 0.5 scaled by 2 twice gives
        /// 2.0. Use the NotMultiply variant to set an absolute radius.
        /// </summary>
        public void Skin_SetColliderRadiusScaling(float scale) {
            if (skinCapsuleCollider) {
                skinCapsuleCollider.radius = skinCapsuleCollider.radius * scale;
            }
        }
        public void Skin_SetColliderRadiusScalingNotMultiply(float scale) {
            if (skinCapsuleCollider) {
                skinCapsuleCollider.radius = scale;
            }
        }
        #endregion
        #region SpringBone
        private void Skin_InitSpringBone(XAvatarPart part) {
            Skin_UpdateSpringBoneQuality();
        }
        #endregion
        #region Visible
        /// <summary>
        /// The change tag is ignored; only the visible flag matters.
        /// </summary>
        private void Skin_OnVisible(bool visible, int chageTag) {
            Skin_SetVisible(visible);
        }

        /// <summary>
        /// Hides by moving the skin node far below the world, not by deactivating it, and switches
        /// animators, avatar components and the clear timer to match.
        /// </summary>
        private void Skin_SetVisible(bool visible) {
            // Before the skin is initialized, the frame on which it became visible is recorded,
            // and 0 when it is hidden.
            if (!skinInitialized) {
                skinInitFrameCount = visible ? Time.frameCount : 0;
            }

            if (!skinNode) {
                return;
            }

            if (visible) {
                skinNode.localPosition = new Vector3(0f, 0f, 0f);
            } else {
                // Hiding sets the world position, while showing resets the local position to the
                // node's origin under its parent.
                skinNode.position = new Vector3(0f, -99999f, 0f);
            }

            // Hidden animators stop updating transforms but keep running. Visible ones always
            // animate.
            AnimatorCullingMode cullingMode = visible ? AnimatorCullingMode.AlwaysAnimate : AnimatorCullingMode.CullUpdateTransforms;
            if (mainAvatarAnimators != null) {
                foreach (KeyValuePair<int, Animator> item in mainAvatarAnimators) {
                    item.Value.cullingMode = cullingMode;
                }
            }
            if (mainAvatar) {
                mainAvatar.enabled = visible;
            }

            if (sparedAvatar) {
                sparedAvatar.enabled = visible;
            }

            // When delayed clearing is on, hiding stamps the current time and showing resets it to
            // 0, which stops the countdown in Skin_Update.
            if (skinLeaveClearTime > 0 && skinInitialized) {
                skinLeaveTime = visible ? 0 : Time.time;
            }
            Skin_UpdateShadowQuality();
        }

        #endregion
        #region Event

        /// <summary>
        /// Listener exceptions are caught and logged, so a failing handler cannot break part
        /// loading or unloading. The call passes entity id, part type, attach flag and which avatar
        /// was changed.
        /// </summary>
        private void Skin_CallPartChangeEvent(bool isAttach, int type, bool isMainAvatar = true) {
            if (onPartChangeEvent == null) {
                return;
            }
            try {
                onPartChangeEvent.Invoke(entityId, type, isAttach, isMainAvatar);
            } catch (Exception ex) {
                XLogger.ERROR(ex.ToString());
            }
        }
        private void Skin_CallPartParticleEvent(bool isAttach, int type, bool isMainAvatar = true) {
            if (onPartParticleChangeEvent == null) {
                return;
            }
            try {
                onPartParticleChangeEvent.Invoke(entityId, type, isAttach, isMainAvatar);
            } catch (Exception ex) {
                XLogger.ERROR(ex.ToString());
            }
        }
        #endregion
        #region Update
        /// <summary>
        /// Clears the skins of an entity that has stayed hidden too long. It returns at once if
        /// clearing is off (clear time &lt;= 0) or no hide time is recorded (0). With a clear time
        /// of 10 and a hide at t=100, FakeClear runs on the first update at t&gt;=110 if the entity
        /// is still not visible. deltaTime is not used.
        /// </summary>
        private void Skin_Update(float deltaTime) {
            if (skinLeaveClearTime <= 0) {
                return;
            }

            if (skinLeaveTime <= 0) {
                return;
            }

            if ((Time.time - skinLeaveTime) >= skinLeaveClearTime && !IsVisible(GMEntity.EntityVisibleTag.None)) {
                // The hide time is reset before clearing, so FakeClear runs once for each hide.
                skinLeaveTime = 0;
                if (mainAvatar) {
                    mainAvatar.FakeClear();
                }

                if (sparedAvatar) {
                    sparedAvatar.FakeClear();
                }
            }
        }
        #endregion

        public XProjBornEntity GetProjBornEntity() {
            return XProjBornEntity.scene;
        }

        private float GetBronEntitySize() {
            return 4f;
        }

        #region Clear
        public void Skin_Clear() {
            Skin_Release();
        }

        /// <summary>
        /// Resets timers, init flags and quality state, clears both avatars, then raises the
        /// destroy event with the entity id. The avatar references stay set; Skin_Dispose drops
        /// them.
        /// </summary>
        private void Skin_Release() {
            skinLeaveTime = 0;
            skinLeaveClearTime = 0;
            skinInitialized = false;
            skinInitFrameCount = 0;
            onCreateEventCall = false;
            onPartChangeEventCall = false;
            Skin_Quality_Release();
            if (mainAvatar) {
                mainAvatar.Clear();
            }
            if (sparedAvatar) {
                sparedAvatar.Clear();
            }
            if (onDestroyEvent != null) {
                onDestroyEvent.Invoke(entityId);
            }
            // The cached outline is switched off and dropped, so Skin_SetOutLine fetches it again
            // after reuse.
            if (mMeshRendererOutline != null)
            {
                mMeshRendererOutline.isOn = false;
                mMeshRendererOutline = null;
            }
        }

        private void Skin_Dispose() {
            skinCapsuleCollider = null;
            sparedAvatar = null;
            simpleShadow = null;
            mainAvatar = null;
            skinNode = null;
        }
        #endregion
        #endregion
        #region Skin_Quality
        //skin level
        public int avatarSkinQualityLevel {
            // Each quality property below follows the same pattern: setting an equal value does
            // nothing, while a new value is stored and its updater re-applies settings to
            // mainAvatar. Here the updater is the full Skin_UpdateAvatarQuality cascade, not only
            // skin quality. An index of -1 means unset.
            get {
                return m_AvatarSkinQualityIndex;
            }
            set {
                if (m_AvatarSkinQualityIndex == value) {
                    return;
                }
                m_AvatarSkinQualityIndex = value;
                Skin_UpdateAvatarQuality();
            }
        }
        //mount material
        public int avatarMountMaterialQualityLevel {
            get {
                return m_AvatarMountQualityIndex;
            }
            set {
                if (m_AvatarMountQualityIndex == value) {
                    return;
                }
                m_AvatarMountQualityIndex = value;
                Skin_UpdateAvatarQuality();
            }
        }
        //fur material
        public int avatarMountFurQualityIndex {
            get {
                return m_AvatarMountFurQualityIndex;
            }
            set {
                if (m_AvatarMountFurQualityIndex == value) {
                    return;
                }
                m_AvatarMountFurQualityIndex = value;
                Skin_UpdateAvatarQuality();
            }
        }

        //Effect Quality
        public int avatarEffectQualityIndex {
            get {
                return m_AvatarEffectQualityIndex;
            }
            set {
                if (m_AvatarEffectQualityIndex == value) {
                    return;
                }
                m_AvatarEffectQualityIndex = value;
                Skin_UpdateAvatarQuality();
            }
        }
        /// <summary>
        /// This threshold and the downgrade level below re-run only the effect quality update, not
        /// the full cascade.
        /// </summary>
        public int avatarEffectQualityCullingIndex {
            get {
                return m_AvatarEffectQualityCullingIndex;
            }
            set {
                if (m_AvatarEffectQualityCullingIndex == value) {
                    return;
                }
                m_AvatarEffectQualityCullingIndex = value;
                Skin_UpdateEffectQuality();
            }
        }

        public int avatarEffectQualityCullingQuailty {
            get {
                return m_AvatarEffectQualityCullingQuailty;
            }
            set {
                if (m_AvatarEffectQualityCullingQuailty == value) {
                    return;
                }
                m_AvatarEffectQualityCullingQuailty = value;
                Skin_UpdateEffectQuality();
            }
        }

        //material Quality
        public int avatarMaterialQualityIndex {
            get {
                return m_AvatarMaterialQualityIndex;
            }
            set {
                if (m_AvatarMaterialQualityIndex == value) {
                    return;
                }

                m_AvatarMaterialQualityIndex = value;
                Skin_UpdateAvatarQuality();
            }
        }
        //Shadow Quality
        public int avatarShadowQualityIndex {
            get {
                return m_AvatarShadowQualityIndex;
            }
            set {
                if (m_AvatarShadowQualityIndex == value) {
                    return;
                }
                m_AvatarShadowQualityIndex = value;
                Skin_UpdateAvatarQuality();
            }
        }

        /// <summary>
        /// The stored value is a key for GlobalQualitySetting, not a LOD level;
        /// Skin_UpdateAvatarCulling resolves it.
        /// </summary>
        public int avatarCullingIndex {
            get {
                return m_AvatarCullingIndex;
            }
            set {
                if (m_AvatarCullingIndex == value) {
                    return;
                }
                m_AvatarCullingIndex = value;
                Skin_UpdateAvatarCulling();
            }
        }

        public bool shadowVisible {
            get {
                return m_ShadowVisible;
            }
            set {
                if (m_ShadowVisible == value) {
                    return;
                }
                m_ShadowVisible = value;
                Skin_UpdateShadowQuality();
            }
        }

        //animator update
        public int avatarAnimatorCullingIndex {
            // Also a GlobalQualitySetting key; the resolved threshold picks the animator update
            // mode.
            get {
                return m_AvatarAnimatorCullingIndex;
            }
            set {
                if (m_AvatarAnimatorCullingIndex == value) {
                    return;
                }
                m_AvatarAnimatorCullingIndex = value;
                Skin_UpdateAnimatorQuality();
            }
        }
        //springBone
        public int avatarSpringBoneQualityIndex {
            get {
                return m_AvatarSpringBoneQualityIndex;
            }
            set {
                if (m_AvatarSpringBoneQualityIndex == value) {
                    return;
                }
                m_AvatarSpringBoneQualityIndex = value;
                Skin_UpdateSpringBoneQuality();
            }
        }

        /// <summary>
        /// Hides or shows the entity through visibility tag 512 by culling LOD. A resolved
        /// threshold of -1 leaves visibility alone. With threshold 3, LOD 3 or above hides and LOD
        /// 2 shows.
        /// </summary>
        public void Skin_UpdateAvatarCulling() {
            if (mainAvatar) {
                int culling = GlobalQualitySetting.GetQuality(avatarCullingIndex);
                if (culling != -1) {
                    if (cullingLod >= culling) {
                        SetVisible(512, false);
                    } else {
                        SetVisible(512, true);
                    }
                }
            }
        }
        /// <summary>
        /// Applies skin and material quality, with -1 mapped to Normal, and then re-runs the
        /// effect, shadow, spring bone, fur, mount material and decorate updaters.
        /// </summary>
        public void Skin_UpdateAvatarQuality() {
            if (mainAvatar) {
                int val = this.avatarSkinQualityLevel;
                if (val != -1) {
                    mainAvatar.skinQuality = (XAvatar.SkinQuality)val;
                } else {
                    mainAvatar.skinQuality = XAvatar.SkinQuality.Normal;
                }
                val = avatarMaterialQualityIndex;
                if (val != -1) {
                    mainAvatar.materialQuality = (XAvatar.MaterialQuality)val;
                } else {
                    mainAvatar.materialQuality = XAvatar.MaterialQuality.Normal;
                }

                // Only the local player gets a LOD group factor of 0.2; other entities keep
                // whatever factor the avatar already has.
                if (IsLocalPlayer()) {
                    mainAvatar.lodGroupFactor = 0.2f;
                }
               
                Skin_UpdateEffectQuality();
                Skin_UpdateShadowQuality();
                Skin_UpdateSpringBoneQuality();
                Skin_UpdateFurMaterialQuality();
                Skin_UpdateMaterialQuality();
                Skin_UpdateDecorateQuality();
            }
        }
        private void Skin_UpdateMaterialQuality() {
            if (!mainAvatar) {
                return;
            }
            int val = avatarMountMaterialQualityLevel;
            if (val != -1) {
                mainAvatar.mountMaterialQuality = (XAvatar.MaterialQuality)val;
            } else {
                mainAvatar.mountMaterialQuality = XAvatar.MaterialQuality.Normal;
            }
        }
        /// <summary>
        /// Sets effect quality, lowered when the entity is culled far enough. An index of -1 leaves
        /// the avatar's effect quality unchanged.
        /// </summary>
        private void Skin_UpdateEffectQuality() {
            if (!mainAvatar) {
                return;
            }
            int val = avatarEffectQualityIndex;
            if (val != -1) {
                int cullingQuality = m_AvatarEffectQualityCullingIndex;
                // Lowering applies when a culling threshold is set, LOD is at or beyond it, and
                // the reduced level is not above the current one. Quality 2 always drops to 0, and
                // any other value drops to the reduced level. With reset defaults (reduced level
                // 2), quality 2 at a far LOD becomes 0. Quality 1 with reduced level 0 becomes 0.
                if (cullingQuality != -1 && cullingLod >= cullingQuality && avatarEffectQualityCullingQuailty <= val) {
                    val = val == 2 ? 0 : avatarEffectQualityCullingQuailty;
                }
                mainAvatar.effectQuality = (XAvatar.EffectQuality)val;
            }
        }
        /// <summary>
        /// Shadows come from two checks: LOD within shadowCullingDistance, and the entity being
        /// visible with shadowVisible set. If either fails, the result is Low only when the entity
        /// is visible but too far and the quality index is above 0; otherwise it is None. If both
        /// pass, the index is cast directly, and -1 leaves it unchanged. With distance 1 and
        /// quality 2, LOD 2 gives Low and LOD 1 gives 2.
        /// </summary>
        private void Skin_UpdateShadowQuality() {
            if (!mainAvatar) {
                return;
            }

            bool cullVisible = shadowCullingDistance >= cullingLod;
            bool isVisualableVisible = IsVisible(GMEntity.EntityVisibleTag.None) ? shadowVisible : false;

            if (!isVisualableVisible || !cullVisible) {
                int val = avatarShadowQualityIndex;
                if (cullVisible || !isVisualableVisible || val <= 0) {
                    mainAvatar.shadowQuality = XAvatar.ShadowQuality.None;
                } else {
                    mainAvatar.shadowQuality = XAvatar.ShadowQuality.Low;
                }
                return;
            }

            int quality = avatarShadowQualityIndex;
            if (quality != -1) {
                mainAvatar.shadowQuality = (XAvatar.ShadowQuality)quality;
            }
        }
        #region Skin_damate_Quality
        /// <summary>
        /// Sets the LOD thresholds of the three decorate slots; -1 keeps a slot's current
        /// threshold. The update is marked as needed only if a given value differs (&amp;&amp;
        /// binds before ||). Without isUpdate, the change is applied by the next
        /// Skin_UpdateAvatarQuality or a culling change that crosses a threshold.
        /// </summary>
        public void Skin_SetDecorateQuality(int type1, int type2, int type3, bool isUpdate = false) {
            if (type1 != -1 && m_AvatarDecorateQualityTypeLod1 != type1 || type2 != -1 && m_AvatarDecorateQualityTypeLod2 != type2 || type3 != -1 && m_AvatarDecorateQualityTypeLod3 != type3) {
                m_IsNeedUpdateDecorate = true;
            }
            m_AvatarDecorateQualityTypeLod1 = type1 == -1 ? m_AvatarDecorateQualityTypeLod1 : type1;
            m_AvatarDecorateQualityTypeLod2 = type2 == -1 ? m_AvatarDecorateQualityTypeLod2 : type2;
            m_AvatarDecorateQualityTypeLod3 = type3 == -1 ? m_AvatarDecorateQualityTypeLod3 : type3;
            if (isUpdate) {
                Skin_UpdateDecorateQuality();
            }
        }
        /// <summary>
        /// Applies decorate quality per slot: -1 does all three, 1 to 3 does one slot (avatar slot
        /// index 0 to 2). A slot uses quality 0 when LOD is beyond its threshold and 2 otherwise.
        /// With threshold 2, LOD 3 gives 0 and LOD 2 gives 2. Slots with threshold -1 are skipped.
        /// </summary>
        private void Skin_UpdateDecorateQuality(int updateTypeId = -1) {
            if (!m_IsNeedUpdateDecorate) {
                return;
            }
            if (!mainAvatar) {
                return;
            }
            // The dirty flag is cleared even when one slot is updated, so the culling handler sets
            // it again before each slot. With no avatar the flag stays set and the update waits.
            m_IsNeedUpdateDecorate = false;
            if (updateTypeId == -1 || updateTypeId == 1) {
                if (m_AvatarDecorateQualityTypeLod1 != -1) {
                    mainAvatar.SetSkinDecorateQuality((XAvatar.DecorateQuality)(cullingLod > m_AvatarDecorateQualityTypeLod1 ? 0 : 2), 0);
                }
            }
            if (updateTypeId == -1 || updateTypeId == 2) {
                if (m_AvatarDecorateQualityTypeLod2 != -1) {
                    mainAvatar.SetSkinDecorateQuality((XAvatar.DecorateQuality)(cullingLod > m_AvatarDecorateQualityTypeLod2 ? 0 : 2), 1);
                }
            }
            if (updateTypeId == -1 || updateTypeId == 3) {
                if (m_AvatarDecorateQualityTypeLod3 != -1) {
                    mainAvatar.SetSkinDecorateQuality((XAvatar.DecorateQuality)(cullingLod > m_AvatarDecorateQualityTypeLod3 ? 0 : 2), 2);
                }
            }
        }
        #endregion

        #region Mount_Quality
        public int avatarFurMaterialQualityIndex {
            get {
                return m_AvatarFurMaterialQualityIndex;
            }
            set {
                if (m_AvatarFurMaterialQualityIndex == value) {
                    return;
                }
                m_AvatarFurMaterialQualityIndex = value;
                Skin_UpdateFurMaterialQuality();
            }
        }
        /// <summary>
        /// A fur index of -1 maps to Normal. This runs both from the cascade and on body or mount
        /// load.
        /// </summary>
        private void Skin_UpdateFurMaterialQuality() {
            if (!mainAvatar) {
                return;
            }
            int quality = avatarFurMaterialQualityIndex;
            if (quality != -1) {
                mainAvatar.furMaterialQuality = (XAvatar.MaterialQuality)quality;
            } else {
                mainAvatar.furMaterialQuality = XAvatar.MaterialQuality.Normal;
            }
        }

        public int avatarHairMaterialQualityIndex {
            get {
                return m_AvatarHairMaterialQualityIndex;
            }
            set {
                if (m_AvatarHairMaterialQualityIndex == value) {
                    return;
                }
                m_AvatarHairMaterialQualityIndex = value;
                Skin_UpdateHairMaterialQuality();
            }
        }
        private void Skin_UpdateHairMaterialQuality() {
            if (!mainAvatar) {
                return;
            }
            int quality = avatarHairMaterialQualityIndex;
            if (quality != -1) {
                mainAvatar.hairMaterialQuality = (XAvatar.MaterialQuality)quality;
            } else {
                mainAvatar.hairMaterialQuality = XAvatar.MaterialQuality.Normal;
            }
        }
        #endregion

        /// <summary>
        /// The animator culling key is resolved to a LOD threshold. If it is unset (-1) or LOD is
        /// within it, animators use Normal update; beyond it they switch to AnimatePhysics.
        /// </summary>
        private void Skin_UpdateAnimatorQuality() {
            if (!mainAvatar) {
                return;
            }

            int quality = GlobalQualitySetting.GetQuality(avatarAnimatorCullingIndex);
            if (quality == -1 || cullingLod <= quality) {
                Anim_SetUpdateMode(AnimatorUpdateMode.Normal, -1);
            } else {
                Anim_SetUpdateMode(AnimatorUpdateMode.AnimatePhysics, -1);
            }
        }

        /// <summary>
        /// An index of -1 leaves spring bones untouched. Any other index looks up the body's
        /// SpringManager once and caches it, and the manager ends up disabled.
        /// </summary>
        private void Skin_UpdateSpringBoneQuality() {
            if (!mainAvatar) {
                return;
            }

            if (avatarSpringBoneQualityIndex == -1) {
                return;
            }
            if (!springManager) {
                XAvatarPart body = mainAvatar.GetPart(XAvatar.bodyType);
                if (body != null && body.transform) {
                    springManager = body.transform.GetComponent<SpringManager>();
                }
            }

            if (springManager) {
                springManager.enabled = false;
            }
        }

        /// <summary>
        /// Runs when the culling LOD changes. Each threshold-based setting is re-applied only when
        /// the LOD crosses its threshold in either direction. With threshold 2, a move from 2 to 3
        /// or from 3 to 2 triggers it, but 3 to 4 does not. lodMax is not used.
        /// </summary>
        private void Skin_OnXCullingDistance(int lastLod, int lod, int lodMax) {
            if (lastLod <= m_AvatarDecorateQualityTypeLod1 && lod > m_AvatarDecorateQualityTypeLod1 ||
                lastLod > m_AvatarDecorateQualityTypeLod1 && lod <= m_AvatarDecorateQualityTypeLod1) {
                m_IsNeedUpdateDecorate = true;
                Skin_UpdateDecorateQuality(1);
            }

            if (lastLod <= m_AvatarDecorateQualityTypeLod2 && lod > m_AvatarDecorateQualityTypeLod2 ||
               lastLod > m_AvatarDecorateQualityTypeLod2 && lod <= m_AvatarDecorateQualityTypeLod2) {
                m_IsNeedUpdateDecorate = true;
                Skin_UpdateDecorateQuality(2);
            }

            if (lastLod <= m_AvatarDecorateQualityTypeLod3 && lod > m_AvatarDecorateQualityTypeLod3 ||
               lastLod > m_AvatarDecorateQualityTypeLod3 && lod <= m_AvatarDecorateQualityTypeLod3) {
                m_IsNeedUpdateDecorate = true;
                Skin_UpdateDecorateQuality(3);
            }

            if (lastLod <= shadowCullingDistance && lod > shadowCullingDistance) {
                Skin_UpdateShadowQuality();
            } else if (lastLod > shadowCullingDistance && lod <= shadowCullingDistance) {
                Skin_UpdateShadowQuality();
            }

            // The animator threshold is checked only when resolved; -1 means no LOD-based
            // switching.
            int animatorQuality = GlobalQualitySetting.GetQuality(avatarAnimatorCullingIndex);
            if (animatorQuality != -1) {
                if (lastLod <= animatorQuality && lod > animatorQuality) {
                    Skin_UpdateAnimatorQuality();
                } else if (lastLod > animatorQuality && lod <= animatorQuality) {
                    Skin_UpdateAnimatorQuality();
                }
            }
            // Avatar culling and effect quality are re-evaluated on every LOD change, not just on
            // crossings.
            Skin_UpdateAvatarCulling();
            Skin_UpdateEffectQuality();
        }

        /// <summary>
        /// Writes the fields directly, which bypasses the setters, so nothing is pushed to the
        /// avatar here. Shadows are re-enabled with culling distance 1, the effect reduced level
        /// returns to 2, and the other listed indexes and decorate thresholds return to -1. Fur,
        /// hair, mount material, mount fur and animator indexes are left as they are.
        /// </summary>
        private void Skin_Quality_Release() {
            m_ShadowVisible = true;
            shadowCullingDistance = 1;

            m_AvatarSkinQualityIndex = -1;
            m_AvatarEffectQualityIndex = -1;
            m_AvatarMaterialQualityIndex = -1;
            m_AvatarShadowQualityIndex = -1;
            m_AvatarEffectQualityCullingIndex = -1;
            m_AvatarEffectQualityCullingQuailty = 2;
            m_AvatarSpringBoneQualityIndex = -1;
            m_AvatarCullingIndex = -1;
            m_AvatarDecorateQualityTypeLod1 = -1;
            m_AvatarDecorateQualityTypeLod2 = -1;
            m_AvatarDecorateQualityTypeLod3 = -1;
            m_IsNeedUpdateDecorate = false;
        }
        #endregion
        #region Move_Tween

        public void Tween_FaceToTarget(Transform ts, float time = 0.2f, bool isAxisY = true) {
            // Uses the target's local position, compared against this entity's local position.
            Tween_FaceToTarget(ts.localPosition, time, isAxisY);
        }

        /// <summary>
        /// Turns the entity toward a point. Any running rotation is stopped first. With isAxisY
        /// both heights are zeroed, so only yaw changes: from (0,5,0) toward (3,0,4) the direction
        /// is (0.6,0,0.8).
        /// </summary>
        public void Tween_FaceToTarget(Vector3 tpos, float time = 0.2f, bool isAxisY = true) {
            Move_StopRotaction();
            Quaternion tarRotation = Quaternion.identity;
            Vector3 mpos = transform.localPosition;

            if (isAxisY) {
                tpos.y = mpos.y = 0;
            }

            Vector3 newDir = (tpos - mpos).normalized;
            // A target at the entity's own position gives no direction, so the call returns and
            // the rotation stays as it was.
            if (newDir == Vector3.zero) {
                return;
            }

            tarRotation = Quaternion.LookRotation(newDir);

            m_Move_TargetDiraction = newDir;
            m_Move_TargetQuaternion = tarRotation;

            // A time of zero or less snaps to the target rotation at once. Otherwise the time is
            // stored for the move code to turn over.
            if (time <= 0) {
                Move_UpdateRotation(1f);
            }
            else {
                rotactionSpeed = time;
            }
        }

        public void Tween_SetAngle(float anglex, float angley, float anglez, float time = 2f) {
            Quaternion tarRotation = Quaternion.Euler(anglex, angley, anglez);
            // The target direction field receives the Euler angles themselves, not a unit
            // direction. Unlike the face methods, the current rotation is not stopped first.
            m_Move_TargetDiraction = new Vector3(anglex, angley, anglez);
            m_Move_TargetQuaternion = tarRotation;

            if (time <= 0) {
                Move_UpdateRotation(1f);
            }
            else {
                rotactionSpeed = time;
            }
        }

        public void Tween_SetScale(float x, float y, float z, float time = 2f, Ease ease = Ease.Unset) {
            // The previous scale tween is killed without completing, so the new one starts from
            // the scale reached so far.
            if (scaleTween != null) {
                scaleTween.Kill(false);
            }
            scaleTween = transform.DOScale(new Vector3(x, y, z), time).SetEase(ease);
        }

        public void Tween_FaceToTargetPoint(float x, float y, float z, float time = 0.2f, bool isAxisY = true) {
            Tween_FaceToTarget(new Vector3(x, y, z), time, isAxisY);
        }

        /// <summary>
        /// Default time 0 snaps instantly. An unknown entity id does nothing.
        /// </summary>
        public void Tween_FaceToEntity(int entityId, float time = 0, bool isAxisY = true) {
            GMEntity target = GMEntityManager.GetEntity(entityId);
            if (target != null) {
                Tween_FaceToTarget(target.transform.localPosition, time, isAxisY);
            }
        }

        private void Tween_Release() {
            // Kills every tween on this transform, the scale tween included, without jumping to
            // their end values.
            transform.DOKill(false);
        }
        #endregion

        #region Utility
        /// <summary>
        /// Toggles the first Collider on the part's root transform in the main or spare avatar. A
        /// missing avatar, part or collider does nothing.
        /// </summary>
        public void Utility_SetPartColliderEnalbed(int partType, bool enabled, bool isMainAvatar = true) {
            XAvatar avatar = isMainAvatar ? mainAvatar : sparedAvatar;
            if (avatar) {
                XAvatarPart part = avatar.GetPart(partType);
                if (part != null && part.transform) {
                    Collider col = part.transform.GetComponent<Collider>();
                    if (col) {
                        col.enabled = enabled;
                    }
                }
            }
        }

        public bool Utility_IsPartExist(int partType, bool isMainAvatar = true) {
            bool ret = false;
            XAvatar avatar = isMainAvatar ? mainAvatar : sparedAvatar;
            if (avatar) {
                XAvatarPart part = avatar.GetPart(partType);
                if (part != null && part.transform) {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Visible means the part exists, has a transform and reports itself visible.
        /// </summary>
        public bool Utility_IsPartVisible(int partType, bool isMainAvatar = true) {
            bool ret = false;
            XAvatar avatar = isMainAvatar ? mainAvatar : sparedAvatar;
            if (avatar) {
                XAvatarPart part = avatar.GetPart(partType);
                if (part != null && part.visible && part.transform) {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Like Skin_InitCollider, this copies the part's capsule scaled by Y, but it prefers the
        /// character controller whenever one exists. It skips the 1.08 height adjustment and slope
        /// limit and leaves the part's capsule enabled.
        /// </summary>
        public void Utility_SyncColliderByPart(int partType, bool isMainAvatar = true) {
            XAvatar avatar = isMainAvatar ? mainAvatar : sparedAvatar;
            if (avatar) {
                XAvatarPart part = avatar.GetPart(partType);
                if (part != null && part.transform) {
                    CapsuleCollider col = part.transform.GetComponent<CapsuleCollider>();
                    if (col) {
                        float mulY = col.transform.localScale.y;
                        if (moveCharacterController) {
                            moveCharacterController.center = col.center * mulY;
                            moveCharacterController.radius = col.radius * mulY;
                            moveCharacterController.height = col.height * mulY;
                        } else if (skinCapsuleCollider) {
                            skinCapsuleCollider.center = col.center * mulY;
                            skinCapsuleCollider.radius = col.radius * mulY;
                            skinCapsuleCollider.height = col.height * mulY;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The character controller's radius takes precedence. Without it the skin capsule's radius
        /// is used, and 0 if neither exists.
        /// </summary>
        public float Utility_GetMainSkinRadius() {
            if (!m_Move_CharacterController) {
                return skinCapsuleCollider ? skinCapsuleCollider.radius : 0;
            }

            return m_Move_CharacterController.radius;
        }

        /// <summary>
        /// Returns the part capsule's radius times the part's Y scale: 0.5 at scale 2 gives 1.0. A
        /// missing avatar, part or capsule gives 0.
        /// </summary>
        public float Utility_GetSkinRadiusByPart(int partType, bool isMainAvatar = true) {
            float radius = 0f;
            XAvatar avatar = isMainAvatar ? mainAvatar : sparedAvatar;
            if (avatar) {
                XAvatarPart part = avatar.GetPart(partType);
                if (part != null && part.transform) {
                    CapsuleCollider col = part.transform.GetComponent<CapsuleCollider>();
                    if (col) {
                        float mulY = col.transform.localScale.y;
                        radius = col.radius * mulY;
                    }
                }
            }
            return radius;
        }

        /// <summary>
        /// Sends a diameter to the hot radius slot. A part capsule of radius 0.5 at Y scale 2 gives
        /// 2.0. Without a part capsule, the skin capsule's radius is used, still multiplied by the
        /// part's scale.
        /// </summary>
        public void Utility_SyncHotRadiusByPart(int partType, int hotIdx, bool isMainAvatar = true) {
            XAvatar avatar = isMainAvatar ? mainAvatar : sparedAvatar;
            if (avatar) {
                XAvatarPart part = avatar.GetPart(partType);
                if (part != null && part.transform) {
                    CapsuleCollider col = part.transform.GetComponent<CapsuleCollider>();
                    float mulY = part.transform.localScale.y;
                    if (!col) {
                        col = skinCapsuleCollider;
                    }

                    if (col) {
                        HotRadius_SetRadius(hotIdx, col.radius * 2f * mulY);
                    }
                }
            }
        }

        /// <summary>
        /// A part type of -1 means the body. A missing avatar returns null.
        /// </summary>
        public XAvatarPart Utility_GetPartByType(int partType, bool isMainAvatar = true) {
            if (partType == -1) {
                partType = XAvatar.bodyType;
            }

            XAvatar avatar = isMainAvatar ? mainAvatar : sparedAvatar;
            if (avatar) {
                return avatar.GetPart(partType);
            }
            return null;
        }
        #endregion
    }
}
