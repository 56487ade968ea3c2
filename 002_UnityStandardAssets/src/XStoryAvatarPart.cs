/*
 * Manages one avatar part made of a skeleton instance and a skinned mesh instance, each loaded by
 * asset name through XSInterface.gameInterface and cached per name. Setting skeletonAsset or
 * meshAsset starts a load whose callback instantiates the loaded GameObject under this object;
 * InitSkeleton or InitMesh then moves it under the owning avatar's CacheTransform and calls
 * UpdateBones. UpdateBones takes bones from this part's skeleton, or from the part chosen by
 * attachPartType, to hang the part on a named bone or fill the renderer's bones array.
 * xStoryAvatar must be set before a load completes, and Clear destroys both instances and resets
 * the load state.
 */
using UnityEngine;
using System.Collections.Generic;
public class XStoryAvatarPart : MonoBehaviour
{
    [SerializeField]
    private int m_PartType = 0;
    [SerializeField]
    private int m_AttachPartType = 0;
    [SerializeField]
    private string m_AttachBoneName;

    [SerializeField]
    private GameObject m_SkeletonGameObject;

    [SerializeField]
    private GameObject m_MeshGameObject;

    /// <summary>
    /// Name-to-Transform map of this part's skeleton, built lazily by allBones and set back to null
    /// whenever a new skeleton is initialised, so the next read rebuilds it.
    /// </summary>
    private Dictionary<string, Transform> m_AllBones = null;

    [SerializeField]
    private XAvatarSkinned m_XAvatarSkinned;

    public int partType
    {
        get { return m_PartType; }
        private set { m_PartType = value; }
    }

    public int attachPartType
    {
        get { return m_AttachPartType; }
        private set { m_AttachPartType = value; }
    }

    public string attachBoneName
    {
        get { return m_AttachBoneName; }
        private set { m_AttachBoneName = value; }
    }

    public GameObject skeletonGameObject
    {
        get { return m_SkeletonGameObject; }
        private set { m_SkeletonGameObject = value; }
    }

    public GameObject meshGameObject
    {
        get { return m_MeshGameObject; }
        private set { m_MeshGameObject = value; }
    }

    public XAvatarSkinned xAvatarSkinned
    {
        get { return m_XAvatarSkinned; }
        private set { m_XAvatarSkinned = value; }
    }

    /// <summary>
    /// Owning avatar; the init, bone-binding, quality and shadow code dereference it without a null
    /// check, so it must be assigned before any asset load completes.
    /// </summary>
    public XStoryAvatar xStoryAvatar
    {
        get;
        set;
    }


    public SkinnedMeshRenderer skinnedMeshRenderer
    {
        get
        {
            // The renderer found here is cached until InitMesh or ClearMesh replaces it, so the
            // search runs only while no renderer is held.
            if (m_SkinnedMeshRenderer == null && m_MeshGameObject != null)
                m_SkinnedMeshRenderer = m_MeshGameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            return m_SkinnedMeshRenderer;
        }
    }

    public XStoryAvatarPart attachTargetPart
    {
        get
        {
            // Looked up on every read, so it follows whatever part the avatar currently holds for
            // attachPartType; null when the avatar has none.
            return xStoryAvatar.GetPart(attachPartType);
        }
    }

    private SkinnedMeshRenderer m_SkinnedMeshRenderer;

    private Transform m_TransformSkeleton;
    
    public Transform transformSkeleton
    {
        get
        {
            // InitSkeleton and ClearSkeleton null this cache so the next read picks up the new
            // skeleton object.
            if(m_SkeletonGameObject != null && m_TransformSkeleton == null)
                m_TransformSkeleton = m_SkeletonGameObject.transform;
            return m_TransformSkeleton;
        }
    }

    private Transform m_TransformMesh;
    public Transform transformMesh
    {
        get
        {
            if (m_MeshGameObject != null && m_TransformMesh == null)
                m_TransformMesh = m_MeshGameObject.transform;
            return m_TransformMesh;
        }
    }

    /// <summary>
    /// When true, UpdateBones parents the mesh under a skeleton instead of rebuilding the
    /// renderer's bones array.
    /// </summary>
    public bool optimeizeGameObjects
    {
        get;
        set;
    }

    public void SetPartData(int partType, int attachPartType, string attachBoneName)
    {
        this.partType = partType;
        this.attachPartType = attachPartType;
        this.attachBoneName = attachBoneName;
    }

    /// <summary>
    /// Skeleton instances keyed by the asset name they were loaded from; loading a cached name
    /// again reuses the instance.
    /// </summary>
    public Dictionary<string, GameObject> m_SkeletonGameObjectDic = new Dictionary<string, GameObject>();
    private string m_SkeletonAsset = null;
    private string m_MeshAsset = null;
    /// <summary>
    /// The requested names (m_SkeletonAsset, m_MeshAsset) can differ from these, which hold the
    /// names last passed to a load.
    /// </summary>
    private string m_CurMeshAsset = null;
    private string m_CurSkeletonAsset = null;

    public string skeletonAsset
    {
        get
        {
            return m_SkeletonAsset;
        }
        set
        {
            // Assigning the same name is ignored; any other value, including null, is stored, but
            // LoadSkeleton does nothing for null or empty.
            if (m_SkeletonAsset == value)
                return;
            m_SkeletonAsset = value;
            LoadSkeleton();
        }
    }

    public string meshAsset
    {
        get
        {
            return m_MeshAsset;
        }
        set
        {
            if (m_MeshAsset == value)
                return;
            m_MeshAsset = value;
            LoadMesh();
        }
    }

    private void LoadSkeleton()
    {
        if (string.IsNullOrEmpty(m_SkeletonAsset))
            return;
        if (m_SkeletonAsset == m_CurSkeletonAsset)
            return;
        // Recorded before the asynchronous load starts, so setting the same name again while the
        // load is pending does not start a second one.
        m_CurSkeletonAsset = m_SkeletonAsset;
        if (XSInterface.gameInterface != null)
        {
            if (m_SkeletonGameObjectDic == null)
                m_SkeletonGameObjectDic = new Dictionary<string, GameObject>();
            GameObject go;
            m_SkeletonGameObjectDic.TryGetValue(m_SkeletonAsset, out go);
            if (go == null)
            {
                // Captured so the callback files the instance under the requested name even if
                // m_SkeletonAsset changes before the load completes.
                string skeletonKey = m_SkeletonAsset;
                XSInterface.gameInterface.LoadAsset(m_SkeletonAsset, (obj) =>
                {
                    GameObject asset = obj as GameObject;
                    if (asset != null)
                    {
                        var go1 = GameObject.Instantiate(asset, transform);
                        m_SkeletonGameObjectDic.Add(skeletonKey, go1);
                        // Once copied, the loaded template is handed back through DestroyAsset;
                        // only the instance is kept.
                        XSInterface.gameInterface.DestroyAsset(asset, 0f);
                        InitSkeleton(go1);
                    }
                });
            }
            else
            {
                InitSkeleton(go);
            }
        }
    }

    public void InitSkeleton(GameObject go)
    {
        // Clearing both caches makes transformSkeleton and allBones read from the new object
        // instead of the old one.
        m_TransformSkeleton = null;
        m_AllBones = null;
        skeletonGameObject = go;
        skeletonGameObject.SetActive(true);

        if (gameObject.layer != LayerMask.GetMask("Default"))
        {
            if (go)
                SetLayer(go.transform, gameObject.layer, true);
        }

        // SetParent keeps the world pose here; InitSkeletonComplete then resets the local pose so
        // the skeleton sits at the avatar's origin.
        transformSkeleton.SetParent(xStoryAvatar.CacheTransform);
        InitSkeletonComplete();
    }

    private void InitSkeletonComplete()
    {
        // Bones are bound now only if there is a mesh to skin or a target part to attach to;
        // otherwise InitMeshComplete binds them when a mesh arrives.
        if (meshGameObject != null || m_AttachPartType > 0)
            UpdateBones();
        transformSkeleton.localPosition = Vector3.zero;
        transformSkeleton.localRotation = Quaternion.identity;
        transformSkeleton.localScale = Vector3.one;
        xStoryAvatar.OnSkeletionChange(this);

        SetPartQuality(skeletonGameObject);
        // Switches off DynamicBone components on the skeleton, including those on inactive
        // children.
        InitDynamicBone(skeletonGameObject);
        if (xStoryAvatar.isCastShadow)
            UpdateShadow(false);
    }

    private void LoadMesh()
    {
        if (string.IsNullOrEmpty(m_MeshAsset))
            return;
        if (m_MeshAsset == m_CurMeshAsset)
            return;
        m_CurMeshAsset = m_MeshAsset;

        // ClearMesh sets this dictionary to null, so it is recreated here before the lookup.
        if (m_MeshGameObjectDic == null)
            m_MeshGameObjectDic = new Dictionary<string, GameObject>();
        if (XSInterface.gameInterface != null)
        {
            GameObject asset;
            m_MeshGameObjectDic.TryGetValue(m_CurMeshAsset, out asset);
            if (asset == null)
            {
                string meshKey = m_CurMeshAsset;
                XSInterface.gameInterface.LoadAsset(m_CurMeshAsset, (obj) =>
                {
                    GameObject asset2 = obj as GameObject;
                    if (asset2 != null)
                    {
                        var go1 = GameObject.Instantiate(asset2, transform);
                        // The callback uses the asset name captured when the load was
                        // requested.
                        m_MeshGameObjectDic.Add(meshKey, go1);
                        XSInterface.gameInterface.DestroyAsset(asset2, 0f);
                        InitMesh(go1);
                    }
                });
            }
            else
            {
                InitMesh(asset);
            }
        }

    }

    public void InitMesh(GameObject go)
    {
        m_TransformMesh = null;
        m_MeshGameObject = go;
        m_MeshGameObject.SetActive(true);
        if (gameObject.layer != LayerMask.GetMask("Default"))
        {
            if (go)
                SetLayer(go.transform, gameObject.layer, true);
        }
        m_XAvatarSkinned = m_MeshGameObject.GetComponent<XAvatarSkinned>();
        // Passing true also finds renderers on inactive children, which the skinnedMeshRenderer
        // getter's own search would miss.
        m_SkinnedMeshRenderer = m_MeshGameObject.GetComponentInChildren<SkinnedMeshRenderer>(true);
        transformMesh.SetParent(xStoryAvatar.CacheTransform);
        InitMeshComplete();
    }

    private void InitMeshComplete()
    {
        // The mesh stays inactive until UpdateBones has bound it, so it is never rendered with
        // stale bones. UpdateBones reactivates it once the bones are bound.
        m_MeshGameObject.SetActive(false);

        if (m_SkeletonGameObject != null || m_AttachPartType > 0)
            UpdateBones();

        transformMesh.localPosition = Vector3.zero;
        transformMesh.localRotation = Quaternion.identity;
        transformMesh.localScale = Vector3.one;
        xStoryAvatar.OnMeshChange(this);

        SetPartQuality(m_MeshGameObject);
        if (xStoryAvatar.isCastShadow)
            UpdateShadow(false);
    }

    private void ClearSkeleton ()
    {
        // Shadow removal runs first; after Clear has already run ClearMesh, the renderer is gone
        // and this call returns at once.
        UpdateShadow(true);

        xStoryAvatar.OnPreSkeletionChange(this);
        // Bone effects are returned to their root and destroyed before the skeleton they hang on
        // is destroyed.
        ClearBoneEffect();
        if (m_SkeletonGameObjectDic != null)
        {
            foreach (var go in m_SkeletonGameObjectDic)
            {
                GameObject.Destroy(go.Value);
            }
            m_SkeletonGameObjectDic.Clear();
        }
        m_SkeletonGameObject = null;
        m_TransformSkeleton = null;
        m_SkeletonAsset = null;
        m_CurSkeletonAsset = null;
        if (m_AllBones != null && m_AllBones.Count > 0)
            m_AllBones.Clear();
    }

    private void ClearMesh()
    {
        if (m_MeshGameObjectDic != null)
        {
            foreach(var go in m_MeshGameObjectDic)
            {
                GameObject.Destroy(go.Value);
            }
        }
        m_MeshGameObject = null;
        m_TransformMesh = null;
        m_MeshAsset = null;
        m_CurMeshAsset = null;
        // Runs before m_SkinnedMeshRenderer is nulled, so the cached renderer is still found and
        // removed from the shadow casters.
        UpdateShadow(true);

        m_MeshGameObjectDic = null;
        if (m_XAvatarSkinned != null)
        {
            m_XAvatarSkinned = null;
        }
        m_SkinnedMeshRenderer = null;
    }

    public void Clear()
    {
        // Clearing the mesh first lets its shadow removal use the cached renderer; ClearSkeleton's
        // later call then finds none.
        ClearMesh();
        ClearSkeleton();
    }

    public void OnAttachSkeletionChange(XStoryAvatarPart targetPart)
    {
        UpdateBones();
    }

    public void OnAttachPreSkeletionChange(XStoryAvatarPart targetPart)
    {
        // Only a part hung on a named bone lives under the target's skeleton; moving it under the
        // avatar first keeps it from being destroyed along with that skeleton's children.
        if (string.IsNullOrEmpty(attachBoneName))
            return;
        SetParent(xStoryAvatar.CacheTransform, null);
    }

    public void UpdateBones()
    {
        // Starts from this part's own bones and switches to the attach target's bones whenever the
        // avatar holds a part for attachPartType.
        Dictionary<string, Transform> targetBones = allBones;
        var attachTarget = attachTargetPart;
        if (attachTarget != null)
        {
            targetBones = attachTarget.allBones;
        }

        if (targetBones == null)
            return;
        Transform go;
        // 挂载到骨骼上
        if (!string.IsNullOrEmpty(m_AttachBoneName) && targetBones.TryGetValue(m_AttachBoneName, out go))
        {
            if(m_MeshGameObject != null)
                m_MeshGameObject.SetActive(true);
            SetParent(go);

        }else if(optimeizeGameObjects && string.IsNullOrEmpty(m_AttachBoneName))
        {
            if ((attachTarget != null && attachTarget.transformSkeleton) || transformSkeleton != null)
            {
                var attachSKeleton = (transformSkeleton != null)? transformSkeleton : attachTarget.transformSkeleton;
                SetParent(attachSKeleton, transformMesh);
                // Deactivating and reactivating the skeleton runs OnDisable and OnEnable on its
                // components after the mesh has been placed under it.
                attachSKeleton.gameObject.SetActive(false);
                attachSKeleton.gameObject.SetActive(true);
            }
        }


        if (m_XAvatarSkinned == null || m_XAvatarSkinned.xAvatarBoneData == null)
            return;
        if (skinnedMeshRenderer == null)
            return;
        if (!optimeizeGameObjects)
        {
            List<Transform> bones = new List<Transform>();
            // Bone names resolve against this part's own skeleton whenever it has one, and against
            // the target's only otherwise.
            if(allBones != null)
                targetBones = allBones;
            // Example: boneNames ["Hip", null, "Spine"] with only "Hip" present gives bones =
            // [Hip]; the null entry is skipped and "Spine" logs a warning.
            foreach (var boneName in m_XAvatarSkinned.xAvatarBoneData.boneNames)
            {
                if(boneName != null)
                {
                    if (targetBones.TryGetValue(boneName, out go))
                    {
                        bones.Add(go);
                    }
                    else
                        Debug.LogWarning(string.Format("XAvatarPart::UpdateBones allBones not exist {0}", boneName));
                }
                
            }

            if (!string.IsNullOrEmpty(m_XAvatarSkinned.xAvatarBoneData.rootBoneName) && targetBones.TryGetValue(m_XAvatarSkinned.xAvatarBoneData.rootBoneName, out go))
                skinnedMeshRenderer.rootBone = go;
            skinnedMeshRenderer.bones = bones.ToArray();
        }

        // The mesh is shown here only after the skinning data and renderer checks pass; an early
        // return above leaves it as it was.
        if(m_MeshGameObject != null)
            m_MeshGameObject.SetActive(true);
    }

    private void SetPartQuality(GameObject go)
    {
        if(XSInterface.gameInterface != null)
            XSInterface.gameInterface.SetAvatarPartMatQuality(go, xStoryAvatar.isUI);
    }

    private void InitDynamicBone(GameObject go)
    {
        DynamicBone[] dynamicBones = go.GetComponentsInChildren<DynamicBone>(true);
        for (int i = 0; i < dynamicBones.Length; i++)
        {
            dynamicBones[i].enabled = false;
        }
    }

    public void UpdateShadow(bool isRemove)
    {
        if (skinnedMeshRenderer == null)
            return;

        if(XSInterface.gameInterface != null)
        {
            if (isRemove)
                XSInterface.gameInterface.RemoveCastShadow(skinnedMeshRenderer, xStoryAvatar.isUI);
            else
                XSInterface.gameInterface.AddCastShadow(skinnedMeshRenderer, xStoryAvatar.isUI);
        }
       
    }

    private void SetParent(Transform parent, Transform transform = null)
    {
        // With no explicit transform, the skeleton is moved, or the mesh when there is no
        // skeleton; null for both means nothing moves.
        Transform bone = (transform == null)? ((transformSkeleton != null) ? transformSkeleton : transformMesh) : transform;
        if (bone == null)
            return;
        var pos = bone.localPosition;
        var ro = bone.localEulerAngles;
        var sc = bone.localScale;
        
        // SetParent keeps the world pose and so rewrites the local values; restoring them
        // afterwards keeps the same offsets relative to the new parent.
        bone.SetParent(parent);
        bone.localPosition = pos;
        bone.localRotation = Quaternion.Euler(ro);
        bone.localScale = sc;
    }

    public Transform GetBone(string boneName)
    {
        if (string.IsNullOrEmpty(boneName))
            return null;
        if (allBones == null)
            return null;
        if (!allBones.ContainsKey(boneName))
            return null;
        return allBones[boneName];
    }

    public Dictionary<string, Transform> allBones
    {
        get
        {
            // Rebuilt when missing or empty, so a skeleton read before its hierarchy was filled is
            // scanned again on a later read.
            if (m_AllBones == null || m_AllBones.Count < 1)
            {
                if (skeletonGameObject != null)
                {
                    // The result includes the skeleton root itself, but only active transforms, as
                    // includeInactive is not passed.
                    Transform[] Transforms = skeletonGameObject.transform.GetComponentsInChildren<Transform>();
                    m_AllBones = new Dictionary<string, Transform>();
                    foreach (var item in Transforms)
                    {
                        if (m_AllBones.ContainsKey(item.name))
                        {
                            // On a repeated name the first transform found is kept and later ones
                            // are skipped with a warning.
                            Debug.LogWarning(string.Format("XStoryAvatarPart::get_allBones repeat name {0}", item.name));
                            continue;
                        }
                        m_AllBones.Add(item.name, item);
                    }
                }
            }
            return m_AllBones;
        }
    }

    /// <summary>
    /// Sets the layer on t and, when allChild is true, recursively on every descendant.
    /// </summary>
    public void SetLayer(Transform t, int layer, bool allChild = false)
    {
        t.gameObject.layer = layer;
        if (allChild)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                SetLayer(child, layer, allChild);
            }
        }

    }

    private void SetParentEx(Transform t, Transform parent)
    {
        var pos = t.localPosition;
        var sc = t.localScale;
        var ro = t.localEulerAngles;
        t.SetParent(parent);
        t.localPosition = pos;
        t.localScale = sc;
        t.localRotation = Quaternion.Euler(ro);
    }
    // 绑定特效

    public void LoadBoneEffect(GameObject gameObject)
    {
        if (gameObject != null)
        {
            Transform trasform = gameObject.transform;
            trasform.SetParent(transform);
            trasform.localPosition = Vector3.zero;
            trasform.localScale = Vector3.one;
            // World rotation, not local, is reset, so the effect root ends up unrotated whatever
            // the part's orientation.
            trasform.rotation = Quaternion.identity;
            OnBoneEffectComplete(trasform);
        }
    }

    private void OnBoneEffectComplete(Transform ts)
    {
        m_BoneEffRoot = ts;
        if (ts.childCount > 0)
        {
            if (m_BoneEffChilds == null)
                m_BoneEffChilds = new List<Transform>();
            // Each reparented child leaves ts, so counting down keeps the indices of the remaining
            // children valid.
            for (int i = ts.childCount - 1; i >= 0; i--)
            {
                Transform childTs = ts.GetChild(i);

                m_BoneEffChilds.Add(childTs);

                // Example: a child named "Head_boneeff" goes to the bone "Head"; when no bone
                // matches, it goes under the skeleton root.
                string boneName = childTs.name.Replace("_boneeff", "");
                Transform bone = GetBone(boneName);
                if (bone == null)
                    bone = transformSkeleton;

                SetParentEx(childTs, bone);
            }
        }
    }

    private void ClearBoneEffect()
    {
        // Returns unless both an effect asset name and an effect root are recorded.
        if (string.IsNullOrEmpty(m_BoneEffAssetName))
            return;
        if(m_BoneEffRoot == null)   return;

        if (m_BoneEffChilds != null && m_BoneEffChilds.Count > 0)
        {
            foreach (var ts in m_BoneEffChilds)
            {
                // Children are moved back under the root so that destroying the root also destroys
                // them.
                SetParentEx(ts, m_BoneEffRoot);
            }
            m_BoneEffChilds.Clear();
        }

        GameObject.Destroy(m_BoneEffRoot.gameObject);
        m_BoneEffRoot = null;
        m_BoneEffAssetName = null;
    }

    private Transform m_BoneEffRoot;
    private List<Transform> m_BoneEffChilds;
    private string m_BoneEffAssetName;
    
    /// <summary>
    /// Mesh instances keyed by asset name, used like the skeleton dictionary; ClearMesh destroys
    /// the entries and drops the dictionary.
    /// </summary>
    public Dictionary<string, GameObject> m_MeshGameObjectDic = new Dictionary<string, GameObject>();
}
