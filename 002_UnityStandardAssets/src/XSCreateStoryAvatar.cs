/*
 * Builds an XStoryAvatar on this object from the serialized part list during Awake. Each part's
 * skeleton, mesh and bone effect prefabs are instantiated and attached by part type, optionally
 * using the host's main avatar prefabs instead. When a controller is given, it is assigned to the
 * part's skeleton. OnDestroy clears the avatar and, for parts copied from the main avatar, passes
 * those prefabs to the host's DestroyAsset if its cache holds them. OnAddPart forwards
 * string-named parts and needs Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class XSCreateStoryAvatar : MonoBehaviour
{
    public enum AvatarPartType
    {
        None = -1,
        Mount = 0,      //坐骑
        Body = 1,       //身体
        Head = 2,       //头部
        RWeapon = 3,    //右手武器
        LWeapon = 4,    //左手武器
        Wings = 5,      //翅膀
        HeadBar = 6,    //人物头顶标题
        Chest = 7,      //前背饰
        BackAdorn = 8,  //背饰
        Cloak = 9,      //披风
        Horcrux = 10,   //命器
        Footprint = 11, //脚印
        Soul = 12,      //武魂
        Face = 13
    }

    [System.Serializable]
    public class AvatarPartInfo
    {
        /// <summary>
        /// Part types go to the avatar as their int values, so None is passed as -1, the same as
        /// OnAddPart's default attachPartType.
        /// </summary>
        public AvatarPartType ptype = AvatarPartType.None;
        public string attBoneName;
        public AvatarPartType attType = AvatarPartType.None;
        public GameObject sklPrefab;
        public GameObject meshPrefab;
        public GameObject boneEffect;
        public RuntimeAnimatorController controller;
        public bool isCopyMain;
    }

    public bool isUI;
    public bool isShadows;
    public List<AvatarPartInfo> avatarParts;

    private XStoryAvatar m_Avatar;
    public XStoryAvatar Avatar { get { return m_Avatar; } }

    void Awake()
    {
        m_Avatar = gameObject.GetComponent<XStoryAvatar>();

        if (m_Avatar == null)
        {
            m_Avatar = gameObject.AddComponent<XStoryAvatar>();
        }

        m_Avatar.isUI = isUI;
        m_Avatar.isCastShadow = isShadows;

        if (avatarParts == null)
            return;

        foreach (var part in avatarParts)
        {
            // Copying overwrites sklPrefab and meshPrefab on the list entry itself, and OnDestroy
            // later checks those same references against the cache. A null main part leaves the
            // serialized prefabs in place.
            if (part.isCopyMain && XSInterface.gameInterface != null)
            {
                var main_part = XSInterface.gameInterface.GetMainAvatarPart((int)part.ptype);
                if (main_part != null)
                {
                    part.sklPrefab = main_part.sklPrefab;
                    part.meshPrefab = main_part.meshPrefab;
                }
            }
            // Any of the three objects is null when its prefab is missing and is passed on as
            // null.
            GameObject skl_go = part.sklPrefab != null ? Instantiate(part.sklPrefab) : null;
            GameObject mesh_go = part.meshPrefab != null ? Instantiate(part.meshPrefab) : null;
            GameObject effect_go = part.boneEffect != null ? Instantiate(part.boneEffect) : null;

            var added = m_Avatar.AddPart((int)part.ptype, skl_go, mesh_go, (int)part.attType, part.attBoneName);
            added.LoadBoneEffect(effect_go);

            if (part.controller != null && added.skeletonGameObject != null)
            {
                Animator animt = added.skeletonGameObject.GetComponent<Animator>();
                if (animt == null)
                {
                    animt = added.skeletonGameObject.AddComponent<Animator>();
                }
                // AlwaysAnimate keeps the skeleton animating even when its renderers are off
                // screen.
                animt.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                animt.runtimeAnimatorController = part.controller;
            }
        }
    }

    void OnDestroy()
    {
        if (m_Avatar != null)
        {
            m_Avatar.Clear();
        }

        // The avatar is cleared even without the host interface; only releasing cached prefabs
        // needs it.
        if (XSInterface.gameInterface == null)
            return;

        if (avatarParts == null)
            return;

        foreach (var part in avatarParts)
        {
            if (part.isCopyMain)
            {
                if (part.sklPrefab != null && XSInterface.gameInterface.CacheContainsRawObject(part.sklPrefab))
                {
                    XSInterface.gameInterface.DestroyAsset(part.sklPrefab);
                }
                if (part.meshPrefab != null && XSInterface.gameInterface.CacheContainsRawObject(part.meshPrefab))
                {
                    XSInterface.gameInterface.DestroyAsset(part.meshPrefab);
                }
            }
        }
    }

    public void OnAddPart(int type, string skeleton, string mesh = null, int attachPartType = -1, string attachBoneName = null)
    {
        m_Avatar.AddPart(type, skeleton, mesh, attachPartType, attachBoneName);
    }
}
