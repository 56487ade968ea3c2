/*
 * Switches the shader quality keywords (_QUALITY_HIGH, _QUALITY_MIDDLE, _QUALITY_LOW) on
 * per-instance copies of an avatar part's skinned-mesh materials. At Start it maps the global
 * avatar quality level to a MaterialQuality value and subscribes to QualityManager.onChange, so
 * every later global change runs the same mapping. The quality setter reruns MaterialQualityUpdate
 * only when the value really changes. MaterialQualityUpdate caches the renderer's materials on
 * first use and passes each one to the static MaterialKeyword, which XMaterialComponent also
 * calls.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 材质质量修改器
/// </summary>
public class XAvatarPartMaterialQuality : MonoBehaviour
{
    [SerializeField]
    private MaterialQuality m_MaterialQuality = MaterialQuality.Mid;

    public MaterialQuality quality
    {
        get { return m_MaterialQuality; }
        set 
        {
            // Setting the same value again returns early, so it does not walk the materials twice.
            if (m_MaterialQuality == value)
                return;

            m_MaterialQuality = value;

            MaterialQualityUpdate();
        }
    }

    /// <summary>
    /// MaterialKeyword compares these numbers (2, 3, 4) with the integer value of the global
    /// QualityLevel, so they must keep lining up with that enum.
    /// </summary>
    public enum MaterialQuality
    {
        Low = 2,
        Mid = 3,
        Hih = 4,
    }

    public bool isUI;

    public bool materialAutoQuality;

    private Material[] m_OriginMaterials;

    private Material[] m_InstanceMaterials;

    void Awake()
    {
    }
	private void Start()
    {
        
        SetGloableQuality(QualityManager.currentLevel);
        QualityManager.onChange += OnGloableQuality;
        // This explicit call is needed because the setter skips the update when the mapped level
        // equals the serialized default Mid.
        MaterialQualityUpdate();
    }

    private void OnEnable()
    {
    }

    public void MaterialQualityUpdate()
    {
        // Materials are fetched only once. With no children the renderer must sit on this object,
        // otherwise the first one found in the hierarchy is used. Reading ren.materials gives
        // Unity per-renderer copies, so keyword edits do not touch the shared assets.
        if (m_OriginMaterials == null)
        {
            SkinnedMeshRenderer ren = null;
            if (transform.childCount == 0)
            {
                ren = gameObject.GetComponent<SkinnedMeshRenderer>();
            }
            else
            {
                ren = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            }

            if (ren)
            {
                m_OriginMaterials = ren.sharedMaterials;
                m_InstanceMaterials = ren.materials;
            }
        }

        // If no SkinnedMeshRenderer was found, nothing is cached and the update does nothing.
        if (m_InstanceMaterials == null)
            return;

        foreach (var mat in m_InstanceMaterials)
        {
            MaterialKeyword(mat, isUI, materialAutoQuality);
        }
    }

    public void ClearMaterialQuality()
    {
        // Clearing both arrays makes the next MaterialQualityUpdate fetch the renderer's materials
        // again.
        m_OriginMaterials = null;
        m_InstanceMaterials = null;
    }

    void OnGloableQuality(QualityManager.QualityLevel last,QualityManager.QualityLevel cur)
    {
        SetGloableQuality(cur);
    }
    void SetGloableQuality(QualityManager.QualityLevel cur)
    {
        QualityManager.QualityLevel gQaullity = QualityManager.GetCustomQuality(XAvatar.GLOBAL_AVATAR_QUALITY, cur);
        if (gQaullity == QualityManager.QualityLevel.Shigh || gQaullity == QualityManager.QualityLevel.High)
        {
            quality = XAvatarPartMaterialQuality.MaterialQuality.Hih;
        }
        else if (gQaullity == QualityManager.QualityLevel.Middle)
        {
            quality = XAvatarPartMaterialQuality.MaterialQuality.Mid;
        }
        else
        {
            quality = XAvatarPartMaterialQuality.MaterialQuality.Low;
        }
    }
    void OnDestroy()
    {
        // The event is static, so without this unsubscribe it would keep calling a destroyed
        // component.
        QualityManager.onChange -= OnGloableQuality;
    }

    public static void MaterialKeyword(Material mat,bool isUI,bool materialAutoQuality = false)
    {
        // Keywords are picked from the current global level on each call, not from the component's
        // quality field.
        QualityManager.QualityLevel gQaullity = QualityManager.GetCustomQuality(XAvatar.GLOBAL_AVATAR_QUALITY, QualityManager.currentLevel);
        if (isUI)
        {
            // For UI materials, a global level of 2 or lower gives _QUALITY_MIDDLE and anything
            // higher gives _QUALITY_HIGH.
            if ((int)gQaullity <= (int)MaterialQuality.Low)
            {
                mat.DisableKeyword("_QUALITY_HIGH");
                mat.EnableKeyword("_QUALITY_MIDDLE");
                mat.DisableKeyword("_QUALITY_LOW");
            }
            else
            {
                mat.EnableKeyword("_QUALITY_HIGH");
                mat.DisableKeyword("_QUALITY_MIDDLE");
                mat.DisableKeyword("_QUALITY_LOW");
            }
        }
        else
        {
            // Non-UI materials without auto quality always get _QUALITY_LOW, whatever the global
            // level.
            if (!materialAutoQuality)
            {
                mat.DisableKeyword("_QUALITY_HIGH");
                mat.DisableKeyword("_QUALITY_MIDDLE");
                mat.EnableKeyword("_QUALITY_LOW");
            }
            else
            {
                // Example: a global level whose integer is 3 fails the check against 4 and passes
                // the one against 3, so it gets _QUALITY_MIDDLE.
                if ((int)gQaullity >= (int)MaterialQuality.Hih)
                {
                    mat.EnableKeyword("_QUALITY_HIGH");
                    mat.DisableKeyword("_QUALITY_MIDDLE");
                    mat.DisableKeyword("_QUALITY_LOW");
                }
                else if ((int)gQaullity >= (int)MaterialQuality.Mid)
                {
                    mat.DisableKeyword("_QUALITY_HIGH");
                    mat.EnableKeyword("_QUALITY_MIDDLE");
                    mat.DisableKeyword("_QUALITY_LOW");
                }
                else
                {
                    mat.DisableKeyword("_QUALITY_HIGH");
                    mat.DisableKeyword("_QUALITY_MIDDLE");
                    mat.EnableKeyword("_QUALITY_LOW");
                }
            }
        }

    }
}
