/*
 * Holds one part of a story avatar: its skeleton and mesh GameObjects, a name-to-bone map, and
 * optional bone-effect children. SetPartData and the xStoryAvatar owner must be set before
 * InitSkeleton or InitMesh, because both read the attach settings and notify the owner.
 * UpdateBones connects the pieces. It places the part with a ParentConstraint on an attach bone,
 * or on the skeleton when optimized, and rebinds the SkinnedMeshRenderer bones by name from the
 * part's own skeleton or its attach target. Transforms and renderers are cached lazily, and Init
 * clears those caches.
 */
using USpringBone;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Animations;

public class XStoryAvatarPartPlayable
{
    [SerializeField]
    private int m_PartType;
    public int partType
    {
        get
        {
            return m_PartType;
        }
        private set
        {
            m_PartType = value;
        }
    }

    [SerializeField]
    private int m_AttachPartType;
    public int attachPartType
    {
        get
        {
            return m_AttachPartType;
        }
        private set
        {
            m_AttachPartType = value;
        }
    }

    [SerializeField]
    private string m_AttachBoneName;
    public string attachBoneName
    {
        get
        {
            return m_AttachBoneName;
        }
        private set
        {
            m_AttachBoneName = value;
        }
    }

    [SerializeField]
    private GameObject m_SkeletonGameObject;
    public GameObject skeletonGameObject
    {
        get
        {
            return m_SkeletonGameObject;
        }
        private set
        {
            m_SkeletonGameObject = value;
        }
    }

    [SerializeField]
    private GameObject m_MeshGameObject;
    public GameObject meshGameObject
    {
        get
        {
            return m_MeshGameObject;
        }
        private set
        {
            m_MeshGameObject = value;
        }
    }

    /// <summary>
    /// Name-to-bone cache filled lazily by the allBones getter; InitSkeleton clears it.
    /// </summary>
    private Dictionary<string, Transform> m_AllBones;

    [SerializeField]
    private XAvatarSkinned m_XAvatarSkinned;
    public XAvatarSkinned xAvatarSkinned
    {
        get
        {
            return m_XAvatarSkinned;
        }
        private set
        {
            m_XAvatarSkinned = value;
        }
    }
    /// <summary>
    /// Owning avatar; must be set before InitSkeleton, InitMesh or attachTargetPart are used.
    /// </summary>
    public XStoryAvatarPlayable xStoryAvatar
    {
        get;
        set;
    }
    SkinnedMeshRenderer m_SkinnedMeshRenderer;
    public SkinnedMeshRenderer skinnedMeshRenderer
    {
        get
        {
            // Cached on first read after InitMesh clears it; the search includes the mesh object's
            // children.
            if (m_SkinnedMeshRenderer == null && m_MeshGameObject != null)
            {
                m_SkinnedMeshRenderer = m_MeshGameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            }
            return m_SkinnedMeshRenderer;
        }
    }

    public XStoryAvatarPartPlayable attachTargetPart
    {
        get
        {
            // Resolved on each read through the owner, using the index stored by SetPartData.
            return xStoryAvatar.GetPart(attachPartType);
        }
    }
    private Transform m_TransformSkeleton;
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
    private Transform m_TransformMesh;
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

    /// <summary>
    /// When true, UpdateBones constrains the mesh to a skeleton and skips rebinding the renderer's
    /// bones.
    /// </summary>
    public bool optimeizeGameObjects
    {
        get;
        set;
    }

    /// <summary>
    /// Set by the allBones getter when it meets a transform named "Bip001 Head".
    /// </summary>
    public Transform m_HeadBone;
    public HeadLookController headLookController;
    public SpringManager springManager;
    private Transform m_BoneEffRoot;
    private List<Transform> m_BoneEffChilds;
    private string m_BoneEffAssetName;
    public void SetPartData(int partType, int attachPartType, string attachBoneName)
    {
        this.partType = partType;
        this.attachPartType = attachPartType;
        this.attachBoneName = attachBoneName;
    }

    public void InitSkeleton(GameObject go)
    {
        skeletonGameObject = go;
        // Clearing both caches makes transformSkeleton and allBones rebuild from the new skeleton.
        m_TransformSkeleton = null;
        m_AllBones = null;
        skeletonGameObject.SetActive(true);
        if (xStoryAvatar.parent.layer != LayerMask.GetMask("Default") && go)
        {
            SetLayer(go.transform, xStoryAvatar.parent.layer, true);
        }
        InitSkeletonComplete();
    }

    private void InitSkeletonComplete()
    {
        // Bones are bound only when there is something to bind to: a mesh, or an attach target
        // part.
        if (meshGameObject != null || m_AttachPartType > 0)
        {
            UpdateBones();
        }
        // Placement comes from UpdateBones' ParentConstraint, so the skeleton's local transform is
        // reset to identity.
        transformSkeleton.localPosition = Vector3.zero;
        transformSkeleton.localRotation = Quaternion.identity;
        transformSkeleton.localScale = Vector3.one;
        xStoryAvatar.OnSkeletionChange(this);
        // skeleton
        SetPartQuality(skeletonGameObject);
        InitDynamicBone(skeletonGameObject);

        // UpdateShadow(false) adds the renderer to the shadow casters; it does nothing until a
        // mesh provides a SkinnedMeshRenderer.
        if (xStoryAvatar.isCastShadow)
        {
            UpdateShadow(false);
        }
    }

    public void InitMesh(GameObject go)
    {
        // The previous mesh is only deactivated, not destroyed.
        if (m_MeshGameObject != null)
        {
            m_MeshGameObject.SetActive(false);
        }
        m_MeshGameObject = go;
        m_MeshGameObject.SetActive(true);
        // Clears the renderer and transform caches so that they point at the new mesh.
        m_SkinnedMeshRenderer = null;
        m_TransformMesh = null;
        if (xStoryAvatar.parent.layer != LayerMask.GetMask("Default") && go)
        {
            SetLayer(go.transform, xStoryAvatar.parent.layer, true);
        }
        m_XAvatarSkinned = m_MeshGameObject.GetComponent<XAvatarSkinned>();
        InitMeshComplete();
    }
    private void InitMeshComplete()
    {
        // The mesh stays hidden until UpdateBones reaches its end or its attach-bone branch; with
        // no skeleton and an attach type of 0 or less it remains inactive.
        m_MeshGameObject.SetActive(false);
        if (m_SkeletonGameObject != null || m_AttachPartType > 0)
        {
            UpdateBones();
        }
        transformMesh.localPosition = Vector3.zero;
        transformMesh.localRotation = Quaternion.identity;
        transformMesh.localScale = Vector3.one;
        xStoryAvatar.OnMeshChange(this);

        // part.mesh
        SetPartQuality(m_MeshGameObject);
        if (xStoryAvatar.isCastShadow)
        {
            UpdateShadow(false);
        }
    }

    public void OnAttachSkeletionChange(XStoryAvatarPartPlayable targetPart)
    {
        // Rebinds to the new bones of the target part this part attaches to.
        UpdateBones();
    }

    // 将要改变的父节点
    public void OnAttachPreSkeletionChange(XStoryAvatarPartPlayable targetPart)
    {
        if (!string.IsNullOrEmpty(attachBoneName))
        {
            // Before the target's skeleton is replaced, a bone-attached part is constrained to the
            // avatar's CacheTransform, so it no longer follows a bone that is about to go away.
            SetParent(xStoryAvatar.CacheTransform, null);
        }
    }

    public void UpdateBones()
    {
        // Uses the target part's bones when an attach target exists, and otherwise the part's own
        // bones.
        Dictionary<string, Transform> allBones = this.allBones;
        XStoryAvatarPartPlayable targetPart = attachTargetPart;
        if (targetPart != null)
        {
            allBones = targetPart.allBones;
        }

        if (allBones == null)
        {
            return;
        }
        Transform transform;
        // attach mesh
        if (!string.IsNullOrEmpty(m_AttachBoneName) && allBones.TryGetValue(m_AttachBoneName, out transform))
        {
            if (m_MeshGameObject != null)
            {
                m_MeshGameObject.SetActive(true);
            }

            SetParent(transform);
        }
        else if (optimeizeGameObjects && string.IsNullOrEmpty(m_AttachBoneName))
        {
            if (targetPart != null && targetPart.transformSkeleton || transformSkeleton != null)
            {
                // The part's own skeleton is preferred over the target's. The mesh is constrained
                // to it, and the skeleton object is then deactivated and reactivated.
                Transform parent = transformSkeleton != null ? transformSkeleton : targetPart.transformSkeleton;
                SetParent(parent, transformMesh);
                parent.gameObject.SetActive(false);
                parent.gameObject.SetActive(true);
            }
        }

        if (m_XAvatarSkinned == null || m_XAvatarSkinned.xAvatarBoneData == null)
        {
            return;
        }
        // 如果未初始化也不需要继续执行, skeleton listener 也会触发此回调
        if (skinnedMeshRenderer == null)
        {
            return;
        }

        if (!optimeizeGameObjects)
        {
            List<Transform> s_Bones = new List<Transform>();
            // For bone binding, the part's own bones take priority over the target's whenever its
            // own skeleton gives a map.
            if (this.allBones != null)
            {
                allBones = this.allBones;
            }
            // Bones are gathered in the order of boneNames; null names are skipped, and names
            // missing from the map are logged and left out of the array.
            foreach (string boneName in m_XAvatarSkinned.xAvatarBoneData.boneNames)
            {
                if (boneName == null)
                {
                    continue;
                }
                if (allBones.TryGetValue(boneName, out transform))
                {
                    s_Bones.Add(transform);
                }
                else
                {
                    Debug.LogWarning(string.Format("XAvatarPart::UpdateBones allBones not exist {0}", boneName));
                }
            }
            // rootBone is changed only when its name is set and found; otherwise the previous root
            // bone stays.
            if (!string.IsNullOrEmpty(m_XAvatarSkinned.xAvatarBoneData.rootBoneName) && allBones.TryGetValue(m_XAvatarSkinned.xAvatarBoneData.rootBoneName, out transform))
            {
                skinnedMeshRenderer.rootBone = transform;
            }
            skinnedMeshRenderer.bones = s_Bones.ToArray();
        }
        if (m_MeshGameObject != null)
        {
            m_MeshGameObject.SetActive(true);
        }
    }

    private void SetPartQuality(GameObject go)
    {
        if (XSInterface.gameInterface != null)
        {
            XSInterface.gameInterface.SetAvatarPartMatQuality(go, xStoryAvatar.isUI);
        }
    }

    private void InitDynamicBone(GameObject go)
    {
        DynamicBone[] dbs = go.GetComponentsInChildren<DynamicBone>();
        foreach (var db in dbs)
        {
            db.enabled = false;
        }
    }

    public void UpdateShadow(bool isRemove)
    {
        if (skinnedMeshRenderer == null || XSInterface.gameInterface == null)
        {
            return;
        }
        if (isRemove)
        {
            XSInterface.gameInterface.RemoveCastShadow(skinnedMeshRenderer, xStoryAvatar.isUI);
        }
        else
        {
            XSInterface.gameInterface.AddCastShadow(skinnedMeshRenderer, xStoryAvatar.isUI);
        }
    }
   
    private void SetParent(Transform parent, Transform transform = null)
    {
        // With no explicit transform, the skeleton is constrained, or the mesh when there is no
        // skeleton.
        Transform trans = transform == null ? (transformSkeleton != null ? transformSkeleton : transformMesh) : transform;
        if (trans == null)
        {
            return;
        }

        var parentCons = trans.GetComponent<ParentConstraint>();
        if (parentCons == null)
        {
            parentCons = trans.gameObject.AddComponent<ParentConstraint>();
        }

        // Only source 0 is replaced, so a constraint with several sources keeps the rest.
        if (parentCons.sourceCount > 0)
        {
            parentCons.RemoveSource(0);
        }

        var constraintSource = new ConstraintSource();
        constraintSource.sourceTransform = parent;
        constraintSource.weight = 1;

        parentCons.AddSource(constraintSource);
        parentCons.constraintActive = true;
    }
    public Transform GetBone(string boneName)
    {
        // Returns null for a null or empty name, when no bone map exists, or when the name is not
        // in the map.
        if (string.IsNullOrEmpty(boneName) || allBones == null || !allBones.ContainsKey(boneName))
        {
            return null;
        }
        return allBones[boneName];
    }
    public Dictionary<string, Transform> allBones
    {
        get
        {
            // Rebuilt when empty. InitSkeleton clears it when the skeleton changes.
            if (m_AllBones == null || m_AllBones.Count < 1)
            {
                if (skeletonGameObject != null)
                {
                    Transform[] children = skeletonGameObject.transform.GetComponentsInChildren<Transform>();
                    m_AllBones = new Dictionary<string, Transform>();
                    foreach (Transform child in children)
                    {
                        if (m_AllBones.ContainsKey(child.name))
                        {
                            Debug.LogWarning(string.Format("XStoryAvatarPart::get_allBones repeat name {0}", child.name));
                            continue;
                        }

                        m_AllBones.Add(child.name, child);
                        if (child.name == "Bip001 Head")
                        {
                            m_HeadBone = child;
                        }
                    }
                }

            }
            // Stays null when there is no skeleton and the cache is empty.
            return m_AllBones;
        }
    }

    public void SetLayer(Transform t, int layer, bool allChild = false)
    {
        t.gameObject.layer = layer;
        if (allChild)
        {
            // Recurses through every descendant when allChild is true.
            for (int i = 0; i < t.childCount; i++)
            {
                Transform childT = t.GetChild(i);
                SetLayer(childT, layer, allChild);
            }
        }
    }

    public void ShowPart(bool b)
    {
        if (skeletonGameObject != null)
        {
            skeletonGameObject.SetActive(b);
        }
        if (meshGameObject != null)
        {
            meshGameObject.SetActive(b);
        }
        // Bone-effect children are toggled one by one because constraints, not parenting, place
        // them on bones.
        if (m_BoneEffChilds != null && m_BoneEffChilds.Count > 0)
        {
            foreach (var item in m_BoneEffChilds)
            {
                item.gameObject.SetActive(b);
            }
        }
    }

    private void SetParentEx(Transform t, Transform parent)
    {
        // Unlike SetParent, an existing source is never replaced; the first call wins.
        var parentCons = t.GetComponent<ParentConstraint>();
        if (parentCons == null)
        {
            parentCons = t.gameObject.AddComponent<ParentConstraint>();
        }

        if (parentCons.sourceCount < 1)
        {
            var constraintSource = new ConstraintSource();
            constraintSource.sourceTransform = parent.transform;
            constraintSource.weight = 1;

            parentCons.AddSource(constraintSource);
            // The child's current local euler angles become the rotation offset, so its authored
            // rotation is kept relative to the bone.
            parentCons.SetRotationOffset(0, t.transform.localEulerAngles);
            parentCons.constraintActive = true;
        }
    }

    public void LoadBoneEffect(GameObject gameObject, Transform parent)
    {
        if (gameObject != null)
        {
            Transform transform = gameObject.transform;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            // Sets world rotation, whereas position and scale are reset in local space.
            transform.rotation = Quaternion.identity;
            OnBoneEffectComplete(transform);
        }
    }

    private void OnBoneEffectComplete(Transform ts)
    {
        m_BoneEffRoot = ts;
        if (ts.childCount > 0)
        {
            if (m_BoneEffChilds == null)
            {
                m_BoneEffChilds = new List<Transform>();
            }

            Transform child;
            Transform childParent;
            // Iterates children from last to first. Each child name with "_boneeff" removed is
            // used as a bone name, so "Bip001 Head_boneeff" follows "Bip001 Head", and a name that
            // matches no bone falls back to the skeleton root.
            for (int i = ts.childCount - 1; i >= 0; i--)
            {
                child = ts.GetChild(i);
                // Children are appended without clearing, so repeated loads add to the same list.
                m_BoneEffChilds.Add(child);
                string tempName = child.name.Replace("_boneeff", "");
                childParent = GetBone(tempName);
                if (childParent == null)
                {
                    childParent = transformSkeleton;
                }
                SetParentEx(child, childParent);
            }
        }
    }

    private void ClearBoneEffect()
    {
        if (string.IsNullOrEmpty(m_BoneEffAssetName))
        {
            return;
        }
        if (m_BoneEffRoot == null)
        {
            return;
        }
        if (m_BoneEffChilds != null && m_BoneEffChilds.Count > 0)
        {
            foreach (var item in m_BoneEffChilds)
            {
                SetParentEx(item, m_BoneEffRoot);
            }
            m_BoneEffChilds.Clear();
        }
        GameObject.Destroy(m_BoneEffRoot.gameObject);
        m_BoneEffRoot = null;
        m_BoneEffAssetName = null;
    }
}
