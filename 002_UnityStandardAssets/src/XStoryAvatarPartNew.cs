/*
 * Wraps one part of an XStoryAvatarNew: the model's transform, a name-to-bone index, a
 * ParentConstraint that pins it to a bone of another part of the same avatar, and its scale,
 * visibility, layer and per-renderer material property blocks. LoadAsset runs LoadModel, which
 * indexes bones, resets the local transform, applies visibility and attaches to the parent part.
 * It then re-attaches any child parts that loaded earlier, so parent and child may load in either
 * order. Name changes reach the avatar through SetDirty, and the avatar is told a part is done
 * only once IsLoadComplete finds the requested asset names loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Animations;

public class XStoryAvatarPartNew
{
    //common properties
    public XStoryAvatarNew xavatar { get; private set; }

    /// <summary>
    /// Lazily caches the first SkinnedMeshRenderer under the part as the body renderer; Unity's
    /// null check makes it search again after the cached one is destroyed or when none was found.
    /// </summary>
    public SkinnedMeshRenderer skinnedMeshRenderer //get body skinnedMeshRenderer directly, because of using material property block
    {
        get
        {
            if(!bodySkinnedMeshRenderer)
                if(transform)
                    bodySkinnedMeshRenderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();
            return bodySkinnedMeshRenderer;
        }
    }
    public SkinnedMeshRenderer bodySkinnedMeshRenderer { get; protected set; }
    public SkinnedMeshRenderer hairSkinnedMeshRenderer { get; protected set; }
    public SkinnedMeshRenderer faceSkinnedMeshRenderer { get; protected set; }

    /// <summary>
    /// Created only on first access through the matching public property, so a part never asked for
    /// a block has none applied during refresh.
    /// </summary>
    private MaterialPropertyBlock Material_BodyMaterialPropertyBlock;
    private MaterialPropertyBlock Material_HairMaterialPropertyBlock;
    private MaterialPropertyBlock Material_FaceMaterialPropertyBlock;
    
    private int _MultiColorEnabled_ID = Shader.PropertyToID("_MultiColorEnabled");

    public XStoryAvatarBoneEffect boneEffectComponent { get; private set; }
    public string curAssetName { get; private set; }
    public string curBoneEffAssetName { get; private set; }
    public Transform boneEffecTransform { get; private set; }
    public int partType { get; private set; }
    
    //The index of the skeleton and model superior nodes
    public int parentPartType
    {
        get { return m_ParentPartType; }
        set { m_ParentPartType = value;}
    }

    public ParentConstraint parentConstraint { get; private set; }

    /// <summary>
    /// Applied as a uniform localScale; setting the same value does nothing, while a change from 1
    /// to 2 sets localScale to (2, 2, 2) at once if a model is loaded.
    /// </summary>
    public float scaleFactor
    {
        get { return m_ScaleFactor; }
        set
        {
            if (m_ScaleFactor != value)
            {
                m_ScaleFactor = value;
                UpdateScale();
            }
        }
    }

    public string parentBoneName
    {
        get { return m_ParentBoneName; }
        set { m_ParentBoneName = value; }
    }

    public Transform transform { get; private set; }
    public Dictionary<string,Transform> allBone { get; private set; }
    public bool isStaticUI { get; set; }

    //存储上一个加载模型文件路径
    //Storing the last loaded model file path
    public string assetName
    {
        get { return m_AssetName; }
        set
        {
            // Only a change to a non-empty name marks the part dirty; setting it to null or empty
            // just records the value.
            if(value == m_AssetName)
                return;
            m_AssetName = value;
            if(!string.IsNullOrEmpty(m_AssetName))
            {
                SetDirty();
            }
        }
    }

    public string boneEffAssetName
    {
        get { return m_BoneEffAssetName; }
        set
        {
            // Same rule as assetName: only a new non-empty name marks the part dirty.
            if (value == m_BoneEffAssetName)
                return;
            m_BoneEffAssetName = value;
            if (!string.IsNullOrEmpty(m_BoneEffAssetName))
            {
                SetDirty();
            }
        }
    }

    public XStoryAvatarPartNew(XStoryAvatarNew xavatar, int partType)
    {
        this.xavatar = xavatar;
        this.partType = partType;
    }

    //Loading Model
    public virtual void LoadAsset()
    {
        LoadModel();
    }

    /// <summary>
    /// Bones are indexed by GameObject name; when two bones share a name only the first found is
    /// kept, so GetBone returns that one. The clip hands a kept model back hidden, so hidden bones count.
    /// </summary>
    private void LoadModel()
    {
        List<Transform> joints = new List<Transform>();
        // With no prefab nothing changes, so the transform and bone index from an earlier load
        // stay in place.
        if (assetPrefab == null)
            return;

        transform = assetPrefab.transform;
        transform.GetComponentsInChildren<Transform>(true, joints);

        if (allBone == null)
            allBone = new Dictionary<string, Transform>();
        else
            allBone.Clear();
        foreach (Transform trans in joints)
        {
            string boneName = trans.name;
            if (!allBone.ContainsKey(boneName))
                allBone.Add(boneName, trans);
        }

        // Local transform is reset to identity before the constraint runs; scale is then set back
        // to scaleFactor inside UpdateParentConstraint.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        if (skinnedMeshRenderer)
            skinnedMeshRenderer.gameObject.layer = xavatar.mTransform.gameObject.layer;

        // Applies the visibility recorded by SetVisible, so a part hidden before loading comes in
        // hidden.
        transform.gameObject.SetActive(visible);

        CapsuleCollider capsuleCollider = transform.GetComponent<CapsuleCollider>();
        if (capsuleCollider)
            capsuleCollider.enabled = false;
        // Attach to the parent part first, then let children that loaded before this part attach
        // to it.
        UpdateParentConstraint();

        OnSkeletonComplete();
        // An avatar layer of -1 means none was set, so the whole hierarchy takes the root object's
        // layer instead.
        if (xavatar.layer != -1)
        {
            SetLayer(transform, xavatar.layer, true);
        }
        else
        {
            SetLayer(transform, xavatar.mTransform.gameObject.layer, true);
        }
    }

    protected virtual void OnSkeletonComplete()
    {
        // Parts with parentPartType -1 have no parent and are skipped; every part naming this type
        // as parent re-runs its constraint now that this part's bones are indexed.
        foreach (KeyValuePair<int, XStoryAvatarPartNew> xAvatarData in xavatar.avatarParts)
        {
            if (xAvatarData.Value.parentPartType != -1 && xAvatarData.Value.parentPartType == partType)
            {
                //Check again, The child node is loaded after the parent node
                xAvatarData.Value.UpdateParentConstraint();
            }
        }
    }

    protected virtual void InvokePartComplete()
    {
        // The avatar is notified only once both requested names match what is loaded; otherwise
        // the call does nothing.
        if(!IsLoadComplete())
            return;
        xavatar.OnPartComplete(this);
    }

    /// <summary>
    /// 加载部件的骨骼特效（暂只有魔杖动态轨迹和零件展示特效用到）
    /// </summary>
    public void LoadModelEffect()
    {
        if (boneEffectAssetPrefab)//无魔杖动态轨迹骨骼特效时
        {
            // The effect prefab's own transform is used and bound to this part's bone index; if
            // this part's model has never been loaded, allBone is null and binding is skipped.
            boneEffecTransform  = boneEffectAssetPrefab.transform;
            UpdateEffectConstraint();
        }
    }

    //更新挂点约束
    public void UpdateParentConstraint()
    {
        // Without a loaded model there is nothing to constrain; scale is still applied for parts
        // with no parent (-1), which return right after.
        if (!transform)
            return;

        UpdateScale();

        if (parentPartType == -1)
            return;

        var parent = xavatar.GetPart(parentPartType);
        // A parent part that doesn't exist yet ends the call; the parent's OnSkeletonComplete
        // calls this again once the parent loads.
        if (parent == null)
            return;

        Transform source = null;
        // An empty bone name, or a bone the parent hasn't indexed (GetBone returns null for a
        // parent not loaded yet), leaves source null.
        if (!string.IsNullOrEmpty(parentBoneName))
        {
            var parentBone = parent.GetBone(parentBoneName);
            if (parentBone)
            {
                source = parentBone;
            }
        }

        // The component is reused and only source slot 0 is written, so repeated calls replace the
        // attachment instead of piling up sources; weight 1 is set only when the slot is first
        // created.
        var con = transform.GetComponent<ParentConstraint>();
        if (con == null)
        {
            con = transform.gameObject.AddComponent<ParentConstraint>();
        }

        parentConstraint = con;
        // With no source the constraint is switched off rather than removed, and the part is
        // snapped to local zero below.
        con.constraintActive = source != null;
        if (con.sourceCount > 0)
        {
            var ss = con.GetSource(0);
            ss.sourceTransform = source;
            con.SetSource(0, ss);
        }
        else
        {
            var ss = new ConstraintSource();
            ss.sourceTransform = source;
            ss.weight = 1;
            con.AddSource(ss);
        }

        //No attachment point, and then back to zero
        if (!source)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        UpdateScale();
    }
    public void UpdateScale()
    {
        if (transform)
        {
            transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        }
    }

    //更新特效挂点
    public void UpdateEffectConstraint()
    {
        if (boneEffecTransform)
        {
            // Reuses the XStoryAvatarBoneEffect already on the effect object or adds one, then
            // binds it to this part's bones on the avatar root's layer.
            boneEffectComponent = boneEffecTransform.GetComponent<XStoryAvatarBoneEffect>();
            if (boneEffectComponent == null)
                boneEffectComponent = boneEffecTransform.gameObject.AddComponent<XStoryAvatarBoneEffect>();
            if(allBone !=null)
                boneEffectComponent.AttachBone(allBone, xavatar.mTransform.gameObject.layer);
        }
    }

    public virtual bool IsLoadComplete()
    {
        // Model and bone effect each count as loaded when no name was requested or the current
        // name equals the requested one; assetName "a" with curAssetName null gives false.
        return ((string.IsNullOrEmpty(assetName) || curAssetName == assetName)
            && (string.IsNullOrEmpty(boneEffAssetName) || curBoneEffAssetName == boneEffAssetName));
    }

    public virtual void ClearModel()
    {
    }
    /// <summary>
    /// Desired visibility; it survives reloads and is reset to true only by Clear.
    /// </summary>
    protected bool visible = true;
    bool m_BoneEffectActive = true;
    /// <summary>
    /// -1 means no parent part; UpdateParentConstraint and OnSkeletonComplete both test for it.
    /// </summary>
    public int m_ParentPartType = -1;
    /// <summary>
    /// Starts at 1 so a fresh part gets localScale (1, 1, 1); Clear does not reset it.
    /// </summary>
    public float m_ScaleFactor = 1.0f;
    protected string m_AssetName;
    protected string m_BoneEffAssetName;
    public string m_ParentBoneName;
    public USpringBone.SpringManager springManager;
    public HeadLookController headLookController;

    public void SetVisible(bool value)
    {
        // Equal values return early, so OnVisible, which toggles both model and bone effect, runs
        // only on a real change.
        if(visible == value)
            return;

        visible = value;
        OnVisible();
    }

    protected virtual void OnVisible()
    {
        if (transform)
        {
            transform.gameObject.SetActive(visible);
        }
        if (boneEffecTransform)
        {
            boneEffecTransform.gameObject.SetActive(visible);
        }
    }

    public virtual void Clear()
    {
        // curAssetName is cleared first and assetName then goes through its setter, leaving both
        // null without marking the part dirty; the base ClearModel does nothing, so the loaded
        // transform stays.
        visible = true;
        ClearModel();
        assetName = curAssetName = null;
        boneEffAssetName = curBoneEffAssetName = null;
        m_ParentPartType = -1;
        m_ParentBoneName = null;
    }

    public void SetDirty()
    {
        xavatar.SetPartDirty(partType);
    }

    public Transform GetBone(string boneName)
    {
        // Returns null when no model has been indexed or the name is unknown.
        if(allBone == null || !allBone.ContainsKey(boneName))
            return null;
        return allBone[boneName];
    }

    public virtual void GetBodyMaterials(List<Material> list)
    {
        GetRendererMaterials(skinnedMeshRenderer, list);
    }

    public virtual void GetHairMaterials(List<Material> list)
    {
        GetRendererMaterials(hairSkinnedMeshRenderer, list);
    }

    public virtual void GetFaceMaterials(List<Material> list)
    {
        GetRendererMaterials(faceSkinnedMeshRenderer, list);
    }

    private void GetRendererMaterials(Renderer renderer, List<Material> list)
    {
        if (renderer)
        {
            // Renderer.GetMaterials fills the list it is given, replacing its contents, so when
            // the caller's list already holds materials a temporary list is filled and appended;
            // body, hair and face can thus be gathered into one list.
            if (list.Count > 0)
            {
                List<Material> newList = new List<Material>();
                renderer.GetMaterials(newList);
                list.AddRange(newList);
            }
            else
                renderer.GetMaterials(list);
        }
    }

    public GameObject assetPrefab;//模型预制体
    public GameObject boneEffectAssetPrefab;//魔杖轨迹骨骼特效预制体或者零件展示特效骨骼预制体

    public void Material_RefreshMaterialPropertyBlock()
    {
        // A property block can't carry shader keywords, so the body block's _MultiColorEnabled
        // value is mirrored onto each body material: above 0 enables _MULTICOLOR, otherwise it is
        // disabled.
        if (Material_BodyMaterialPropertyBlock != null && skinnedMeshRenderer)
        {
            List<Material> bodyMats = new List<Material>();
            GetBodyMaterials(bodyMats);
            foreach (var bodyMat in bodyMats)
            {
                if (Material_BodyMaterialPropertyBlock.GetFloat(_MultiColorEnabled_ID) > 0)
                {
                    bodyMat.EnableKeyword("_MULTICOLOR");
                }
                else
                {
                    bodyMat.DisableKeyword("_MULTICOLOR");
                }
            }

            skinnedMeshRenderer.SetPropertyBlock(Material_BodyMaterialPropertyBlock);
        }

        // Hair and face renderers have protected setters and are not assigned in this class, so
        // these blocks apply only once something has set them.
        if (Material_HairMaterialPropertyBlock != null && hairSkinnedMeshRenderer)
        {
            hairSkinnedMeshRenderer.SetPropertyBlock(Material_HairMaterialPropertyBlock);
        }

        if (Material_FaceMaterialPropertyBlock != null && faceSkinnedMeshRenderer)
        {
            faceSkinnedMeshRenderer.SetPropertyBlock(Material_FaceMaterialPropertyBlock);
        }
    }

    private void Material_OnLoadComplete()
    {
        Material_RefreshMaterialPropertyBlock();
    }

    private void Material_OnClear()
    {
    }

    public MaterialPropertyBlock bodyMaterialPropertyBlock
    {
        get
        {
            // Reading any of these properties creates its block, which makes the next refresh
            // apply it to the matching renderer.
            if (Material_BodyMaterialPropertyBlock == null)
                Material_BodyMaterialPropertyBlock = new MaterialPropertyBlock();
            return Material_BodyMaterialPropertyBlock;
        }
    }

    public MaterialPropertyBlock hairMaterialPropertyBlock
    {
        get
        {
            if (Material_HairMaterialPropertyBlock == null)
                Material_HairMaterialPropertyBlock = new MaterialPropertyBlock();
            return Material_HairMaterialPropertyBlock;
        }
    }

    public MaterialPropertyBlock faceMaterialPropertyBlock
    {
        get
        {
            if (Material_FaceMaterialPropertyBlock == null)
                Material_FaceMaterialPropertyBlock = new MaterialPropertyBlock();
            return Material_FaceMaterialPropertyBlock;
        }
    }

    /*
     * @方法功能说明：递归设置每个Transform物体的layer
    */
    public void SetLayer(Transform t, int layer, bool allChild = false)
    {
        // Depth-first: the object itself, then, with allChild, every descendant; without it only t
        // changes.
        t.gameObject.layer = layer;
        if (allChild)
        {
            int childCount = t.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = t.GetChild(i);
                SetLayer(child, layer, allChild);
            }
        }
    }

    /*
     * @描述：显示或隐藏模型
     */
    public void ShowPart(bool b)
    {
        // Unlike SetVisible, this toggles only the model, leaves the bone effect alone and doesn't
        // update visible, so the next load or OnVisible reapplies the stored visibility.
        if (transform)
        {
            transform.gameObject.SetActive(b);
        }
    }
}
