/*
 * Builds a character from parts keyed by an int type and passes shared settings on to them.
 * AddPart creates or returns the part for a type. The change handlers notify sibling parts
 * attached to the changed part's type, set the changed part's layer to match this object, and
 * raise the matching public delegate. Awake subscribes to QualityManager changes and maps the
 * quality level to a bone-effect tier; OnDestroy unsubscribes and clears every part. Shadow,
 * custom light and shader-name settings are stored here and pushed to each part.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class XAvatar : MonoBehaviour
{
    /// <summary>
    /// Key checked first for a custom quality level in UpdateBoneEffQuality; when it is unset, the
    /// global level is used.
    /// </summary>
    public static string GLOBAL_BONE_EFFECT_QUALITY = "GLOBAL_BONE_EFFECT_QUALITY";

    public static string GLOBAL_AVATAR_QUALITY = "GLOBAL_AVATAR_QUALITY";

    const int PART_BONE_EFF_Q_NONE = 0; //禁止骨骼特效
    const int PART_BONE_EFF_Q_L    = 1; //禁止传家宝
    const int PART_BONE_EFF_Q_M    = 2; //禁止UI特效
    const int PART_BONE_EFF_Q_H    = 3; //全开

    /// <summary>
    /// Values equal the PART_BONE_EFF_Q constants, so casting 0 to 3 gives None through Hih.
    /// </summary>
    public enum BoneEffQuality 
    {
        None = PART_BONE_EFF_Q_NONE,
        Low = PART_BONE_EFF_Q_L,
        Mid = PART_BONE_EFF_Q_M,
        Hih = PART_BONE_EFF_Q_H, 
    }

    public enum LoadType
    {
        AssetManagement,
        Resources,
    }

    [SerializeField]
    private LoadType m_LoadType = LoadType.AssetManagement;
    public LoadType loadType
    {
        get { return m_LoadType; }
        set { m_LoadType = value; }
    }

    /// <summary>
    /// Starts at None; Awake replaces it with the tier mapped from the current quality.
    /// </summary>
    private BoneEffQuality m_BoneEffQuality = BoneEffQuality.None;

    private bool m_IsCastShadow = true;

    /// <summary>
    /// Created on the first AddPart and null until then, so every loop over it checks for null
    /// first.
    /// </summary>
    private Dictionary<int, XAvatarPart> m_AvatarParts;
    public Dictionary<int,XAvatarPart> avatarParts
    {
        get { return m_AvatarParts; }
    }

    private Transform m_Transform;
    public Transform CacheTransform
    {
        get
        {
            if (m_Transform == null)
                m_Transform = transform;
            return m_Transform;
        }
    }

    public bool isRevGlobalQualityEff = true;//是否自动接受全局特效质量配置,注意!该属性建议只在物件创建后第一帧修改

    public bool materialAutoQuality = false;  //是否自动接受全局画质配置

    public bool isUI
    {
        get;
        set;
    }

    public int entityType
    {
        get;
        set;
    }

    public bool isDestory
    {
        get;
        private set;
    }

    private Action<XAvatarPart> m_OnSkeletonChange;
    public Action<XAvatarPart> onSkeletonChange
    {
        get
        {
            return m_OnSkeletonChange;
        }
        set
        {
            m_OnSkeletonChange = value;
        }
    }

    private Action<XAvatarPart> m_OnMeshChange;
    public Action<XAvatarPart> onMeshChange
    {
        get
        {
            return m_OnMeshChange;
        }
        set
        {
            m_OnMeshChange = value;
        }
    }

	//骨骼改变前的调用
	private Action<XAvatarPart> m_OnPreSkeletionChange;
	public Action<XAvatarPart> onPreSkeletionChange
    {
        get
        {
            return m_OnPreSkeletionChange;
        }
        set
        {
            m_OnPreSkeletionChange = value;
        }
    }

    private Action<XAvatarPart> m_OnEffectChange;
    public Action<XAvatarPart> onEffectChange
    {
        get
        {
            return m_OnEffectChange;
        }
        set
        {
            m_OnEffectChange = value;
        }
    }
    
    public bool m_CustomLightEnabled = false;
    public Color m_CustomLightColor = Color.white;
    public Vector3 m_CustomLigthDirction = Vector3.down;

    public bool customLightEnabled
    {
        get
        {
            return m_CustomLightEnabled;
        }
    }

    public Color customLightColor
    {
        get
        {
            return m_CustomLightColor;
        }
    }

    public Vector3 customLigthDirction
    {
        get
        {
            return m_CustomLigthDirction;
        }
    }

    private string m_RepShaderName = string.Empty;
    public string repShaderName
    {
        get
        {
            return m_RepShaderName;
        }
    }

    private string m_OverlayShaderName = string.Empty;
    public string overlayShaderName
    {
        get
        {
            return m_OverlayShaderName;
        }
    }

    private string m_ExtShaderName = string.Empty;
    public string extShaderName
    {
        get
        {
            return m_ExtShaderName;
        }
    }

    public static XAvatar main;
    /// <summary>
    /// Hair color applied to part type 2 whenever its mesh changes; empty means none.
    /// </summary>
    public string hairColor = "";
    void Awake()
    {
        QualityManager.onChange += OnGlobalQualityChange;
        UpdateBoneEffQuality();
    }

    /// <summary>
    /// Creates the part on first use, and on every call overwrites its mesh and skeleton asset
    /// names, so calling again for an existing type reassigns that part's assets.
    /// </summary>
    public XAvatarPart AddPart(int type, string skeleton, string mesh = null, int attachPartType = -1, string attachBoneName = null)
    {
        if (m_AvatarParts == null)
        {
            m_AvatarParts = new Dictionary<int, XAvatarPart>();
        }

        XAvatarPart avatarPart;
        if (!m_AvatarParts.TryGetValue(type, out avatarPart))
        {
            avatarPart = new XAvatarPart(this, type, mesh, skeleton, attachPartType, attachBoneName);
            m_AvatarParts.Add(type, avatarPart);
        }

        avatarPart.meshAsset = mesh;
        avatarPart.skeletonAsset = skeleton;

        return avatarPart;
    }

    /// <summary>
    /// Unlike the string overload, an existing part is returned unchanged; the GameObjects are used
    /// only when the part is first created.
    /// </summary>
    public XAvatarPart AddPart(int type, GameObject skeleton, GameObject mesh = null, int attachPartType = -1, string attachBoneName = null)
    {
        if (m_AvatarParts == null)
        {
            m_AvatarParts = new Dictionary<int, XAvatarPart>();
        }

        XAvatarPart avatarPart;
        if (!m_AvatarParts.TryGetValue(type, out avatarPart))
        {
            avatarPart = new XAvatarPart(this, type, mesh, skeleton, attachPartType, attachBoneName);
            m_AvatarParts.Add(type, avatarPart);
        }
        return avatarPart;
    }

    /// <summary>
    /// Returns null for unknown types or before any part exists.
    /// </summary>
    public XAvatarPart GetPart(int type)
    {
        if (m_AvatarParts == null || !m_AvatarParts.ContainsKey(type))
            return null;
        else
            return m_AvatarParts[type];
    }

	//骨骼改变前的调用
	public void OnPreSkeletionChange(XAvatarPart targetPart)
	{
		// Only parts whose attachPartType equals the changed part's partType are notified, never
		// the changed part itself; the delegate runs after them.
		if(m_AvatarParts != null)
		{
			foreach(var pair in m_AvatarParts)
			{
				if(pair.Value != targetPart)
				{
					if(pair.Value.attachPartType == targetPart.partType)
					{
						pair.Value.OnAttachPreSkeletionChange(targetPart);
					}
				}
			}
		}
		//当骨骼预发生改变时要调用的
		if(m_OnPreSkeletionChange != null)
		{
			m_OnPreSkeletionChange(targetPart);
		}
	}

    public void OnSkeletionChange(XAvatarPart targetPart)
    {
        if (m_AvatarParts != null)
        {
            foreach (var pair in m_AvatarParts)
            {
                if (pair.Value != targetPart)
                {
                    if (pair.Value.attachPartType == targetPart.partType)
                    {
                        pair.Value.OnAttachSkeletionChange(targetPart);
                    }
                }
            }
        }

        // The new skeleton is moved to this object's layer so it renders and is culled with the
        // rest of the avatar.
        if (targetPart.transformSkeleton != null)
        {
            UnityExtension.SetLayer(targetPart.transformSkeleton, CacheTransform.gameObject.layer);
        }

        if (m_OnSkeletonChange != null)
        {
            m_OnSkeletonChange(targetPart);
        }
    }

    public void OnMeshChange(XAvatarPart targetPart)
    {
        // Attached parts are re-bound only when the changed part has partType 1; for other types
        // only the layer, the delegate and the hair color are handled.
        if (m_AvatarParts != null)
        {
			//只有当本身不是mesh，并且附加点是mesh的，才修改骨骼
			if( targetPart.partType == 1)
			{
				foreach (var pair in m_AvatarParts)
				{
					if (pair.Value != targetPart)
					{
						if (pair.Value.attachPartType == targetPart.partType)
						{
							pair.Value.OnAttachSkeletionChange(targetPart);
						}
					}
				}
			}
        }

        if (targetPart.transformMesh != null)
        {
            UnityExtension.SetLayer(targetPart.transformMesh, CacheTransform.gameObject.layer);
        }

        if (m_OnMeshChange != null)
        {
            m_OnMeshChange(targetPart);
        }

        if (targetPart.partType == 2 && hairColor != "")
        {
            targetPart.ChangeHairColor(hairColor);
        }
    }

    /// <summary>
    /// Only stores the color; it takes effect the next time a type 2 part's mesh changes.
    /// </summary>
    public void SetHairColor(string color)
    {
        hairColor = color;
    }

    public void OnEffectChange(XAvatarPart targetPart)
    {
        if (m_OnEffectChange != null)
        {
            m_OnEffectChange(targetPart);
        }
    }

    public void Fade(float svalue, float tvalue, float duration)
    {
        if (m_AvatarParts != null)
        {
            foreach (var pair in m_AvatarParts)
            {
                pair.Value.Fade(svalue, tvalue, duration);
            }
        }
    }

    /// <summary>
    /// The bone-effect tier follows the quality level only while isRevGlobalQualityEff is true;
    /// material quality is refreshed on every change.
    /// </summary>
    void OnGlobalQualityChange(QualityManager.QualityLevel old, QualityManager.QualityLevel cur)
    {
        if (isRevGlobalQualityEff)
        {
            UpdateBoneEffQuality();
        }

        UpdatePartMaterialQuality();
    }

    public BoneEffQuality boneEffQuality
    {
        get
        {
            return m_BoneEffQuality;
        }

        set
        {
            if (m_BoneEffQuality == value)//特效质量相同直接返回
                return;
            // Each part's EffectQualityUpdate runs only when the tier actually changes.
            m_BoneEffQuality = value;
            BoneEffectQualityChange(m_BoneEffQuality);
        }
    }

    public void BoneEffectQualityChange(BoneEffQuality quality)
    {
        if (m_AvatarParts != null)
        {
            foreach (var pair in m_AvatarParts)
            {
                pair.Value.EffectQualityUpdate();
            }
        }
    }

    /// <summary>
    /// Maps a quality level to a tier: High and Shigh give Hih, Middle gives Mid, Low gives Low,
    /// and any other level gives None. For example, with no custom GLOBAL_BONE_EFFECT_QUALITY
    /// setting and a current level of Middle, the tier becomes Mid.
    /// </summary>
    void UpdateBoneEffQuality()
    {
        BoneEffQuality avatarQuality = BoneEffQuality.None;

        //有设置物件骨骼特效画质的,用物件画质值判断
        QualityManager.QualityLevel level = 
            QualityManager.GetCustomQuality(GLOBAL_BONE_EFFECT_QUALITY, QualityManager.QualityLevel.Invalid);

        //没有设置，使用全局特效画质
        if (level == QualityManager.QualityLevel.Invalid) 
            level = QualityManager.currentLevel;

        if (level == QualityManager.QualityLevel.High ||
            level == QualityManager.QualityLevel.Shigh)
            avatarQuality = BoneEffQuality.Hih; //显示全部内容包括UI
        else if (level == QualityManager.QualityLevel.Middle)
            avatarQuality = BoneEffQuality.Mid; //不显示UI,其他可以
        else if (level == QualityManager.QualityLevel.Low)
            avatarQuality = BoneEffQuality.Low; //不显示传家宝
        else
            avatarQuality = BoneEffQuality.None; //所有都不显示

        boneEffQuality = avatarQuality;          
    }

    void UpdatePartMaterialQuality()
    {
        if (m_AvatarParts != null)
        {
            foreach (var pair in m_AvatarParts)
            {
                pair.Value.MaterialQualityUpdate();
            }
        }
    }

    /// <summary>
    /// Clears each part before emptying the dictionary; the dictionary itself is kept for later
    /// AddPart calls.
    /// </summary>
    public void Clear()
    {
        if (m_AvatarParts != null)
        {
            foreach (var pair in m_AvatarParts)
            {
                pair.Value.Clear();
            }
            m_AvatarParts.Clear();
        }
    }

    void OnDestroy()
    {
        // isDestory is already true while the parts are being cleared below.
        isDestory = true;

        QualityManager.onChange -= OnGlobalQualityChange;

        Clear();
    }

    public bool isCastShadow
    {
        get
        {
            return m_IsCastShadow;
        }

        set
        {
            if (m_IsCastShadow == value)
                return;
            m_IsCastShadow = value;
            if (m_AvatarParts != null)
            {
                foreach (var pair in m_AvatarParts)
                {
                    // Parts receive the inverted flag, so true here means shadows off.
                    pair.Value.UpdateShadow(!m_IsCastShadow);
                }
            }
        }
    }

    /// <summary>
    /// Values are stored even when no parts exist yet and are exposed through the custom light
    /// properties.
    /// </summary>
    public void SetCustomLight(bool enabled, Vector3 dir, Color color)
    {
        m_CustomLightEnabled = enabled;
        m_CustomLigthDirction = dir;
        m_CustomLightColor = color;

        if (m_AvatarParts != null)
        {
            foreach (var pair in m_AvatarParts)
            {
                pair.Value.UpdateMaterialLight(enabled, dir, color);
            }
        }
    }

    public void SetReplacementShader(string shaderName, params object[] args)
    {
        // A call with the same name is ignored; otherwise every part updates its shader.
        if (repShaderName == shaderName)
            return;
        m_RepShaderName = shaderName;
        if (m_AvatarParts != null)
        {
            foreach (var pair in m_AvatarParts)
            {
                pair.Value.UpdateMaterialShader();
            }
        }
    }

    public void SetExtShaderName(string extName)
    {
        if (extShaderName == extName)
            return;
        m_ExtShaderName = extName;
        if (m_AvatarParts != null)
        {
            foreach (var pair in m_AvatarParts)
            {
                pair.Value.UpdateMaterialShader();
            }
        }
    }

    public void SetGrey(bool value)
    {
        // null clears the replacement; because m_RepShaderName starts empty, the first
        // SetGrey(false) still differs and triggers a part update.
        string shaderName = value ? "X_Shader/C_Charactar/Grey" : null;
        SetReplacementShader(shaderName);
    }

    public void SetXray(bool value)
    {
        string shaderName = value ? "Xray" : null;
        SetExtShaderName(shaderName);
    }

    public void SetEffectVisible(bool visible)
    {
        if (visible)
        {
            // Showing effects recomputes the tier only when it is None, so a visible tier is left
            // as it is; hiding forces None until the next recompute.
            if(boneEffQuality == BoneEffQuality.None)
            {
                UpdateBoneEffQuality();
            }
        }
        else
        {
            boneEffQuality = BoneEffQuality.None;
        }
    }

    public void SetVoice(string name)
    {
        // Null or empty names play nothing.
        if (!string.IsNullOrEmpty(name))
        {
            AudioManager.PlayTaskTalkAudio(name);
        }
    }
}
