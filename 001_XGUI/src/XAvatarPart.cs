/*
 * Manages one part of a composite avatar: a skeleton prefab, a mesh prefab, or both. Setting
 * skeletonAsset or meshAsset starts a load from the avatar object pool, then from the asset loader
 * or Resources depending on the owning XAvatar's loadType. When an instance arrives, the previous
 * one is released or destroyed, and bones are bound either by parenting under a named bone of
 * another part or by remapping the skinned renderer's bones by name. Skeleton completion also
 * builds an Animator override controller from per-action clips in a coroutine, and both halves
 * load bone-effect prefabs whose children are reparented onto matching bones. Every async callback
 * compares the captured asset name with the current request and checks isDestory, so stale results
 * are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using AssetManagement;
using UnityEngine;

public class XAvatarPart
{
    /// <summary>
    /// Part id as passed to XAvatar.GetPart; type 1 is checked in UpdateBones for a target still
    /// loading its mesh, and types 0 and 1 are the only ones given the "Xray" shader.
    /// </summary>
    private int m_PartType;
    /// <summary>
    /// Part type of another part whose bones this part attaches to; any value above 0 makes
    /// UpdateBones run even when only one of mesh or skeleton is present.
    /// </summary>
    private int m_AttachPartType;
    /// <summary>
    /// Name of a bone in the target part to parent this part under; the sentinel rootSk is swapped
    /// for the target skeleton's root name the first time UpdateBones resolves it.
    /// </summary>
    private string m_AttachBoneName;
    private XAvatar m_XAvatar;
    /// <summary>
    /// Requested names (m_MeshAsset, m_SkeletonAsset) against instantiated names (m_CurMeshAsset,
    /// m_CurSkeletonAsset): a mismatch means a load is pending, and the current names are the keys
    /// used when releasing to the pool.
    /// </summary>
    private string m_MeshAsset;
    private string m_SkeletonAsset;
    private string m_CurMeshAsset;
    private string m_CurSkeletonAsset;
    private GameObject m_SkeletonGameObject;
    private GameObject m_MeshGameObject;
    private XAvatarSkinned m_XAvatarSkinned;
    /// <summary>
    /// Bone name to Transform cache, built lazily by allBones and emptied by ClearSkeleton.
    /// </summary>
    private Dictionary<string, Transform> m_AllBones;
    /// <summary>
    /// Chooses the UpdateBones branch: when true the skeleton is parented under the mesh and the
    /// renderer's bone array is left alone; when false bones are remapped by name.
    /// </summary>
    private bool m_OptimeizeGameObjects;
    private Transform m_TransformSkeleton;
    private Transform m_TransformMesh;
    private SkinnedMeshRenderer m_SkinnedMeshRenderer;
    private string m_SklName;
    private string m_AnimatorControllerAssetName;
    /// <summary>
    /// Set once clips are applied in LoadAnimCoroutine; UpdateBoneEffectAttach turns trail
    /// renderers back on only after this.
    /// </summary>
    private bool isAnimComplete;
    private string m_FileName;
    /// <summary>
    /// Action names; each one names a clip "{m_SklName}_{action}.anim" and an effect prefab, and
    /// loaded clips fill override slots motion_1, motion_2 and so on in order.
    /// </summary>
    private string[] m_ActionNames;
    private Animator m_Animator;
    private RuntimeAnimatorController m_AnimatorController;
    private AnimationClipOverrides m_AnimationClipOverrides;
    private AnimatorOverrideController m_AnimatorOverrideController;
    /// <summary>
    /// Effect prefab asset name to the child transforms of that prefab's instance, which are hung
    /// on bones.
    /// </summary>
    private Dictionary<string, List<Transform>> m_AnimBoneEffect;
    /// <summary>
    /// Override slot name such as "motion_1" to the effect prefab asset name played with that slot.
    /// </summary>
    private Dictionary<string, string> m_AnimNameEffectDic;
    /// <summary>
    /// Effect prefab asset name to its root instance, kept so children can be gathered back before
    /// the root goes to the pool.
    /// </summary>
    private Dictionary<string, Transform> m_AnimBoneEffectRoot;
    /// <summary>
    /// Effect list currently shown by PlayAnimEffect; hidden when another animation's effects
    /// start.
    /// </summary>
    private List<Transform> m_CurBoneEffect;
    private Transform m_AnimBoneEffRoot;
    private Transform m_BoneEffRoot;
    /// <summary>
    /// Children of m_BoneEffRoot while they are parented to bones; ClearBoneEffect moves them back
    /// under the root.
    /// </summary>
    private List<Transform> m_BoneEffChilds;
    private string m_BoneEffAssetName;
    /// <summary>
    /// Set when the static bone effect arrives; LoadAnimCoroutine re-enables skeleton trails only
    /// if this is true.
    /// </summary>
    private bool isEffectCompelete;

    /// <summary>
    /// Sentinel value for attachBoneName meaning the target part's skeleton root.
    /// </summary>
    public static string rootSk = "skRoot";
    /// <summary>
    /// Light direction used with white light when the avatar is outside UI and uses automatic
    /// material quality.
    /// </summary>
    public static Vector3 globalEntityLightDir = new Vector3(0.41f, 1f, 0f);

    public int AttachPartType
    {
        get { return m_AttachPartType; }
    }

    public string AttachBoneName
    {
        get { return m_AttachBoneName; }
    }

    public XAvatar xAvatar
    {
        get { return m_XAvatar; }
    }

    /// <summary>
    /// Stores configuration only; nothing loads until skeletonAsset or meshAsset is assigned.
    /// </summary>
    public XAvatarPart(XAvatar xavatar, int partType, string mesh, string skeleton, int attachPartType, string attachBoneName)
    {
        m_XAvatar = xavatar;
        m_PartType = partType;
        m_AttachPartType = attachPartType;
        m_AttachBoneName = attachBoneName;
    }

    /// <summary>
    /// Initializes synchronously from given instances, using each object's name as its current
    /// asset name; m_MeshAsset is still null here, so the skeleton takes the skeleton-only path
    /// (its own materials and bone effects) before the mesh is set up.
    /// </summary>
    public XAvatarPart(XAvatar xavatar, int partType, GameObject mesh, GameObject skeleton, int attachPartType, string attachBoneName)
    {
        m_XAvatar = xavatar;
        m_PartType = partType;
        m_AttachPartType = attachPartType;
        m_AttachBoneName = attachBoneName;
        if (skeleton != null)
        {
            OnLoadFinishInitSkeleton(skeleton, skeleton.name);
        }
        if (mesh != null)
        {
            OnLoadFinishInitMesh(mesh, mesh.name);
        }
    }

    /// <summary>
    /// Reacts to a change of m_SkeletonAsset: clears on empty, skips if already instantiated, else
    /// loads and hands the instance to OnLoadFinishInitSkeleton.
    /// </summary>
    private void LoadSkeleton()
    {
        if (string.IsNullOrEmpty(m_SkeletonAsset))
        {
            ClearSkeleton();
            return;
        }
        if (m_SkeletonAsset == m_CurSkeletonAsset)
        {
            return;
        }
        // Captured so the callbacks can compare it with m_SkeletonAsset; if the property changed
        // while loading, the result is ignored.
        string sklAsset = m_SkeletonAsset;
        // A pooled instance is reused synchronously after being moved under the avatar's
        // transform.
        GameObject gameObject = GopManager.Instance.TryGet(GopManager.Avatar).Get(sklAsset, false);
        if (gameObject != null)
        {
            gameObject.transform.SetParent(m_XAvatar.CacheTransform);
            OnLoadFinishInitSkeleton(gameObject, sklAsset);
            return;
        }
        // loadType 0 loads through the asset loader; any other value uses Resources.LoadAsync.
        if ((int)m_XAvatar.loadType == 0)
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<GameObject>(sklAsset);
            if (loader == null)
            {
                return;
            }
            loader.onComplete += completedLoader =>
            {
                // Dropped when the request has changed, was cleared, the avatar transform is gone,
                // or the loader reported an error.
                if (m_SkeletonAsset != null && m_XAvatar.CacheTransform != null && m_SkeletonAsset == sklAsset && string.IsNullOrEmpty(loader.Error))
                {
                    // Avoids instantiating into an avatar that has already been destroyed.
                    if (xAvatar.isDestory)
                    {
                        return;
                    }
                    gameObject = loader.Instantiate<GameObject>(m_XAvatar.CacheTransform);
                    OnLoadFinishInitSkeleton(gameObject, sklAsset);
                }
            };
            return;
        }
        ResourceRequest req = Resources.LoadAsync<GameObject>(sklAsset);
        req.completed += operation =>
        {
            if (m_SkeletonAsset != null && m_SkeletonAsset == sklAsset && req.asset != null && m_XAvatar.CacheTransform != null)
            {
                if (xAvatar.isDestory)
                {
                    return;
                }
                gameObject = Object.Instantiate<GameObject>((GameObject)req.asset, m_XAvatar.CacheTransform);
                OnLoadFinishInitSkeleton(gameObject, sklAsset);
            }
        };
    }

    /// <summary>
    /// Clears first because ClearSkeleton releases the old instance under m_CurSkeletonAsset;
    /// overwriting that name before clearing would release it under the wrong pool key.
    /// </summary>
    private void OnLoadFinishInitSkeleton(GameObject go, string assetName)
    {
        ClearSkeleton();
        m_CurSkeletonAsset = assetName;
        m_SkeletonGameObject = go;
        // Only a part with no mesh requested lets the skeleton own the material component, since
        // then the skeleton carries the renderer.
        if (string.IsNullOrEmpty(m_MeshAsset))
        {
            InitXMaterialComponent(m_SkeletonGameObject);
        }
        OnSkeletonComplete();
    }

    /// <summary>
    /// Finishes a new skeleton: activates it, binds bones, resets its local transform, notifies the
    /// avatar, sets up effects, shadows and animation.
    /// </summary>
    private void OnSkeletonComplete()
    {
        m_SkeletonGameObject.SetActive(true);
        // Binding needs the mesh as well, or a target part to attach to; otherwise the skeleton is
        // just placed under its current parent.
        if (m_MeshGameObject != null || m_AttachPartType > 0)
        {
            UpdateBones();
        }
        // Runs after UpdateBones, which may have reparented the skeleton onto a bone, so an
        // attached part sits exactly at that bone's origin.
        transformSkeleton.localPosition = Vector3.zero;
        transformSkeleton.localRotation = Quaternion.identity;
        transformSkeleton.localScale = Vector3.one;
        m_XAvatar.OnSkeletionChange(this);
        // Skeleton-only part: effects are named after the skeleton and the shadow uses its
        // renderer. With a mesh, existing effects are re-attached to the new bones and dynamic
        // bones stay off until LoadAnimCoroutine turns them on.
        if (string.IsNullOrEmpty(m_MeshAsset))
        {
            LoadBoneEffect(m_SkeletonGameObject.name);
            if (m_XAvatar.isCastShadow)
            {
                UpdateShadow(false);
            }
        }
        else
        {
            UpdateBoneEffectAttach();
            DynamicBoneEnabled(false);
        }
        InitSklAnimation();
    }

    /// <summary>
    /// Only affects parts with a mesh, and only DynamicBone components on the skeleton root itself,
    /// not its children; the list comes from a pool and is returned after use.
    /// </summary>
    public void DynamicBoneEnabled(bool enabed)
    {
        if (!string.IsNullOrEmpty(m_MeshAsset) && m_TransformSkeleton)
        {
            List<DynamicBone> dynamicBones = ListPool<DynamicBone>.Get();
            m_TransformSkeleton.GetComponents<DynamicBone>(dynamicBones);
            foreach (DynamicBone dynamicBone in dynamicBones)
            {
                dynamicBone.enabled = enabed;
            }
            ListPool<DynamicBone>.Release(dynamicBones);
        }
    }

    /// <summary>
    /// Mesh counterpart of LoadSkeleton, with the same pool, asset loader and Resources order and
    /// the same stale-request check.
    /// </summary>
    private void LoadMesh()
    {
        if (string.IsNullOrEmpty(m_MeshAsset))
        {
            ClearMesh();
            return;
        }
        if (m_MeshAsset == m_CurMeshAsset)
        {
            return;
        }
        string meshAsset = m_MeshAsset;
        GameObject gameObject = GopManager.Instance.TryGet(GopManager.Avatar).Get(meshAsset, false);
        if (gameObject != null)
        {
            gameObject.transform.SetParent(m_XAvatar.CacheTransform);
            OnLoadFinishInitMesh(gameObject, meshAsset);
            return;
        }
        if ((int)m_XAvatar.loadType == 0)
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<GameObject>(meshAsset);
            if (loader == null)
            {
                return;
            }
            loader.onComplete += completedLoader =>
            {
                // When the result is not used, the code falls through to the log line with the
                // loader's error.
                if (m_MeshAsset == meshAsset && string.IsNullOrEmpty(loader.Error))
                {
                    if (xAvatar.isDestory)
                    {
                        return;
                    }
                    gameObject = loader.Instantiate<GameObject>(m_XAvatar.CacheTransform);
                    OnLoadFinishInitMesh(gameObject, meshAsset);
                    return;
                }
                Debug.Log(meshAsset + " 下载错误!" + loader.Error);
            };
            return;
        }
        ResourceRequest req = Resources.LoadAsync<GameObject>(meshAsset);
        req.completed += operation =>
        {
            if (m_MeshAsset == meshAsset && req.asset != null)
            {
                if (xAvatar.isDestory)
                {
                    return;
                }
                gameObject = Object.Instantiate<GameObject>((GameObject)req.asset, m_XAvatar.CacheTransform);
                OnLoadFinishInitMesh(gameObject, meshAsset);
            }
        };
    }

    /// <summary>
    /// Clears the old mesh before recording the new name; XAvatarSkinned supplies the bone names
    /// used by UpdateBones, and the mesh always owns the material component.
    /// </summary>
    private void OnLoadFinishInitMesh(GameObject go, string assetName)
    {
        ClearMesh();
        m_CurMeshAsset = assetName;
        m_MeshGameObject = go;
        m_XAvatarSkinned = m_MeshGameObject.GetComponent<XAvatarSkinned>();
        InitXMaterialComponent(m_MeshGameObject);
        OnMeshComplete();
    }

    /// <summary>
    /// The mesh is applied quality settings and kept inactive; UpdateBones activates it once bones
    /// are found, so with no skeleton and no target part it stays hidden.
    /// </summary>
    private void OnMeshComplete()
    {
        QualityCtrlUtilty.AvatarEffectQualityCtrl(m_XAvatar, m_MeshGameObject, false);
        m_MeshGameObject.SetActive(false);
        if (m_SkeletonGameObject != null || m_AttachPartType > 0)
        {
            UpdateBones();
        }
        transformMesh.localPosition = Vector3.zero;
        transformMesh.localRotation = Quaternion.identity;
        transformMesh.localScale = Vector3.one;
        m_XAvatar.OnMeshChange(this);
        // The effect prefab name comes from the instance name, e.g. "hero_body(Clone)" becomes
        // "hero_body_BoneEffs.prefab".
        LoadBoneEffect(m_MeshGameObject.name);
        if (m_XAvatar.isCastShadow)
        {
            UpdateShadow(false);
        }
    }

    /// <summary>
    /// Assigning a different value starts a load, or a clear for null or empty; assigning the same
    /// value does nothing.
    /// </summary>
    public string skeletonAsset
    {
        get { return m_SkeletonAsset; }
        set
        {
            if (m_SkeletonAsset == value)
            {
                return;
            }
            m_SkeletonAsset = value;
            LoadSkeleton();
        }
    }

    public string meshAsset
    {
        get { return m_MeshAsset; }
        set
        {
            if (m_MeshAsset == value)
            {
                return;
            }
            m_MeshAsset = value;
            LoadMesh();
        }
    }

    /// <summary>
    /// Called when the target part's skeleton changes, so this part rebinds to the new bones.
    /// </summary>
    public void OnAttachSkeletionChange(XAvatarPart targetPart)
    {
        UpdateBones();
    }

    /// <summary>
    /// Before the target skeleton is released or destroyed, a part hung on one of its bones is
    /// moved back under the avatar root so it is not carried along with the old skeleton.
    /// </summary>
    public void OnAttachPreSkeletionChange(XAvatarPart targetPart)
    {
        if (!string.IsNullOrEmpty(m_AttachBoneName))
        {
            SetParent(m_XAvatar.CacheTransform, null);
        }
    }

    /// <summary>
    /// Changing the bone name rebinds immediately through UpdateBones.
    /// </summary>
    public string attachBoneName
    {
        get { return m_AttachBoneName; }
        set
        {
            if (m_AttachBoneName == value)
            {
                return;
            }
            m_AttachBoneName = value;
            UpdateBones();
        }
    }

    /// <summary>
    /// Binds this part to bones: parents it under a named bone of the target part, or with
    /// optimization on parents the skeleton under the mesh, or remaps the skinned renderer's bone
    /// array by name, then activates both objects.
    /// </summary>
    public void UpdateBones()
    {
        // Starts from this part's own bones and switches to the target part's bones when there is
        // one.
        Dictionary<string, Transform> bones = allBones;
        XAvatarPart targetPart = GetAttachTargetPart();
        if (targetPart != null)
        {
            // The target is a type 1 part whose requested mesh is not yet instantiated: this part
            // is hidden and binding is left for a later call.
            if (targetPart.meshAsset != targetPart.doneMeshPath && targetPart.partType == 1)
            {
                if (m_MeshGameObject != null)
                {
                    m_MeshGameObject.SetActive(false);
                }
                if (m_SkeletonGameObject != null)
                {
                    m_SkeletonGameObject.SetActive(false);
                }
                return;
            }
            bones = targetPart.allBones;
        }
        if (bones == null)
        {
            return;
        }
        // Written back into m_AttachBoneName, so the sentinel is resolved once and later calls
        // look up the real root name.
        if (m_AttachBoneName == rootSk && targetPart != null && targetPart.transformSkeleton != null)
        {
            m_AttachBoneName = targetPart.transformSkeleton.name;
        }
        Transform bone;
        // Attachment to a named bone keeps the part's local position, rotation and scale through
        // SetParent.
        if (!string.IsNullOrEmpty(m_AttachBoneName) && bones.TryGetValue(m_AttachBoneName, out bone))
        {
            if (m_MeshGameObject != null)
            {
                m_MeshGameObject.SetActive(true);
            }
            if (m_SkeletonGameObject != null)
            {
                m_SkeletonGameObject.SetActive(true);
            }
            SetParent(bone, null);
        }
        else if (m_OptimeizeGameObjects && string.IsNullOrEmpty(m_AttachBoneName))
        {
            // Prefers this part's own skeleton, falling back to the target's, and parents it under
            // this part's mesh.
            if ((targetPart != null && targetPart.transformSkeleton != null) || transformSkeleton != null)
            {
                Transform skeleton = transformSkeleton != null ? transformSkeleton : targetPart.transformSkeleton;
                SetParent(skeleton, transformMesh);
                // Toggled off and on so the skeleton goes through activation again under its new
                // parent.
                skeleton.gameObject.SetActive(false);
                skeleton.gameObject.SetActive(true);
            }
        }
        // Remapping needs bone data from XAvatarSkinned and a skinned renderer; without them the
        // objects are not activated here.
        if (m_XAvatarSkinned == null || m_XAvatarSkinned.xAvatarBoneData == null)
        {
            return;
        }
        if (skinnedMeshRenderer == null)
        {
            return;
        }
        // Builds the bone array in the order of boneNames; own bones win over the target's when
        // this part has a skeleton, and names not found are skipped, so the array can be shorter
        // than boneNames.
        if (!m_OptimeizeGameObjects)
        {
            List<Transform> boneList = new List<Transform>();
            if (allBones != null)
            {
                bones = allBones;
            }
            foreach (string boneName in m_XAvatarSkinned.xAvatarBoneData.boneNames)
            {
                if (boneName != null && bones.TryGetValue(boneName, out bone))
                {
                    boneList.Add(bone);
                }
            }
            // The root bone is replaced only when its name is set and found; otherwise the
            // renderer keeps its existing root bone.
            if (!string.IsNullOrEmpty(m_XAvatarSkinned.xAvatarBoneData.rootBoneName) && bones.TryGetValue(m_XAvatarSkinned.xAvatarBoneData.rootBoneName, out bone))
            {
                skinnedMeshRenderer.rootBone = bone;
            }
            skinnedMeshRenderer.bones = boneList.ToArray();
        }
        if (m_MeshGameObject != null)
        {
            m_MeshGameObject.SetActive(true);
        }
        if (m_SkeletonGameObject != null)
        {
            m_SkeletonGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reparents the given transform, or by default the skeleton and else the mesh, and restores
    /// the local position, rotation (as Euler angles) and scale, which SetParent would otherwise
    /// alter to keep the world pose.
    /// </summary>
    private void SetParent(Transform parent, Transform transform = null)
    {
        Transform target = transform == null ? (transformSkeleton != null ? transformSkeleton : transformMesh) : transform;
        if (target == null)
        {
            return;
        }
        Vector3 localPosition = target.localPosition;
        Vector3 localEulerAngles = target.localEulerAngles;
        Vector3 localScale = target.localScale;
        target.SetParent(parent);
        target.localPosition = localPosition;
        target.localRotation = Quaternion.Euler(localEulerAngles);
        target.localScale = localScale;
    }

    /// <summary>
    /// Rebuilt whenever the cache is null or empty; GetComponentsInChildren lists the root first,
    /// and the first transform of a given name wins. With no skeleton it returns whatever the field
    /// holds, possibly null or an empty dictionary.
    /// </summary>
    public Dictionary<string, Transform> allBones
    {
        get
        {
            if (m_AllBones == null || m_AllBones.Count < 1)
            {
                Transform[] transforms = null;
                if (m_SkeletonGameObject != null)
                {
                    transforms = m_SkeletonGameObject.transform.GetComponentsInChildren<Transform>();
                }
                if (transforms != null)
                {
                    m_AllBones = new Dictionary<string, Transform>();
                    foreach (Transform child in transforms)
                    {
                        if (!m_AllBones.ContainsKey(child.name))
                        {
                            m_AllBones.Add(child.name, child);
                        }
                    }
                }
            }
            return m_AllBones;
        }
    }

    public XAvatarPart GetAttachTargetPart()
    {
        return m_XAvatar.GetPart(m_AttachPartType);
    }

    /// <summary>
    /// Tears down effects, material state and shadow registration while the renderer is still
    /// reachable, then returns the mesh to the pool for loadType 0 or destroys it.
    /// </summary>
    private void ClearMesh()
    {
        if (m_MeshGameObject != null)
        {
            ClearMatEff(m_MeshGameObject);
            ClearBoneEffect();
            ClearAnimBoneEffect();
            ClearMaterialQuality();
            UpdateShadow(true);
            if ((int)m_XAvatar.loadType == 0)
            {
                GameObjectPool pool = GopManager.Instance.TryGet(GopManager.Avatar);
                if (pool != null)
                {
                    pool.Release(m_MeshGameObject, m_CurMeshAsset);
                }
            }
            else
            {
                Object.Destroy(m_MeshGameObject);
            }
            m_MeshGameObject = null;
            m_TransformMesh = null;
        }
        // The renderer cache is reset as well, so skinnedMeshRenderer looks it up again on the
        // next mesh.
        if (m_XAvatarSkinned != null)
        {
            m_XAvatarSkinned = null;
        }
        m_CurMeshAsset = null;
        m_SkinnedMeshRenderer = null;
    }

    /// <summary>
    /// Like ClearMesh, and also frees animation clips and tells the avatar before the skeleton
    /// goes, so parts attached to its bones can move off first.
    /// </summary>
    private void ClearSkeleton()
    {
        if (m_SkeletonGameObject != null)
        {
            ClearMatEff(m_SkeletonGameObject);
            ClearBoneEffect();
            ClearAnimBoneEffect();
            ClearBoneAnimation();
            ClearMaterialQuality();
            UpdateShadow(true);
            m_XAvatar.OnPreSkeletionChange(this);
            if ((int)m_XAvatar.loadType == 0)
            {
                GameObjectPool pool = GopManager.Instance.TryGet(GopManager.Avatar);
                if (pool != null)
                {
                    pool.Release(m_SkeletonGameObject, m_CurSkeletonAsset);
                }
            }
            else
            {
                Object.Destroy(m_SkeletonGameObject);
            }
            m_SkeletonGameObject = null;
            m_TransformSkeleton = null;
        }
        // Emptied rather than dropped; allBones sees Count 0 and rebuilds from the next skeleton.
        if (m_AllBones != null && m_AllBones.Count > 0)
        {
            m_AllBones.Clear();
        }
        m_CurSkeletonAsset = null;
        // A skeleton-only part found its renderer on the skeleton, so that cache is reset only in
        // that case.
        if (string.IsNullOrEmpty(m_MeshAsset))
        {
            m_SkinnedMeshRenderer = null;
        }
    }

    /// <summary>
    /// UI avatars register with the gui shadow projector and others with the scene one; true
    /// removes the renderer and false adds it.
    /// </summary>
    public void UpdateShadow(bool isRemove)
    {
        if (skinnedMeshRenderer == null)
        {
            return;
        }
        if (isRemove)
        {
            if (m_XAvatar.isUI)
            {
                XProjShadow.gui.RemoveCast(skinnedMeshRenderer);
                return;
            }
            XProjShadow.scene.RemoveCast(skinnedMeshRenderer);
            return;
        }
        if (m_XAvatar.isUI)
        {
            XProjShadow.gui.AddCast(skinnedMeshRenderer);
            return;
        }
        XProjShadow.scene.AddCast(skinnedMeshRenderer);
    }

    /// <summary>
    /// The color is hex without '#', e.g. "FF8800" is parsed as "#FF8800"; only the first material
    /// whose name contains "hair" is changed, on the renderer's instanced materials.
    /// </summary>
    public void ChangeHairColor(string color)
    {
        if (skinnedMeshRenderer != null)
        {
            Color hairColor;
            ColorUtility.TryParseHtmlString("#" + color, out hairColor);
            Material[] materials = skinnedMeshRenderer.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                if (materials[i].name.Contains("hair"))
                {
                    materials[i].color = hairColor;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Mesh is cleared before skeleton, and the requested names are nulled so assigning any name
    /// later triggers a fresh load.
    /// </summary>
    public void Clear()
    {
        ClearMesh();
        m_MeshAsset = null;
        ClearSkeleton();
        m_SkeletonAsset = null;
    }

    /// <summary>
    /// Returns null for an empty name, no bone cache, or an unknown name.
    /// </summary>
    public Transform GetBone(string boneName)
    {
        if (string.IsNullOrEmpty(boneName) || allBones == null || !allBones.ContainsKey(boneName))
        {
            return null;
        }
        return allBones[boneName];
    }

    public override string ToString()
    {
        return string.Format("XAvatarPart: m_PartType={0} m_AttachPartType={1} m_AttachBoneName={2}", m_PartType, m_AttachPartType, m_AttachBoneName);
    }

    public int partType
    {
        get { return m_PartType; }
    }

    public int attachPartType
    {
        get { return m_AttachPartType; }
        set { m_AttachPartType = value; }
    }

    /// <summary>
    /// Cached on first access; ClearSkeleton resets the cache together with the object.
    /// </summary>
    public Transform transformSkeleton
    {
        get
        {
            if (m_SkeletonGameObject != null && m_TransformSkeleton == null)
            {
                m_TransformSkeleton = m_SkeletonGameObject.transform;
            }
            return m_TransformSkeleton;
        }
    }

    /// <summary>
    /// Name of the instance actually loaded; while a load is pending it differs from skeletonAsset.
    /// </summary>
    public string doneSkeletonPath
    {
        get { return m_CurSkeletonAsset; }
    }

    public string doneMeshPath
    {
        get { return m_CurMeshAsset; }
    }

    public Transform transformMesh
    {
        get
        {
            if (m_MeshGameObject != null && m_TransformMesh == null)
            {
                m_TransformMesh = m_MeshGameObject.transform;
            }
            return m_TransformMesh;
        }
    }

    public bool optimeizeGameObjects
    {
        get { return m_OptimeizeGameObjects; }
    }

    /// <summary>
    /// Looks in the mesh first, including inactive children; a part with no mesh requested uses the
    /// skeleton's renderer through the depth helper. The result is cached until a clear resets it.
    /// </summary>
    public SkinnedMeshRenderer skinnedMeshRenderer
    {
        get
        {
            if (m_SkinnedMeshRenderer == null && m_MeshGameObject != null)
            {
                m_SkinnedMeshRenderer = m_MeshGameObject.GetComponentInChildren<SkinnedMeshRenderer>(true);
            }
            if (m_SkinnedMeshRenderer == null && string.IsNullOrEmpty(m_MeshAsset) && m_SkeletonGameObject != null)
            {
                m_SkinnedMeshRenderer = UnityExtension.GetComponentInChildrenDepth<SkinnedMeshRenderer>(m_SkeletonGameObject, false, false);
            }
            return m_SkinnedMeshRenderer;
        }
    }

    /// <summary>
    /// Does not start a load by itself; InitSklAnimation reads it, so it must be set before the
    /// skeleton or action names arrive.
    /// </summary>
    public string animatorControllerAssetName
    {
        get { return m_AnimatorControllerAssetName; }
        set
        {
            if (m_AnimatorControllerAssetName == value)
            {
                return;
            }
            m_AnimatorControllerAssetName = value;
        }
    }

    /// <summary>
    /// When set, replaces the name derived from a "_skl.prefab" skeleton as the prefix for clip and
    /// effect asset names.
    /// </summary>
    public string fileName
    {
        get { return m_FileName; }
        set
        {
            if (m_FileName == value)
            {
                return;
            }
            m_FileName = value;
        }
    }

    /// <summary>
    /// A new array restarts animation setup through InitSklAnimation.
    /// </summary>
    public string[] ationNames
    {
        get { return m_ActionNames; }
        set
        {
            if (m_ActionNames == value)
            {
                return;
            }
            m_ActionNames = value;
            InitSklAnimation();
        }
    }

    /// <summary>
    /// Needs a requested skeleton, action names and an instantiated skeleton; each missing piece
    /// makes this a no-op until a later trigger.
    /// </summary>
    private void InitSklAnimation()
    {
        if (string.IsNullOrEmpty(m_SkeletonAsset))
        {
            return;
        }
        if (m_ActionNames == null)
        {
            return;
        }
        if (m_SkeletonGameObject == null)
        {
            return;
        }
        m_Animator = m_SkeletonGameObject.GetComponent<Animator>();
        if (m_Animator == null)
        {
            m_Animator = m_SkeletonGameObject.AddComponent<Animator>();
        }
        m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        // Derives the clip prefix, e.g. "hero_skl.prefab" gives "hero" unless fileName is set, and
        // "hero_tpose.prefab" gives "hero"; other names pass through unchanged.
        if (m_SkeletonAsset.Contains("_skl.prefab"))
        {
            m_SklName = !string.IsNullOrEmpty(m_FileName) ? m_FileName : m_SkeletonAsset.Replace("_skl.prefab", "");
        }
        else
        {
            m_SklName = m_SkeletonAsset.Replace("_tpose.prefab", "");
        }
        // The skeleton is parked at y = -5000 while clips load, and LoadAnimCoroutine moves it
        // back to zero; trails are off so the jump back does not draw a streak.
        if (!string.IsNullOrEmpty(m_AnimatorControllerAssetName))
        {
            if (transformSkeleton)
            {
                transformSkeleton.localPosition = new Vector3(0f, -5000f, 0f);
                foreach (TrailRenderer trail in transformSkeleton.GetComponentsInChildren<TrailRenderer>(true))
                {
                    UnityExtension.SetActive(trail, false);
                }
            }
            // Coroutines run only on an active avatar; when inactive, no clips load in this call.
            if (m_XAvatar.isActiveAndEnabled)
            {
                m_XAvatar.StartCoroutine(LoadAnimation());
            }
        }
    }

    /// <summary>
    /// Effects restart only when the layer 0 state differs from the requested one, so replaying the
    /// current state keeps its effects running.
    /// </summary>
    public void PlayAnim(string stateName)
    {
        if (m_Animator == null)
        {
            return;
        }
        if (!m_Animator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
        {
            PlayAnimEffect(stateName);
        }
        m_Animator.Play(stateName);
    }

    /// <summary>
    /// Loads the controller first; clips are loaded only when an override controller exists to put
    /// them in.
    /// </summary>
    private IEnumerator LoadAnimation()
    {
        yield return LoadAnimControllerCoroutine(m_AnimatorControllerAssetName);
        if (m_AnimatorOverrideController == null)
        {
            yield break;
        }
        yield return LoadAnimCoroutine(m_ActionNames);
    }

    /// <summary>
    /// Takes the controller from the cache or the loader, reuses the override controller if it
    /// already wraps the same controller, and fills the overrides list with its current (original,
    /// override) pairs.
    /// </summary>
    private IEnumerator LoadAnimControllerCoroutine(string assetName)
    {
        if (AssetCache.ContainsRawObject(assetName))
        {
            m_AnimatorController = AssetCache.GetRawObject<RuntimeAnimatorController>(assetName);
        }
        else
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<RuntimeAnimatorController>(assetName);
            if (loader != null)
            {
                yield return loader;
                if (string.IsNullOrEmpty(loader.Error))
                {
                    m_AnimatorController = loader.GetRawObject<RuntimeAnimatorController>();
                }
            }
        }
        if (m_AnimatorController != null)
        {
            if (m_AnimatorOverrideController == null || m_AnimatorOverrideController.runtimeAnimatorController != m_AnimatorController)
            {
                m_AnimatorOverrideController = new AnimatorOverrideController(m_AnimatorController);
            }
            m_Animator.runtimeAnimatorController = m_AnimatorOverrideController;
            if (m_AnimationClipOverrides == null)
            {
                m_AnimationClipOverrides = new AnimationClipOverrides(m_AnimatorOverrideController.overridesCount);
            }
            m_AnimatorOverrideController.GetOverrides(m_AnimationClipOverrides);
        }
    }

    /// <summary>
    /// Loads each action's clip into the next free slot and its effect prefab, then applies the
    /// overrides, restarts the animator, sets "step" and restores the skeleton position.
    /// </summary>
    private IEnumerator LoadAnimCoroutine(string[] actionNames)
    {
        int step = 0;
        if (m_AnimNameEffectDic != null)
        {
            m_AnimNameEffectDic.Clear();
        }
        // At most as many actions as the controller has clips are considered.
        for (int i = 0; i < actionNames.Length; i++)
        {
            if (i >= m_AnimatorOverrideController.animationClips.Length)
            {
                break;
            }
            // Slots are filled in order of loaded clips, e.g. actions ["idle","run","attack"] with
            // no "run" clip give idle as motion_1, attack as motion_2, and step 2.
            string motionName = "motion_" + (step + 1);
            string clipAssetName = string.Format("{0}_{1}.anim", m_SklName, actionNames[i]);
            if (!AssetUtility.Contains(clipAssetName))
            {
                continue;
            }
            AnimationClip clip = null;
            if (AssetCache.ContainsRawObject(clipAssetName))
            {
                clip = AssetCache.GetRawObject<AnimationClip>(clipAssetName);
            }
            else
            {
                AssetInternalLoader clipLoader = AssetUtility.LoadAsset<AnimationClip>(clipAssetName);
                if (clipLoader != null)
                {
                    clipLoader.Update();
                    yield return clipLoader;
                    if (string.IsNullOrEmpty(clipLoader.Error))
                    {
                        clip = clipLoader.GetRawObject<AnimationClip>();
                    }
                }
            }
            if (clip != null)
            {
                step++;
                m_AnimationClipOverrides[motionName] = clip;
            }
            // At quality 0 only clips load and no effects are fetched.
            if ((int)m_XAvatar.boneEffQuality == 0)
            {
                continue;
            }
            string effAssetName = string.Concat(m_SklName, "_tpose_BoneEffs_", actionNames[i], ".prefab");
            if (m_AnimBoneEffect == null)
            {
                m_AnimBoneEffect = new Dictionary<string, List<Transform>>();
            }
            if (m_AnimNameEffectDic == null)
            {
                m_AnimNameEffectDic = new Dictionary<string, string>();
            }
            // Keyed by step as it stands after this action; when this action's clip loaded, that
            // is the slot it just took.
            m_AnimNameEffectDic["motion_" + step] = effAssetName;
            if (m_AnimBoneEffect.ContainsKey(effAssetName))
            {
                continue;
            }
            if (!AssetUtility.Contains(effAssetName))
            {
                continue;
            }
            GameObject gameObject = GopManager.Instance.TryGet(GopManager.AvatarEffect).Get(effAssetName, false);
            if (gameObject != null)
            {
                Transform effTransform = gameObject.transform;
                UnityExtension.SetParentOEx(effTransform, xAvatar.CacheTransform);
                OnAnimEffectComplete(effTransform, effAssetName);
                continue;
            }
            // With Resources loading, effects come only from the pool.
            if ((int)m_XAvatar.loadType != 0)
            {
                continue;
            }
            AssetInternalLoader effLoader = AssetUtility.LoadAsset<GameObject>(effAssetName);
            if (effLoader == null)
            {
                continue;
            }
            effLoader.onComplete += completedLoader =>
            {
                if (xAvatar.isDestory)
                {
                    return;
                }
                if (m_XAvatar != null && (int)m_XAvatar.boneEffQuality == 0)
                {
                    ClearAnimBoneEffect();
                    return;
                }
                if (string.IsNullOrEmpty(completedLoader.Error))
                {
                    gameObject = completedLoader.Instantiate<GameObject>(m_XAvatar.CacheTransform);
                    OnAnimEffectComplete(gameObject != null ? gameObject.transform : null, effAssetName);
                }
            };
            // Effect loaders are awaited one at a time before the next action.
            yield return effLoader;
        }
        m_AnimatorOverrideController.ApplyOverrides(m_AnimationClipOverrides);
        // Deactivated and reactivated so the Animator starts again with the overridden clips.
        m_Animator.gameObject.SetActive(false);
        m_Animator.gameObject.SetActive(true);
        PlayAnimEffect("motion_1");
        if (m_Animator.isActiveAndEnabled)
        {
            // The controller receives how many motions were loaded.
            m_Animator.SetInteger("step", step);
        }
        // Waits one frame before moving the skeleton back from its parked position.
        yield return 0;
        isAnimComplete = true;
        if (transformSkeleton)
        {
            transformSkeleton.localPosition = Vector3.zero;
            if (isEffectCompelete)
            {
                foreach (TrailRenderer trail in transformSkeleton.GetComponentsInChildren<TrailRenderer>(true))
                {
                    UnityExtension.SetActive(trail, true);
                }
            }
        }
        // Dynamic bones come on three seconds after clips are applied.
        yield return new WaitForSeconds(3f);
        DynamicBoneEnabled(true);
    }

    /// <summary>
    /// Destroys override clips that the asset cache holds and the base controller; the list is
    /// emptied for reuse.
    /// </summary>
    private void ClearBoneAnimation()
    {
        if (m_AnimationClipOverrides != null)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in m_AnimationClipOverrides)
            {
                if (AssetCache.ContainsRawObject(pair.Value))
                {
                    AssetUtility.DestroyAsset(pair.Value, 0f);
                }
            }
            m_AnimationClipOverrides.Clear();
        }
        if (m_AnimatorController != null)
        {
            AssetUtility.DestroyAsset(m_AnimatorController, 0f);
        }
    }

    public Transform animBoneEffRoot
    {
        get { return m_AnimBoneEffRoot; }
    }

    /// <summary>
    /// Hides the current effects and restarts the ones for animName by toggling them off and on.
    /// With no mapping for animName the list stays empty, so current effects are hidden and nothing
    /// new shows; with a mapping whose effects have not loaded, TryGetValue yields null and nothing
    /// changes.
    /// </summary>
    public void PlayAnimEffect(string animName)
    {
        string effAssetName = "";
        if (m_AnimNameEffectDic != null)
        {
            m_AnimNameEffectDic.TryGetValue(animName, out effAssetName);
            List<Transform> effects = new List<Transform>();
            if (!string.IsNullOrEmpty(effAssetName))
            {
                m_AnimBoneEffect.TryGetValue(effAssetName, out effects);
            }
            if (effects != null)
            {
                if (m_CurBoneEffect != null)
                {
                    for (int i = 0; i < m_CurBoneEffect.Count; i++)
                    {
                        m_CurBoneEffect[i].gameObject.SetActive(false);
                    }
                }
                for (int i = 0; i < effects.Count; i++)
                {
                    effects[i].gameObject.SetActive(false);
                    effects[i].gameObject.SetActive(true);
                }
                m_CurBoneEffect = effects;
            }
        }
    }

    /// <summary>
    /// The first root per asset name is kept for clearing; the children take the parent's layer,
    /// start hidden, are filtered by quality and are hung on bones. A root with no children is not
    /// recorded in m_AnimBoneEffect.
    /// </summary>
    private void OnAnimEffectComplete(Transform ts, string assetName)
    {
        if (m_AnimBoneEffectRoot == null)
        {
            m_AnimBoneEffectRoot = new Dictionary<string, Transform>();
        }
        if (!m_AnimBoneEffectRoot.ContainsKey(assetName))
        {
            m_AnimBoneEffectRoot.Add(assetName, ts);
        }
        m_AnimBoneEffRoot = ts;
        xAvatar.OnEffectChange(this);
        List<Transform> effects = new List<Transform>();
        if (ts.childCount > 0)
        {
            UnityExtension.SetLayer(ts, ts.parent.gameObject.layer, true);
            foreach (Transform child in ts)
            {
                effects.Add(child);
                UnityExtension.SetActive(child, false);
                BoneEffectQualityInternal(child);
            }
            m_AnimBoneEffect.Add(assetName, effects);
            UpdateAnimBoneEffectAttach(effects);
        }
    }

    /// <summary>
    /// Bone names come from effect names, e.g. "Head_boneeff" goes to bone "Head"; unmatched
    /// effects go to the skeleton root, or the mesh root.
    /// </summary>
    private void UpdateAnimBoneEffectAttach(List<Transform> boneEffects)
    {
        if (boneEffects == null || boneEffects.Count < 1)
        {
            return;
        }
        Transform bone = null;
        foreach (Transform effect in boneEffects)
        {
            string boneName = effect.name.Replace("_boneeff", "");
            bone = GetBone(boneName);
            if (bone == null)
            {
                bone = transformSkeleton != null ? transformSkeleton : transformMesh;
            }
            if (bone != null)
            {
                UnityExtension.SetParentEx(effect, bone);
            }
        }
    }

    /// <summary>
    /// Returns each effect child to its own root before the root is released to the pool, then
    /// drops all animation effect state.
    /// </summary>
    private void ClearAnimBoneEffect()
    {
        if (m_AnimBoneEffect == null)
        {
            return;
        }
        if (m_AnimBoneEffectRoot == null)
        {
            m_AnimBoneEffect = null;
            return;
        }
        List<Transform> effects = new List<Transform>();
        Transform root;
        foreach (KeyValuePair<string, List<Transform>> pair in m_AnimBoneEffect)
        {
            effects = pair.Value;
            m_AnimBoneEffectRoot.TryGetValue(pair.Key, out root);
            if (effects != null && effects.Count > 0 && root != null)
            {
                foreach (Transform effect in effects)
                {
                    UnityExtension.SetParentEx(effect, root);
                }
                effects.Clear();
                GameObjectPool pool = GopManager.Instance.TryGet(GopManager.AvatarEffect);
                if (pool != null)
                {
                    pool.Release(root.gameObject, pair.Key);
                }
            }
        }
        m_AnimBoneEffect = null;
        m_AnimBoneEffectRoot = null;
        m_AnimNameEffectDic = null;
        m_CurBoneEffect = null;
    }

    public Transform boneEffRoot
    {
        get { return m_BoneEffRoot; }
    }

    /// <summary>
    /// Skips when quality is 0 or the derived name is already current; the name is recorded before
    /// loading so a later clear or name change makes pending callbacks fail their name check.
    /// </summary>
    private void LoadBoneEffect(string objName)
    {
        if ((int)m_XAvatar.boneEffQuality == 0)
        {
            return;
        }
        string effAssetName = objName.Replace("(Clone)", "_BoneEffs.prefab");
        if (m_BoneEffAssetName == effAssetName)
        {
            return;
        }
        ClearBoneEffect();
        if (AssetUtility.Contains(effAssetName))
        {
            m_BoneEffAssetName = effAssetName;
            GameObject gameObject = GopManager.Instance.TryGet(GopManager.AvatarEffect).Get(effAssetName, false);
            if (gameObject != null)
            {
                Transform effTransform = gameObject.transform;
                UnityExtension.SetParentOEx(effTransform, xAvatar.CacheTransform);
                OnBoneEffectComplete(effTransform, effAssetName);
                return;
            }
            if ((int)m_XAvatar.loadType == 0)
            {
                AssetInternalLoader loader = AssetUtility.LoadAsset<GameObject>(effAssetName);
                if (loader == null)
                {
                    return;
                }
                loader.onComplete += completedLoader =>
                {
                    if (xAvatar.isDestory)
                    {
                        return;
                    }
                    if (m_XAvatar != null && (int)m_XAvatar.boneEffQuality == 0)
                    {
                        ClearBoneEffect();
                        return;
                    }
                    if (effAssetName == m_BoneEffAssetName && string.IsNullOrEmpty(completedLoader.Error))
                    {
                        gameObject = completedLoader.Instantiate<GameObject>(m_XAvatar.CacheTransform);
                        OnBoneEffectComplete(gameObject != null ? gameObject.transform : null, effAssetName);
                    }
                };
                return;
            }
            ResourceRequest req = Resources.LoadAsync<GameObject>(effAssetName);
            req.completed += operation =>
            {
                if (xAvatar.isDestory)
                {
                    return;
                }
                if (m_XAvatar != null && (int)m_XAvatar.boneEffQuality == 0)
                {
                    ClearBoneEffect();
                    return;
                }
                if (effAssetName == m_BoneEffAssetName && req.asset != null)
                {
                    gameObject = Object.Instantiate<GameObject>((GameObject)req.asset, m_XAvatar.CacheTransform);
                    OnBoneEffectComplete(gameObject != null ? gameObject.transform : null, effAssetName);
                }
            };
        }
    }

    /// <summary>
    /// Children are collected, put on the parent's layer, quality filtered and attached to bones;
    /// the flag and root are set even when the prefab has no children.
    /// </summary>
    private void OnBoneEffectComplete(Transform ts, string assetName)
    {
        isEffectCompelete = true;
        m_BoneEffRoot = ts;
        xAvatar.OnEffectChange(this);
        if (ts.childCount > 0)
        {
            UnityExtension.SetLayer(ts, ts.parent.gameObject.layer, true);
            if (m_BoneEffChilds == null)
            {
                m_BoneEffChilds = new List<Transform>();
            }
            foreach (Transform child in ts)
            {
                m_BoneEffChilds.Add(child);
            }
            if (m_BoneEffRoot != null)
            {
                QualityCtrlUtilty.AvatarEffectQualityCtrl(m_XAvatar, m_BoneEffRoot.gameObject, true);
            }
            UpdateBoneEffectAttach();
        }
    }

    /// <summary>
    /// Trails are off while an effect moves to its bone and come back on only if animation loading
    /// has finished.
    /// </summary>
    private void UpdateBoneEffectAttach()
    {
        if (m_BoneEffChilds == null || m_BoneEffChilds.Count < 1)
        {
            return;
        }
        Transform bone = null;
        foreach (Transform effect in m_BoneEffChilds)
        {
            string boneName = effect.name.Replace("_boneeff", "");
            bone = GetBone(boneName);
            if (bone == null)
            {
                bone = transformSkeleton != null ? transformSkeleton : transformMesh;
            }
            TrailRenderer[] trails = effect.GetComponentsInChildren<TrailRenderer>(true);
            for (int i = 0; i < trails.Length; i++)
            {
                UnityExtension.SetActive(trails[i], false);
            }
            if (bone != null)
            {
                UnityExtension.SetParentEx(effect, bone);
            }
            if (isAnimComplete)
            {
                for (int i = 0; i < trails.Length; i++)
                {
                    UnityExtension.SetActive(trails[i], true);
                }
            }
        }
    }

    /// <summary>
    /// Reapplies quality to the mesh and to bone effects, loading them if quality rose from 0.
    /// </summary>
    public void EffectQualityUpdate()
    {
        if (m_MeshGameObject != null)
        {
            QualityCtrlUtilty.AvatarEffectQualityCtrl(m_XAvatar, m_MeshGameObject, false);
        }
        BoneEffectQualityUpdate();
    }

    /// <summary>
    /// Quality 0 clears effects; with no effect root it tries loading by skeleton name, then by
    /// mesh name; otherwise it reapplies quality to the existing root.
    /// </summary>
    private void BoneEffectQualityUpdate()
    {
        if ((int)m_XAvatar.boneEffQuality == 0)
        {
            ClearBoneEffect();
            return;
        }
        if (boneEffRoot == null)
        {
            if (m_SkeletonGameObject != null)
            {
                LoadBoneEffect(m_SkeletonGameObject.name);
            }
            if (m_MeshGameObject != null)
            {
                LoadBoneEffect(m_MeshGameObject.name);
            }
        }
        else if (m_BoneEffChilds != null && m_BoneEffChilds.Count > 0 && m_BoneEffRoot != null)
        {
            QualityCtrlUtilty.AvatarEffectQualityCtrl(m_XAvatar, m_BoneEffRoot.gameObject, true);
        }
    }

    /// <summary>
    /// Suffix thresholds: "eff_High" needs quality 3 or more, "eff_Mid" 2, "eff_Low" 1; e.g.
    /// quality 2 hides High and shows Mid and Low. Other children are untouched.
    /// </summary>
    private void BoneEffectQualityInternal(Transform ts)
    {
        UnityExtension.IteratorChild(ts, child =>
        {
            if (XBaseUtility.EndsWithEx(child.name, "eff_High"))
            {
                UnityExtension.SetActive(child, (int)xAvatar.boneEffQuality >= 3);
                return;
            }
            if (XBaseUtility.EndsWithEx(child.name, "eff_Mid"))
            {
                UnityExtension.SetActive(child, (int)xAvatar.boneEffQuality >= 2);
                return;
            }
            if (XBaseUtility.EndsWithEx(child.name, "eff_Low"))
            {
                UnityExtension.SetActive(child, (int)xAvatar.boneEffQuality >= 1);
            }
        }, false);
    }

    /// <summary>
    /// With a load still pending (name set, no root) only the name is forgotten, which makes the
    /// callback's name check fail.
    /// </summary>
    private void ClearBoneEffect()
    {
        if (string.IsNullOrEmpty(m_BoneEffAssetName))
        {
            return;
        }
        if (boneEffRoot == null)
        {
            m_BoneEffAssetName = null;
            return;
        }
        if (m_BoneEffChilds != null && m_BoneEffChilds.Count > 0)
        {
            foreach (Transform child in m_BoneEffChilds)
            {
                UnityExtension.SetParentEx(child, boneEffRoot);
            }
            m_BoneEffChilds.Clear();
        }
        GameObjectPool pool = GopManager.Instance.TryGet(GopManager.AvatarEffect);
        if (pool != null)
        {
            pool.Release(boneEffRoot.gameObject, m_BoneEffAssetName);
        }
        m_BoneEffRoot = null;
        m_BoneEffAssetName = null;
    }

    public XMaterialComponent xMaterialComponent { get; private set; }

    public void Fade(float stValue, float toValue, float duration)
    {
    }

    private void FadeInternal(Renderer renderer, float stValue, float toValue, float duration)
    {
    }

    /// <summary>
    /// Applies shader replacement, then quality keywords and lighting to the newly set material
    /// component.
    /// </summary>
    private void InitXMaterialComponent(GameObject go)
    {
        xMaterialComponent = UnityExtension.TryGetComponent<XMaterialComponent>(go);
        xMaterialComponent.Initialize();
        UpdateMaterialShader();
        MaterialQualityUpdate();
    }

    public void ClearMatEff(GameObject targetGameObject)
    {
    }

    /// <summary>
    /// Outside UI with automatic quality, lighting is fixed to white at globalEntityLightDir;
    /// otherwise the avatar's custom light settings are used.
    /// </summary>
    public void MaterialQualityUpdate()
    {
        if (xMaterialComponent != null)
        {
            xMaterialComponent.uiShow = xAvatar.isUI;
            xMaterialComponent.foceLowQuality = xAvatar.materialAutoQuality;
            xMaterialComponent.UpdateMaterialKeyword();
        }
        if (!xAvatar.isUI && xAvatar.materialAutoQuality)
        {
            UpdateMaterialLight(true, globalEntityLightDir, Color.white);
            return;
        }
        UpdateMaterialLight(xAvatar.customLightEnabled, xAvatar.customLigthDirction, xAvatar.customLightColor);
    }

    public void UpdateMaterialLight(bool enabled, Vector3 dir, Color color)
    {
        if (xMaterialComponent != null)
        {
            xMaterialComponent.UpdateMaterialLight(enabled, dir, color);
        }
    }

    /// <summary>
    /// The "Xray" shader is applied only to part types 0 and 1, and every other shader name to all
    /// parts; a change reapplies quality and lighting to the new materials.
    /// </summary>
    public void UpdateMaterialShader()
    {
        bool changed = false;
        if (xMaterialComponent != null)
        {
            if (xAvatar.extShaderName == "Xray")
            {
                if (m_PartType == 1 || m_PartType == 0)
                {
                    changed = xMaterialComponent.UpdateMaterialShader(xAvatar.repShaderName, xAvatar.extShaderName);
                }
            }
            else
            {
                changed = xMaterialComponent.UpdateMaterialShader(xAvatar.repShaderName, xAvatar.extShaderName);
            }
        }
        if (changed)
        {
            MaterialQualityUpdate();
        }
    }

    public void ClearMaterialQuality()
    {
        if (xMaterialComponent != null)
        {
            xMaterialComponent.Reset();
        }
        xMaterialComponent = null;
    }

    /// <summary>
    /// (original, override) clip pairs as filled by GetOverrides, indexed by the original clip's
    /// name such as "motion_1". Reading an unknown name gives null, and writing one is ignored.
    /// </summary>
    public class AnimationClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>>
    {
        public AnimationClipOverrides(int capacity) : base(capacity)
        {
        }

        public AnimationClip this[string name]
        {
            get
            {
                return Find(x => x.Key.name.Equals(name)).Value;
            }
            set
            {
                int index = FindIndex(x => x.Key.name.Equals(name));
                if (index != -1)
                {
                    this[index] = new KeyValuePair<AnimationClip, AnimationClip>(this[index].Key, value);
                }
            }
        }
    }
}
