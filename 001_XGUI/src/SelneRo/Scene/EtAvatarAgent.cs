/*
 * Keeps a set of pooled avatar objects under one parent transform, shows one of them at a time as
 * the current avatar, and loads skeleton and mesh parts into it. ShowModel picks the current
 * avatar by a 1-based index and takes a new one from the pool when the index is one past the list.
 * LoadPartAsync queues a completion callback per part type in one of two dictionaries. The
 * avatar's skeleton and mesh callbacks run and remove that entry once the finished asset path
 * matches the queued one. ResetEx and Reset bump a shared counter, so callbacks that
 * LoadPartAsyncLua wrapped before that point do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelneRo.Mapfting;


namespace SelneRo.Scene
{
    public class EtAvatarAgent
    {
        /// <summary>
        /// Pending skeleton completion callbacks, keyed by part type. Each entry holds the awaited
        /// path and a multicast callback, and OnSkeletonDone removes it on a matching completion.
        /// </summary>
        protected Dictionary<int, EtACall> m_SkeletonChanged = new Dictionary<int, EtACall>();
        /// <summary>
        /// Works like m_SkeletonChanged for mesh loads and is drained by OnMeshDone.
        /// </summary>
        protected Dictionary<int, EtACall> m_meshChanged = new Dictionary<int, EtACall>();
        public class EtACall
        {
            public int type;
            public string path;
            public ActionX fun;
        }
        /// <summary>
        /// The flag and the counter together let a load callback detect a ResetEx or Reset issued
        /// after its load started. The counter still catches the reset when a later load has set
        /// the flag back to false.
        /// </summary>
        protected bool isResetEx = false;
        protected int resetExCount = 0;
        #region 基础属性
        protected Transform parent;
        private List<XAvatar> avatars;
        private XAvatar curAvatar;
        public string entityName = "";
        public string m_combineID = "";
        private int m_entityType = (int)EntityTypeEnum.None;
        protected bool bVisible = true;
        #endregion
        private ActionX<int> lua_PreSkeletonChange;
        private ActionX<int> lua_MeshChanged;
        public ActionX<int> onPreSkeletonChange
        {
            get
            {
                return lua_PreSkeletonChange;
            }
            set
            {
                lua_PreSkeletonChange = value;
            }
        }
        public ActionX<int> onMeshChanged
        {
            get
            {
                return lua_MeshChanged;
            }
            set
            {
                lua_MeshChanged = value;
            }
        }
        /// <summary>
        /// Builds the first avatar and shows it as model 1, so curAvatar is set once construction
        /// finishes.
        /// </summary>
        public EtAvatarAgent(Transform pt, int eyType)
        {
            m_entityType = eyType;
            parent = pt;
            avatars = new List<XAvatar>();
            ProductAvatar();
            ShowModel(1);
        }
        public void SetLocalScale(float x, float y, float z)
        {
            parent.localScale = new Vector3(x, y, z);

        }
        public void SetLocalPosition(float x, float y, float z)
        {
            parent.localPosition = new Vector3(x, y, z);
        }
        public int entityType
        {
            get
            {
                return m_entityType;
            }
            set
            {
                m_entityType = value;
                // For the main player the static XAvatar.main always points to avatars[0], or null
                // when the list is empty, even when another avatar is current.
                if (entityType == (int)EntityTypeEnum.MainPlayer)
                {
                    XAvatar.main = avatars != null && avatars.Count > 0 ? avatars[0] : null;
                }
                if (avatars != null && avatars.Count > 0)
                {
                    foreach (var ava in avatars)
                        ava.entityType = entityType;
                }
            }
        }
        /// <summary>
        /// Takes an "avatarO" object from the pool, adds an XAvatar if it lacks one, and wires its
        /// three callbacks to this agent. The name carries the new count, so the second avatar is
        /// named "avatar_2".
        /// </summary>
        private void ProductAvatar()
        {
            GameObject gobj = GopManager.Instance.TryGet(GopManager.Empty).Get("avatarO", true);
            gobj.SetActive(true);
            gobj.transform.SetParentOEx(parent);
            var avtar = gobj.GetComponent<XAvatar>();
            if (avtar == null)
            {
                avtar = gobj.AddComponent<XAvatar>();
            }
            avtar.entityType = entityType;
            avtar.isUI = false;
            avatars.Add(avtar);
            gobj.name = "avatar_" + avatars.Count;
            avtar.onMeshChange = OnMeshDone;
            avtar.onPreSkeletionChange = OnPreSkeletionDone;
            avtar.onSkeletonChange = OnSkeletonDone;
        }

        private int model_type = -1;
        public virtual bool ShowModel(int type)
        {
            // Asking for the model already shown does nothing and returns false. Reset sets
            // model_type to -1, so after it any type passes this check.
            if (model_type == type)
                return false;
            model_type = type;
            // Only one avatar is created per call, which covers a type exactly one past the
            // current count. With one avatar, ShowModel(2) creates the second.
            if (type > avatars.Count)
            {
                ProductAvatar();
            }
            // Converts the 1-based type to a list index: ShowModel(2) activates avatars[1] and
            // makes it current, while every other avatar is deactivated and has Clear called on
            // it.
            type--;
            for (int i = 0; i < avatars.Count; i++)
            {
                if (i == type)
                {
                    avatars[i].gameObject.SetActive(true);
                    curAvatar = avatars[i];
                }
                else
                {
                    avatars[i].gameObject.SetActive(false);
                    avatars[i].Clear();
                }
            }
            return true;
        }

        public void LoadPartAsyncLua(int type, string skeleton, string mesh, int attachPartType = -1, string attachBoneName = null, ActionX skeletoncomplete = null)
        {
            // Clears the flag left by an earlier ResetEx and records the counter, so the wrapped
            // callback runs only if no ResetEx or Reset happens before the load finishes. The
            // wrapper is never null, so LoadPartAsync always queues it.
            isResetEx = false;
            int resetExAtStart = resetExCount;
            LoadPartAsync(type, skeleton, mesh, attachPartType, attachBoneName, delegate { 
                if(!isResetEx && resetExAtStart == resetExCount)
                    skeletoncomplete?.Invoke(); 
            });
        }
        protected void LoadPartAsync(int type, string skeleton, string mesh, int attachPartType = -1, string attachBoneName = null, ActionX skeletoncomplete = null)
        {
            // With both paths empty nothing loads and the callback is never called.
            if (string.IsNullOrEmpty(skeleton) && string.IsNullOrEmpty(mesh))
                return;
            // A path missing from AssetUtility logs and returns before any load, so
            // skeletoncomplete is not called in that case either.
            if (!string.IsNullOrEmpty(skeleton) && !AssetManagement.AssetUtility.Contains(skeleton))
            {
                Debug.Log(string.Format("<color=#ff0000>[Entity] 实体 skeleton 不存在 {0}  ==>> {1}</color>", skeleton, entityName));
                return;
            }

            if (!string.IsNullOrEmpty(mesh) && !AssetManagement.AssetUtility.Contains(mesh))
            {
                Debug.Log(string.Format("<color=#ff0000>[Entity] 实体 mesh 不存在 {0}  ==>> {1}</color>", mesh, entityName));
                return;
            }
            // HadPart returns false for an empty path. This shortcut therefore runs only when both
            // paths are given and both have already finished for this part type; the callback then
            // runs at once, without a load.
            var bol1 = HadPart(type, skeleton);
            var bol2 = HadPart(type, mesh);
            if (bol1 && bol2)
            {
                if (skeletoncomplete != null)
                    skeletoncomplete.Invoke();
                return;
            }
            // The callback is queued under the skeleton when the skeleton still needs loading,
            // otherwise under the mesh. It goes into one dictionary only, so it runs on that
            // asset's completion alone.
            if (skeletoncomplete != null)
            {
                if (!string.IsNullOrEmpty(skeleton) && !bol1)
                {
                    EtACall ec = null;
                    if (m_SkeletonChanged.TryGetValue(type, out ec))
                    {
                        // A second request for the same path adds its callback and returns without
                        // loading again. A different path adds its callback and moves the entry to
                        // the new path.
                        if (ec.path != skeleton)
                        {
                            ec.path = skeleton;
                            ec.fun += skeletoncomplete;
                        }
                        else
                        {
                            ec.fun += skeletoncomplete;
                            return;
                        }
                    }
                    else
                    {
                        ec = new EtACall();
                        ec.path = skeleton;
                        ec.type = type;
                        ec.fun = skeletoncomplete;
                        m_SkeletonChanged.Add(type, ec);
                    }
                }
                else if (!string.IsNullOrEmpty(mesh) && !bol2)
                {
                    // Mirrors the skeleton branch above, keyed in m_meshChanged.
                    EtACall ec = null;
                    if (m_meshChanged.TryGetValue(type, out ec))
                    {
                        if (ec.path != mesh)
                        {
                            ec.path = mesh;
                            ec.fun += skeletoncomplete;
                        }
                        else
                        {
                            ec.fun += skeletoncomplete;
                            return;
                        }
                    }
                    else
                    {
                        ec = new EtACall();
                        ec.path = mesh;
                        ec.type = type;
                        ec.fun = skeletoncomplete;
                        m_meshChanged.Add(type, ec);

                    }
                }


            }
            // Reached after queueing a new or moved path, and also when there is no callback. Only
            // the already-finished case and a repeat of a pending path return before AddPart.
            curAvatar.AddPart(type, skeleton, mesh, attachPartType, attachBoneName);
        }

        public virtual void SetVisible(bool bol)
        {
            // bVisible is kept so the subclass can apply the same visibility to the follower parts
            // it moves out of the avatar.
            bVisible = bol;

            curAvatar.gameObject.SetActive(bol);
        }

        public void SetAvatarMaterialQualtiyAuto(bool bol)
        {
            if (avatars != null)
            {
                foreach (var ava in avatars)
                    ava.materialAutoQuality = bol;
            }
        }
        /// <summary>
        /// 渐变透明度）
        /// </summary>
        /// <param name="svalue">开始值</param>
        /// <param name="tvalue">目标值</param>
        /// <param name="duration">时间</param>
        public void Fade(float svalue, float tvalue, float duration)
        {
            curAvatar.Fade(svalue, tvalue, duration);
        }

        #region Avatar

        /// <summary>
        /// 是否开启角色阴影
        /// </summary>
        public bool isCastShadow
        {
            get
            {
                return curAvatar.isCastShadow;
            }
            set
            {
                curAvatar.isCastShadow = value;

            }
        }
        public void UpdateBoneEffQuality()
        {
            curAvatar.BoneEffectQualityChange(curAvatar.boneEffQuality);
        }
        public bool isXray
        {
            set
            {
                curAvatar.SetXray(value);
            }
            get
            {
                return curAvatar.extShaderName == "Xray";
            }
        }
        public void SetYinYang(bool value)
        {
            SetReplacementShader(
                value ? "X_Shader/C_Charactar/YinYang" : null);
        }

        public void SetReplacementShader(string shaderName)
        {
            // Unity's object test also treats a destroyed avatar as false, so a missing or
            // destroyed curAvatar skips the call.
            if (curAvatar)
            {
                curAvatar.SetReplacementShader(shaderName);
            }
        }
        public Transform GetBone(int type, string boneName)
        {
            XAvatarPart xAvarTmp = curAvatar.GetPart(type);
            if (xAvarTmp == null) return null;
            return xAvarTmp.GetBone(boneName);
        }

        public XAvatarPart GetPart(int type)
        {
            return curAvatar.GetPart(type);
        }

        /// <summary>
        /// 获取部件的根
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Transform GetPartTransform(int type)
        {
            XAvatarPart xAvarTmp = curAvatar.GetPart(type);
            if (xAvarTmp == null) return null;
            // Prefers the mesh root and falls back to the skeleton root, the reverse of the order
            // GetPartAnimator uses.
            return xAvarTmp.transformMesh != null ? xAvarTmp.transformMesh : xAvarTmp.transformSkeleton;
        }
        /// <summary>
        /// 获取部件骨架的根
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Transform GetPartSkeleteon(int type)
        {
            XAvatarPart xAvarTmp = curAvatar.GetPart(type);
            if (xAvarTmp == null) return null;
            return xAvarTmp.transformSkeleton;
        }
        public Animator GetPartAnimator(int type)
        {
            XAvatarPart xAvarTmp = curAvatar.GetPart(type);
            if (xAvarTmp == null) return null;
            // Prefers the skeleton root and adds an Animator when none is present, so a non-null
            // result always has one attached.
            Transform trsf = xAvarTmp.transformSkeleton != null ? xAvarTmp.transformSkeleton : xAvarTmp.transformMesh;
            if (trsf == null) return null;
            Animator aanimor = trsf.GetComponent<Animator>();
            if (aanimor == null)
                aanimor = trsf.gameObject.AddComponent<Animator>();
            return aanimor;
        }
        public virtual void RemovePart(int type)
        {

            // Queued callbacks for this type are dropped without being invoked before the part is
            // cleared.
            if (m_meshChanged.ContainsKey(type))
                m_meshChanged.Remove(type);
            if (m_SkeletonChanged.ContainsKey(type))
                m_SkeletonChanged.Remove(type);
            var part = curAvatar.GetPart(type);
            if (part != null)
                part.Clear();
        }
        public bool HadPart(int type, string pName)
        {
            if (string.IsNullOrEmpty(pName))
                return false;
            var part = curAvatar.GetPart(type);
            if (part != null)
            {
                // Either finished path counts, so a name matching the finished mesh path returns
                // true even when the caller passes it as a skeleton.
                if (part.doneSkeletonPath == pName || part.doneMeshPath == pName)
                    return true;
            }
            return false;
        }
        public bool DonePart(int type)
        {
            var part = curAvatar.GetPart(type);
            if (part != null)
            {
                // A part counts as done once either root transform exists, whichever paths were
                // requested.
                if (part.transformSkeleton != null || part.transformMesh != null)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// 设置部件缩放值
        /// </summary>
        /// <param name="tParty"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void SetPartScale(int tParty, float x, float y, float z)
        {

            var part = curAvatar.GetPart(tParty);
            if (part == null) return;
            Transform trn = part.transformSkeleton != null ? part.transformSkeleton : part.transformMesh;

            if (trn != null)
            {
                // The scale is set while the root sits under entityParent, so x, y and z are taken
                // relative to that transform. SetParent keeps world transforms when moving back,
                // so the resulting world scale holds under the original parent.
                var par = trn.parent;
                trn.SetParent(MapFtingPro.instance.entityParent);
                trn.localScale = new Vector3(x, y, z);
                trn.SetParent(par);
            }
        }
        public void SetHairColor(string color)
        {
            curAvatar.SetHairColor(color);
        }

        public void ChangeHairColor(string color)
        {
            // Unlike SetHairColor, which only sets the avatar's color, this also pushes the color
            // to the loaded hair part. Both steps are skipped when the color is unchanged.
            if (curAvatar.hairColor == color) return;
            curAvatar.SetHairColor(color);
            XAvatarPart xAvarTmp = GetPart((int)AvatarPart.Hair);
            if (xAvarTmp != null)
            {
                xAvarTmp.ChangeHairColor(color);
            }
        }
        /// <summary>
        /// 获取部件缩放值
        /// </summary>
        /// <param name="tParty"></param>
        /// <returns></returns>
        public float GetPartScale(int tParty, out float y, out float z)
        {
            var part = curAvatar.GetPart(tParty);
            // Reads the skeleton root first, else the mesh root. x is returned and y and z come
            // through the out parameters; all three are zero when there is no part or root.
            Transform trn = part == null ? null : (part.transformSkeleton != null ? part.transformSkeleton : part.transformMesh);
            y = 0;
            z = 0;
            if (trn != null)
            {
                Vector3 vec = trn.localScale;
                y = vec.y;
                z = vec.z;
                return vec.x;
            }
            return 0;
        }

        private void OnMeshDone(XAvatarPart part)
        {
            EtACall ec = null;
            if (m_meshChanged.TryGetValue(part.partType, out ec))
            {
                // A completion for a mesh other than the queued one leaves the entry in place, so
                // the callback waits for the path it was last moved to.
                if (ec.path == part.meshAsset)
                {
                    ec.fun();
                    m_meshChanged.Remove(part.partType);
                }
            }

            // The Lua hook hears about every finished mesh, whether or not a callback was queued
            // for it.
            if (lua_MeshChanged != null && part != null)
            {
                lua_MeshChanged.Invoke(part.partType);
            }
        }

        private void OnSkeletonDone(XAvatarPart part)
        {
            EtACall ec = null;
            if (m_SkeletonChanged.TryGetValue(part.partType, out ec))
            {
                // As in OnMeshDone, only a completion for the queued skeleton path runs and
                // removes the entry. The Lua skeleton hook is driven from OnPreSkeletionDone
                // instead.
                if (ec.path == part.skeletonAsset)
                {
                    ec.fun();
                    m_SkeletonChanged.Remove(part.partType);
                }
            }
        }
        private void OnPreSkeletionDone(XAvatarPart part)
        {
            if (lua_PreSkeletonChange != null && part != null)
            {
                lua_PreSkeletonChange.Invoke(part.partType);
            }
        }
        /// <summary>
        /// 清除外部附加的回调事件
        /// </summary>
        public virtual void ResetEx()
        {
            // Queued entries stay in the dictionaries. Callbacks wrapped before this call still
            // run on completion, but they see a changed count and do nothing.
            resetExCount++;
           
            isResetEx = true;
        }
        /// <summary>
        /// Returns every avatar to the pool and empties the list and curAvatar, so the next
        /// ShowModel builds a fresh avatar.
        /// </summary>
        public virtual void Reset()
        {
            m_SkeletonChanged.Clear();
            m_meshChanged.Clear();
            // Both Lua hooks and every queued callback are dropped, and the counter bump silences
            // wrapped callbacks still held elsewhere.
            onPreSkeletonChange = null;
            onMeshChanged = null;
            isResetEx = true;
            resetExCount++;
            var pool = GopManager.Instance.TryGet(GopManager.Empty);
            for (var kk = 0; kk < avatars.Count; kk++)
            {
                // The avatar's callbacks are unhooked before Clear and release, so a pooled avatar
                // keeps no link to this agent.
                avatars[kk].onSkeletonChange = null;
                avatars[kk].onMeshChange = null;
                avatars[kk].onPreSkeletionChange = null;
                avatars[kk].Clear();
                if (avatars[kk].gameObject != null && pool != null)
                {
                    pool.Release(avatars[kk].gameObject, "avatarO");
                }
            }
            avatars.Clear();
            curAvatar = null;
            model_type = -1;
        }

        #endregion

        public void UpdateBones()
        {
            if (curAvatar == null) return;
            // Runs each loaded part's own UpdateBones. Nothing happens after Reset, when curAvatar
            // is null.
            var iters = curAvatar.avatarParts.GetEnumerator();
            while (iters.MoveNext())
            {
                iters.Current.Value.UpdateBones();
            }
        }

        public XAvatar GetCurAvatar()
        {
            return curAvatar;
        }
        public Transform GetCurAvatarTransfrom()
        {
            return curAvatar != null ? curAvatar.transform : null;
        }
        public void Clean()
        {
            // Reset already nulls curAvatar. Clean also drops the parent, after which the scale
            // and position setters have no target.
            Reset();
            curAvatar = null;
            parent = null;
        }
    }
}
