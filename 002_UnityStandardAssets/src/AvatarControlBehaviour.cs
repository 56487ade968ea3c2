/*
 * Turns a serialized list of avatar part descriptions into a live XStoryAvatarNew for a timeline
 * playable. UpdateAvatar builds a fresh avatar bound to the director. For each entry it adds a
 * part keyed by the entry's type, links it to a parent part and bone, and gives it the skeleton
 * and effect prefabs, plus body, face and hair prefabs for the body part. It then marks the part
 * dirty, rebinds an Animator and loads the part's bone effect. OnAddPart later replaces or appends
 * one entry on the same avatar, so UpdateAvatar must have run first to create it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class AvatarControlBehaviour : PlayableBehaviour
{
    /// <summary>
    /// One entry per part; attType defaults to Mount, so an entry that names no parent type hangs
    /// off the Mount part's bone given by attBoneName.
    /// </summary>
    [Serializable]
    public class AvatarPartInfo
    {
        public AvatarPartType ptype;                      //部件类型
        public AvatarPartType attType = AvatarPartType.Mount;   //父类的部件类型
        public string attBoneName;                        //父类的部件中骨骼点的名称
        public GameObject sklPrefab;                      //骨骼的预制体
        public GameObject bodyPrefab;
        public GameObject hairPrefab;
        public GameObject facePrefab;
        public GameObject boneEffectPrefab;
    }

    /// <summary>
    /// The int value of each member is the part key used everywhere below; Body is 0, the value the
    /// part code tests to treat a part as the body part.
    /// </summary>
    public enum AvatarPartType
    {
        //根节点
        Body,           //身体
        Face,           //脸
        Hair,           //头发
        Mount,          //骑乘(机器人底盘或骑乘坐骑）
        RWeapon,        //右武器
        LWeapon,        //左武器
        Wing,           //翅膀
        HeadBar,        //头钗
        //基友挂接
        Chest,          //胸章
        Ornament,       //饰品 = 魔方
        Cloak,          //披风
        Waist,          //腰带
        Bracelet,       //手环
        Horcrux,        //魂器
        Footprint,      //足迹
        Soul,           //灵魂
        Body2,          
        Scoop,          //铲
    }

    public List<AvatarPartInfo> avatarParts = new List<AvatarPartInfo>();
    /// <summary>
    /// Keyed by the int value of AvatarPartType; UpdateAvatar looks up each non-Body part here to
    /// find the Animator that should drive it.
    /// </summary>
    public Dictionary<int, Transform> partParent = new Dictionary<int, Transform>();    // k,剧情里模型或天赋预览中的模型父物体

    public ActivationControlPlayable.PostPlaybackState postPlayback = ActivationControlPlayable.PostPlaybackState.Revert;
    public bool isUI; //拍摄模型UI界面的特别设置（如：无近景大光照用到的特殊图层更改）
    public bool isShadows; //投影开关（自研轮廓线限制，已弃用）

    /// <summary>
    /// Replaced by a new instance on every UpdateAvatar call; OnAddPart works on whichever instance
    /// is current.
    /// </summary>
    private XStoryAvatarNew m_Avatar;
    public XStoryAvatarNew Avatar => m_Avatar;
    private bool m_isActive = true;
    public AvatarPartInfo info;//动态添加和替换部件信息时使用，新增
    public GameObject parent;
    public PlayableDirector director;
    public void SetActive(bool isActive)
    {
    }

    //新增
    public void UpdateAvatar()
    {
        // Starting over each call means the avatar is rebuilt entirely from avatarParts, which
        // OnAddPart keeps up to date.
        m_Avatar = new XStoryAvatarNew();

        m_Avatar.director = director;

        if (avatarParts == null)
            return;

        foreach (var item in avatarParts)
        {
            // The root goes onto the UIModel layer, which each part's LoadModel falls back to when
            // the avatar's own layer is -1.
            m_Avatar.mTransform = parent.transform;

            m_Avatar.mTransform.gameObject.layer = LayerMask.NameToLayer("UIModel");

            // Parent type and bone name are stored before the part is marked dirty, so they are in
            // place when the dirty part is processed.
            XStoryAvatarPartNew part = m_Avatar.AddPart((int)item.ptype);
            part.parentPartType = (int)item.attType;
            part.parentBoneName = item.attBoneName;

            // Only non-null prefabs are assigned; a null field leaves the part's current value
            // untouched.
            if (item.sklPrefab != null)
            {
                part.assetPrefab = item.sklPrefab;
            }

            if (item.boneEffectPrefab != null)
            {
                part.boneEffectAssetPrefab = item.boneEffectPrefab;
            }

            // Type 0 is AvatarPartType.Body; only that part is handled as an XStoryAvatarBodyPart
            // and given body, face and hair prefabs, which other part types ignore.
            if (part.partType == 0)   //部件类型-主骨骼
            {
                XStoryAvatarBodyPart bodyPart = part as XStoryAvatarBodyPart;

                if (item.bodyPrefab != null)
                {
                    bodyPart.bodyAssetPrefab = item.bodyPrefab;
                }

                if (item.facePrefab != null)
                {
                    bodyPart.faceAssetPrefab = item.facePrefab;
                }

                if (item.hairPrefab != null)
                {
                    bodyPart.hairAssetPrefab = item.hairPrefab;
                }
                bodyPart.SetDirty();
            }
            else
            {
                part.SetDirty(); 
            }

            // Body is driven by the parent object's Animator, other parts by the Animator on their
            // partParent entry; with no part transform or no entry, animator stays null and the
            // rebinding below is skipped.
            Animator animator = null;
            if (part.transform != null)
            {
                if (item.ptype == AvatarPartType.Body && parent != null)
                {
                    animator = parent.GetComponent<Animator>();
                }
                else
                {
                    partParent.TryGetValue((int)item.ptype, out var p);
                    if (p != null)
                    {
                        animator = p.GetComponent<Animator>();
                    }
                }
            }

            if (animator) // 根节点不为空时，解决模型换装后与动画不协调问题，动画依附于部件，不依附于骨骼
            {
                // The part's own Animator lends its avatar to the driving Animator and is then
                // disabled, so only one Animator animates the part.
                Animator animator2 = part.transform.GetComponent<Animator>();//ref destAvatar
                if (animator2 != null)
                {
                    animator.avatar = animator2.avatar;
                    animator2.enabled = false;
                }
            }

            // 部件使用带有骨骼动画素材特效
            part.LoadModelEffect();
        }
    }

    /*
     * @功能：动态新增、替换
    */
    public XStoryAvatarPartNew OnAddPart(AvatarControlBehaviour.AvatarPartInfo item)
    {
        // Only the first entry with the same ptype is updated, in place: its prefab fields take
        // the new values while its attType and attBoneName stay as they were, even though the part
        // below is configured from item's values.
        bool Replace = false;
        for (int i = 0; i < avatarParts.Count; i++)
        {
            if (avatarParts[i].ptype == item.ptype)    //属于可替换部件      
            {
                Replace = true;

                var lastSkl = avatarParts[i].sklPrefab;
                var lastEff = avatarParts[i].boneEffectPrefab;

                avatarParts[i].sklPrefab = item.sklPrefab;
                avatarParts[i].hairPrefab = item.hairPrefab;
                avatarParts[i].facePrefab = item.facePrefab;
                avatarParts[i].bodyPrefab = item.bodyPrefab;
                avatarParts[i].boneEffectPrefab = item.boneEffectPrefab;
                // Old objects are hidden only when really swapped: replacing skeleton A with B
                // deactivates A, while sending A again leaves it active.
                if (lastSkl != null && lastSkl != item.sklPrefab)
                {
                    lastSkl.SetActive(false);
                }

                if(lastEff != null && lastEff != item.boneEffectPrefab)
                {
                    lastEff.SetActive(false);
                }

                break;
            }
        }

        if (!Replace)
        {
            // With no same-typed entry the item object itself is stored, so later changes to it
            // also change the list entry.
            avatarParts.Add(item);
        }

        // Unlike UpdateAvatar, this neither sets the UIModel layer on the root nor rebinds an
        // Animator for the added part.
        XStoryAvatarPartNew part = m_Avatar.AddPart((int)item.ptype);
        part.parentPartType = (int) item.attType;
        part.parentBoneName = item.attBoneName;

        if (item.sklPrefab != null)
        {
            part.assetPrefab = item.sklPrefab;
        }

        if (item.boneEffectPrefab != null)
        {
            part.boneEffectAssetPrefab = item.boneEffectPrefab;
        }

        if (part.partType == 0)
        {
            XStoryAvatarBodyPart bodyPart = part as XStoryAvatarBodyPart;

            if (item.bodyPrefab != null)
            {
                bodyPart.bodyAssetPrefab = item.bodyPrefab;
            }

            if (item.facePrefab != null)
            {
                bodyPart.faceAssetPrefab = item.facePrefab;
            }

            if (item.hairPrefab != null)
            {
                bodyPart.hairAssetPrefab = item.hairPrefab;
            }

            bodyPart.SetDirty();
        }
        else
        {
            part.SetDirty();
        }

        part.LoadModelEffect();
        return part;
    }

    public UnityEngine.GameObject GetPrefab(int partType, string name)
    {
        return null;
    }

    public void AddPrefab(int partType, string name, UnityEngine.GameObject go)
    {

    }
}
