/*
 * Instantiates the prefab named by assetName as a child of this object, taking it from the
 * GopManager UI pool when isPool is set or loading it asynchronously through AssetUtility. It then
 * places the instance with the prab_* values, applies layer, particle mask interaction, an
 * XSortingOrder and an optional model stencil, and fires onComplete. Changing assetName first
 * tears down the previous instance through Clear, then loads at once, at Start, or at the next
 * OnEnable when inactive. Clear also removes onComplete listeners, so listeners should be added
 * after the name is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetManagement;
using UnityEngine;

using UnityEngine.Events;

public class PrefabLoader : MonoBehaviour, IModelStencilable {
    #region Event

    [Serializable]
    public class PrefabLoaderEvent : UnityEvent { }

    /// <summary>
    /// Invoked at the end of InitGameObject; an exception from a listener is logged, not rethrown.
    /// </summary>
    private PrefabLoaderEvent m_OnComplete = new PrefabLoaderEvent();

    public PrefabLoaderEvent onComplete
    {
        get { return m_OnComplete; }
        set { m_OnComplete = value; }
    }

    #endregion Event

    /// <summary>
    /// Holds the previous name after each change of assetName.
    /// </summary>
    public string lastAssetName { get; set; }

    #region Last is FLAG

    /// <summary>
    /// Before Start, the assetName setter only stores the name, and Start performs the first load.
    /// </summary>
    private bool m_isStart = false;

    [SerializeField]
    private string m_AssetName;

    /// <summary>
    /// When true, the loader's own GameObject is deactivated as soon as an instance is initialised.
    /// </summary>
    [SerializeField]
    private bool m_CompleteDisabled;

    public bool completeDisabled
    {
        get { return m_CompleteDisabled; }
        set { m_CompleteDisabled = value; }
    }

    /// <summary>
    /// Each name except None is passed to LayerMask.NameToLayer, so it must match a project layer
    /// name exactly.
    /// </summary>
    public enum Layer
    {
        None,
        Default,
        UI,
        UIModel,
        GUI3DX
    }

    public Layer layer;

    public enum EffectMaskingMode
    {
        NoMasking,
        VisibleInsideMask,
        VisibleOutSideMask,
    }

    public EffectMaskingMode effectMaskMode;
    /// <summary>
    /// When true, particle renderers get no mask interaction, whatever effectMaskMode says.
    /// </summary>
    public bool isSrollMask;    //是否滑动时有mask

    /// <summary>
    /// Routes LoadPrefab and Clear through the GopManager UIPrefabLoader pool, keyed by assetName.
    /// </summary>
    [SerializeField]
    public bool isPool;

    #endregion Last is FLAG

    [HideInInspector]
    public bool ctrlQuality = false;

    public bool isControl = true;
    #region SetActive
    GameObject m_InstanceGameObject;

    Animator m_animator;

    [SerializeField]
    protected GameObject m_Template;

    [SerializeField]
    private int m_sortingOrder;

    Material m_GrayMaterial;

    /// <summary>
    /// Together with m_spriteAssetList, a paired stack of requests: the same index in both lists is
    /// one request, consumed from the end by LoadSprite.
    /// </summary>
    List<string> m_relativeList = new List<string>();

    List<string> m_spriteAssetList = new List<string>();

    [SerializeField]
    private bool m_isUI = false;

    [SerializeField]
    private Sprite m_ErrorSprite;

    public Vector3 prab_rotation = Vector3.zero;
    public Vector3 prab_position = Vector3.zero;
    public Vector3 prab_scale = Vector3.one;
    public bool setChildLayer;

    public int sortingOrder
    {
        get { return m_sortingOrder; }
        set { m_sortingOrder = value; }
    }

    public bool isUI
    {
        get { return m_isUI; }
        set { m_isUI = value; }
    }

    public GameObject loadGameObject
    {
        get { return m_InstanceGameObject; }
    }

    private XGUI.XSortingOrder xOrder;

    void Start()
    {
        m_isStart = true;

        if (string.IsNullOrEmpty(m_AssetName))
            return;

        if (loader != null)
            return;

        LoadPrefab();
    }

    public string assetName
    {
        get { return m_AssetName; }
        set
        {
            // Reassigning the current name does nothing, so it cannot force a reload.
            if (m_AssetName == value)
                return;

            // Clear runs before the name changes, so a pooled instance is released under its old
            // name.
            Clear();
            lastAssetName = m_AssetName;
            m_AssetName = value;

            if (!m_isStart)
                return;

            // Deferred until the object is active again; OnEnable then performs the load.
            if (!gameObject.activeInHierarchy)
            {
                needOnEnableLoad = true;
                return;
            }

            if (!string.IsNullOrEmpty(m_AssetName))
            {
                LoadPrefab();
            }
        }
    }

    private AssetInternalLoader loader;

    /// <summary>
    /// 是否可以检测ModelStencil脚本
    /// </summary>
    [SerializeField]
    private bool m_CheckModelStencil;

    void OnEnable()
    {
        if (needOnEnableLoad && !string.IsNullOrEmpty(m_AssetName) && (m_InstanceGameObject == null))
        {
            needOnEnableLoad = false;
            LoadPrefab();
        }
    }
    /// <summary>
    /// 加载资源时OnEnable 可能没有激活，需要再次OnEnable中在加载
    /// </summary>
    private bool needOnEnableLoad;

    void LoadPrefab()
    {
        if (isPool)
        {
            // A pool miss leaves the field null and falls through to the asynchronous load.
            m_InstanceGameObject = GopManager.Instance.TryGet(GopManager.UIPrefabLoader).Get(m_AssetName);
        }

        if (m_InstanceGameObject != null)
        {
            InitGameObject();
            return;
        }
        // The load uses the low-level asset name, while the pool key stays m_AssetName.
        var lowLevelAssetName = AssetUtility.GetLowLevelAssetName(m_AssetName);
        loader = AssetUtility.LoadAsset<GameObject>(lowLevelAssetName);
        loader.onComplete += LoadDone;
    }

    void LoadDone(AssetInternalLoader load)
    {
        if (load == null || transform == null)
            return;
        // On a failed load (non-empty Error) nothing is instantiated and onComplete does not fire.
        if (string.IsNullOrEmpty(load.Error))
        {
            m_InstanceGameObject = load.Instantiate<GameObject>(transform);
            InitGameObject();

            if (loader != null)
                loader.onComplete -= LoadDone;
        }
    }

    void InitGameObject()
    {
        if (m_InstanceGameObject != null)
        {
            // Activated every time, including instances taken from the pool.
            m_InstanceGameObject.SetActive(true);

            if (ctrlQuality)
                QualityCtrlUtilty.MyEffectCtrl(m_InstanceGameObject);

            // Parenting happens before the local values are set, so prab_position, prab_rotation
            // (Euler degrees) and prab_scale are relative to this object.
            m_InstanceGameObject.transform.SetParent(this.transform);
            m_InstanceGameObject.transform.localScale = prab_scale;
            m_InstanceGameObject.transform.localPosition = prab_position;
            m_InstanceGameObject.transform.localRotation = Quaternion.Euler(prab_rotation);

            if (m_CompleteDisabled)
            {
                // The instance's parent is this object, so this hides the loader together with the
                // new instance.
                m_InstanceGameObject.transform.parent.gameObject.SetActive(false);
            }

            if (layer != PrefabLoader.Layer.None)
            {
                m_InstanceGameObject.transform.SetLayer(LayerMask.NameToLayer(layer.ToString()), setChildLayer);
            }

            // Example: isSrollMask false with VisibleInsideMask gives VisibleInsideMask;
            // isSrollMask true leaves None on every renderer.
            var maskInteraction = UnityEngine.SpriteMaskInteraction.None;

            if (!isSrollMask)
            {
                if (effectMaskMode == PrefabLoader.EffectMaskingMode.NoMasking)
                {
                    maskInteraction = UnityEngine.SpriteMaskInteraction.None;
                }
                else if (effectMaskMode == PrefabLoader.EffectMaskingMode.VisibleInsideMask)
                {
                    maskInteraction = UnityEngine.SpriteMaskInteraction.VisibleInsideMask;
                }
                else if (effectMaskMode == PrefabLoader.EffectMaskingMode.VisibleOutSideMask)
                {
                    maskInteraction = UnityEngine.SpriteMaskInteraction.VisibleOutsideMask;
                }
            }

            // GetComponentsInChildren without includeInactive skips renderers under inactive
            // children, so those keep their previous mask setting.
            var renderers = m_InstanceGameObject.GetComponentsInChildren<ParticleSystemRenderer>();

            for (int i = 0, imax = renderers.Length; i < imax; ++i)
            {
                var renderer = renderers[i];

                if (!renderer)
                {
                    continue;
                }

                renderer.maskInteraction = maskInteraction;
            }
        }

        CreateXSortingOrder();

        SetupModelStencil();

        try
        {
            m_OnComplete.Invoke();
        }
        catch (Exception ex)
        {
            XLogger.ERROR(ex.ToString());
        }
    }

    /// <summary>
    /// An existing XSortingOrder keeps its own isUI and sortingOrder, and only a newly added one
    /// takes this loader's values. Either way its order is refreshed.
    /// </summary>
    void CreateXSortingOrder()
    {
        xOrder = gameObject.GetComponent<XGUI.XSortingOrder>();
        if (xOrder.IsNull())
        {
            xOrder = gameObject.AddComponent<XGUI.XSortingOrder>();
            xOrder.isUI = m_isUI;
            xOrder.sortingOrder = m_sortingOrder;
        }

        xOrder.UpdateSortingOrder();
    }

    private IModelStencil m_IModelStencil;

    /// <summary>
    /// 如果返回 fase , 可能父模板模板没有实现IModelStencil
    /// </summary>
    public bool SetupModelStencil()
    {
        // Needs m_CheckModelStencil and a loaded instance, and GetComponentInParent also checks
        // this object. A StencilRef of 0 or below strips the instance's renderers from stencil
        // handling before the instance is passed on with 3.
        if (!m_CheckModelStencil || !m_InstanceGameObject)
        {
            return false;
        }

        var modelStencil = m_IModelStencil;

        if (modelStencil == null)
        {
            modelStencil = transform.GetComponentInParent<IModelStencil>();
            m_IModelStencil = modelStencil;
        }

        if (modelStencil == null)
        {
            return false;
        }

        if (modelStencil.StencilRef <= 0)
        {
            ModelStencilUtility.TryRemoveRendererFromStencil(m_InstanceGameObject);
        }

        modelStencil.TryGetRendererNdoProcess(m_InstanceGameObject, 3);

        return true;
    }

    public void Clear()
    {
        if (loader != null)
        {
            loader.onComplete -= LoadDone;
            loader = null;
        }

        if (m_InstanceGameObject != null)
        {
            // Without a live GopManager, a pooled instance is destroyed instead of released.
            if (isPool && GopManager.Instance)
            {
                GopManager.Instance.TryGet(GopManager.UIPrefabLoader).Release(m_InstanceGameObject, m_AssetName);
            }
            else
            {
                AssetUtility.DestroyAsset(m_InstanceGameObject, 0);
            }

            m_InstanceGameObject = null;
            m_animator = null;
        }

        if (onComplete != null)
        {
            // Listeners are dropped on every Clear, including the one inside the assetName setter.
            onComplete.RemoveAllListeners();
        }
    }

    #region GoodsCatch

    public void GoodItemClear()
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            var child = transform.GetChild(i);
            if (null != child)
            {
                child.SetActive(false);
            }
        }
    }

    #endregion GoodsCatch

    #region Effect

    public void SetEffectAvtive(bool b)
    {
        if (m_InstanceGameObject != null)
        {
            m_InstanceGameObject.SetActive(b);
        }
    }

    /// <summary>
    /// Requires a loaded instance; startColor only affects particles emitted after the change.
    /// </summary>
    public void SetEffectGray(bool isGray)
    {
        Color color = isGray ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
        var paticles = m_InstanceGameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < paticles.Length; i++)
        {
            if (paticles[i])
            {
                paticles[i].startColor = color;
            }
        }
    }

    /// <summary>
    /// Requires a loaded instance the first time, and the Animator is looked up on the instance
    /// root only.
    /// </summary>
    public void PlayAnimation(string clipName)
    {
        if (m_animator == null)
        {
            m_animator = m_InstanceGameObject.GetComponent<Animator>();
        }
        if (m_animator != null)
        {
            m_animator.Play(clipName);
        }
    }

    #endregion Effect

    #region Set Image

    /// <summary>
    /// Each call pushes one request and starts its own LoadSprite coroutine. Because LoadSprite
    /// keeps popping until the lists are empty, one coroutine may serve requests from several
    /// calls, newest first.
    /// </summary>
    public void RenderProperty_SetTexture(string relative, string spriteAssetName, bool isGrey)
    {
        if (string.IsNullOrEmpty(relative) || string.IsNullOrEmpty(spriteAssetName))
        {
            return;
        }
        m_relativeList.Add(relative);
        m_spriteAssetList.Add(spriteAssetName);

        StartCoroutine(LoadSprite(isGrey));
    }

    private IEnumerator LoadSprite(bool isGrey)
    {
        if (m_relativeList.Count <= 0 && m_spriteAssetList.Count <= 0)
        {
            yield break;
        }

        string relative = m_relativeList[m_relativeList.Count - 1];
        string spriteAssetName = m_spriteAssetList[m_spriteAssetList.Count - 1];
        m_relativeList.RemoveAt(m_relativeList.Count - 1);
        m_spriteAssetList.RemoveAt(m_spriteAssetList.Count - 1);

        // relative is a path under the instance; SetMaterial tolerates a missing renderer.
        Renderer renderer = m_InstanceGameObject.transform.FindComponent<Renderer>(relative);

        if (AssetCache.ContainsRawObject(spriteAssetName))
        {
            Sprite sprite = AssetCache.GetRawObject<Sprite>(spriteAssetName);

            if (sprite != null)
            {
                SetMaterial(renderer, sprite, isGrey);
            }
        }
        else
        {
            AssetInternalLoader loader = null;

            // An unknown asset name ends this pass without applying anything.
            if (AssetUtility.Contains(spriteAssetName))
            {
                loader = AssetUtility.LoadAsset<Sprite>(spriteAssetName);
            }

            if (loader == null)
            {
                yield break;
            }

            yield return loader;

            // On a load error m_ErrorSprite is applied instead.
            SetMaterial(renderer, string.IsNullOrEmpty(loader.Error) ? loader.GetRawObject<Sprite>() : m_ErrorSprite, isGrey);
        }

        // Processes the next queued request, using this call's isGrey, until both lists are empty.
        yield return LoadSprite(isGrey);
    }

    /// <summary>
    /// For grey, assigns a desaturating material that is created once per loader. The sprite's
    /// texture is then set as _MainTex on the renderer's material.
    /// </summary>
    private void SetMaterial(Renderer renderer, Sprite sprite, bool isGrey)
    {
        if (isGrey)
        {
            if (m_GrayMaterial == null)
            {
                Shader shader = XShader.GetShader("X_Shader/D_Particles/Particles Desaturate");
                if (shader != null)
                {
                    m_GrayMaterial = new Material(shader);
                }
            }
            if (renderer)
                renderer.material = m_GrayMaterial;
        }
        if (renderer)
        {
            renderer.material.SetTexture("_MainTex", sprite.texture);
        }
    }

    #endregion Set Image

    private void OnDestroy()
    {
        Clear();

        if (onComplete != null)
        {
            onComplete = null;
        }
    }

    #endregion SetActive
}
