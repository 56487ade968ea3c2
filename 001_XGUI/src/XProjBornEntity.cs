/*
 * Places a pooled model at each registered target's position once the target has been registered
 * for more than three seconds, and fades it out when the target is removed. AddCast and RemoveCast
 * edit a per-instance map of entries, and Update walks that map each frame to create the models
 * and move them onto their targets. Models come from a cache parent when one is free, otherwise
 * from a prefab that is loaded once in the background. Removal runs a timed fade that swaps
 * materials to alpha blending, then restores them and returns the model to the cache. The scene
 * singleton, hierarchy parents, prefab and load state are static and shared by every caller.
 */
using AssetManagement;
using PelviZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XProjBornEntity : MonoBehaviour
{
  /// <summary>
  /// Entries keyed by caller id; an entry's entity stays null until Update creates a model for it.
  /// </summary>
  private Dictionary<int, XProjBornEntity.BronEntityInfo> m_CastBronEntityInfos = new Dictionary<int, XProjBornEntity.BronEntityInfo>();
  /// <summary>
  /// Set when the prefab load starts and never cleared here, so the load coroutine is started at
  /// most once.
  /// </summary>
  private static Coroutine m_loadBornEntityCoroutine;
  private static XProjBornEntity m_scene;
  /// <summary>
  /// Parent of models in use; CreateBornEntity moves models here and FadeContinue moves them back
  /// to the cache parent.
  /// </summary>
  private static Transform s_BornEntity_Active;
  private static Transform s_BornEntity_Cache;
  private static GameObject s_obornEntityGameObject;
  private const float CREATEDELEAYTIME = 3f;
  /// <summary>
  /// Shared scratch vector, overwritten on each Material_SetFade call before being copied into the
  /// property block.
  /// </summary>
  private static Vector4 s_temp_v4 = Vector4.zero;
  private static int _FadeParameter_ID = Shader.PropertyToID("_FadeParameter");
  private static int _SrcBlend_ID = Shader.PropertyToID("_SrcBlend");
  private static int _DstBlend_ID = Shader.PropertyToID("_DstBlend");
  private static GameObject m_Root;
  public static string m_bronEntityAssetName = "ui_ysd_ds_tpose.prefab";
  private static bool s_notLoadObject = false;
  [SerializeField]
  private static bool m_IsActive = false;
  private Transform m_Transform;

  public static XProjBornEntity scene
  {
    get
    {
      // Reading scene lazily builds the hierarchy, so outside play mode it can return null.
      XProjBornEntity.CheckInfo();
      return XProjBornEntity.m_scene;
    }
  }

  public static bool isActive
  {
    get
    {
      return XProjBornEntity.m_IsActive;
    }
    set
    {
      if (XProjBornEntity.m_IsActive == value)
        return;
      XProjBornEntity.m_IsActive = value;
    }
  }

  public bool isDestroy { get; private set; }

  private static void CheckInfo()
  {
    // The hierarchy is built only once; later calls return early while the root object still
    // exists.
    if ((UnityEngine.Object) XProjBornEntity.m_Root)
      return;
    if (!UnityEngine.Application.isPlaying)
      return;
    GameObject gameObject1 = new GameObject("XProjBornEntity");
    UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object) gameObject1);
    XProjBornEntity.m_Root = gameObject1;
    XProjBornEntity.m_scene = new GameObject("XProjBornModel-scene", typeof (XProjBornEntity)).GetComponent<XProjBornEntity>();
    XProjBornEntity.m_scene.transform.SetParent(gameObject1.transform);
    // If a "selnero" object exists, the root is moved under it; otherwise it stays a scene root
    // that persists across scene loads.
    GameObject gameObject2 = GameObject.Find("selnero");
    if ((UnityEngine.Object) gameObject2 != (UnityEngine.Object) null)
      gameObject1.transform.SetParent(gameObject2.transform);
    XProjBornEntity.s_BornEntity_Active = new GameObject("XProjBornEntity_Active").transform;
    XProjBornEntity.s_BornEntity_Active.SetParent(gameObject1.transform);
    XProjBornEntity.s_BornEntity_Cache = new GameObject("XProjBornEntity_Cache").transform;
    XProjBornEntity.s_BornEntity_Cache.SetParent(gameObject1.transform);
  }

  private static Transform CreateBornEntity(float size = 1f)
  {
    Transform transform = (Transform) null;
    // A cached model is reused before a new one is instantiated, and its scale is reset to the
    // requested size.
    if (XProjBornEntity.s_BornEntity_Cache.childCount > 0)
    {
      Transform child = XProjBornEntity.s_BornEntity_Cache.GetChild(0);
      child.SetParent(XProjBornEntity.s_BornEntity_Active);
      UnityExtension.SetActive(child, true);
      child.localScale = new Vector3(size, size, size);
      return child;
    }
    // With no prefab yet, this starts the load and returns null; Update sees no entity and retries
    // on a later frame.
    if ((UnityEngine.Object) XProjBornEntity.s_obornEntityGameObject == (UnityEngine.Object) null && !XProjBornEntity.s_notLoadObject)
    {
      XProjBornEntity.LoadBronEntityAsset();
      return transform;
    }
    // Reached once the load has succeeded, since s_notLoadObject is then true.
    Transform obj = UnityEngine.Object.Instantiate<GameObject>(XProjBornEntity.s_obornEntityGameObject, XProjBornEntity.s_BornEntity_Active).transform;
    obj.localScale = new Vector3(size, size, size);
    return obj;
  }

  private static void CacheBornEntity(Transform ts)
  {
    if (!(bool) (UnityEngine.Object) ts)
      return;
    // Fades to 0 over 0.4 seconds; FadeContinue then deactivates the model and parks it under the
    // cache parent.
    XProjBornEntity.Material_SetFade(0.0f, 0.4f, ts);
  }

  private static void Material_SetFade(float value, float time, Transform ts)
  {
    SkinnedMeshRenderer[] componentsInChildren = ((Component) ts).GetComponentsInChildren<SkinnedMeshRenderer>();
    MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
    // Packs the fade as start time, end time, target value and a flag; at start time 100 with time
    // 0.4 and value 0, the vector is (100, 100.4, 0, 1).
    XProjBornEntity.s_temp_v4.x = Time.realtimeSinceStartup;
    XProjBornEntity.s_temp_v4.y = XProjBornEntity.s_temp_v4.x + time;
    XProjBornEntity.s_temp_v4.z = value;
    XProjBornEntity.s_temp_v4.w = (double) value <= 0.0 ? 1f : 0.0f;
    materialPropertyBlock.SetVector(XProjBornEntity._FadeParameter_ID, XProjBornEntity.s_temp_v4);
    // 5 and 10 are Unity's SrcAlpha and OneMinusSrcAlpha blend modes, which give standard alpha
    // blending.
    materialPropertyBlock.SetFloat(XProjBornEntity._SrcBlend_ID, 5f);
    materialPropertyBlock.SetFloat(XProjBornEntity._DstBlend_ID, 10f);
    List<XAvatarPartMaterialAnimation.MaterialInfo> materials = new List<XAvatarPartMaterialAnimation.MaterialInfo>();
    for (int index = 0; index < componentsInChildren.Length; ++index)
    {
      ((Renderer) componentsInChildren[index]).SetPropertyBlock(materialPropertyBlock);
      XAvatarPartMaterialAnimation.MaterialInfo materialInfo = new XAvatarPartMaterialAnimation.MaterialInfo();
      // Renderer.material gives a per-renderer material instance, so these changes don't touch the
      // shared asset.
      materialInfo.material = ((Renderer) componentsInChildren[index]).material;
      materialInfo.renderer = (Renderer) componentsInChildren[index];
      // The original queue, blend factors and alpha-test keyword are saved so FadeContinue can
      // restore them.
      materialInfo.queue = materialInfo.material.renderQueue;
      if (materialInfo.material.HasProperty(XProjBornEntity._SrcBlend_ID))
        materialInfo.srcBlend = materialInfo.material.GetFloat(XProjBornEntity._SrcBlend_ID);
      if (materialInfo.material.HasProperty(XProjBornEntity._DstBlend_ID))
        materialInfo.dstBlend = materialInfo.material.GetFloat(XProjBornEntity._DstBlend_ID);
      materialInfo.isAlphaTest = materialInfo.material.IsKeywordEnabled("_ALPHATEST_ON");
      materialInfo.material.EnableKeyword("_ALPHABLEND_ON");
      materialInfo.material.DisableKeyword("_ALPHATEST_ON");
      materialInfo.material.SetFloat(XProjBornEntity._SrcBlend_ID, 5f);
      materialInfo.material.SetFloat(XProjBornEntity._DstBlend_ID, 10f);
      // 3000 is Unity's transparent render queue, so the fading model draws after opaque geometry.
      materialInfo.material.renderQueue = 3000;
      materials.Add(materialInfo);
    }
    // The coroutine runs on the scene singleton, so it keeps running even if the owner of ts goes
    // away.
    XProjBornEntity.scene.StartCoroutine(XProjBornEntity.FadeContinue(time, ts, materials));
  }

  private static IEnumerator FadeContinue(
    float time,
    Transform ts,
    List<XAvatarPartMaterialAnimation.MaterialInfo> materials)
  {
    // Waits out the whole fade before restoring each material and returning the model to the pool.
    yield return (object) new WaitForSeconds(time);
    foreach (XAvatarPartMaterialAnimation.MaterialInfo materialInfo in materials)
    {
      materialInfo.renderer.SetPropertyBlock((MaterialPropertyBlock) null);
      materialInfo.material.DisableKeyword("_ALPHABLEND_ON");
      if (materialInfo.isAlphaTest)
        materialInfo.material.EnableKeyword("_ALPHATEST_ON");
      if (materialInfo.material.HasProperty(XProjBornEntity._SrcBlend_ID))
        materialInfo.material.SetFloat(XProjBornEntity._SrcBlend_ID, materialInfo.srcBlend);
      if (materialInfo.material.HasProperty(XProjBornEntity._DstBlend_ID))
        materialInfo.material.SetFloat(XProjBornEntity._DstBlend_ID, materialInfo.dstBlend);
      materialInfo.material.renderQueue = materialInfo.queue;
    }
    UnityExtension.SetActive(ts, false);
    ts.SetParent(XProjBornEntity.s_BornEntity_Cache);
  }

  public static void LoadBronEntityAsset()
  {
    // Repeated calls while a load is running, or after one has run, start no second load.
    if (XProjBornEntity.m_loadBornEntityCoroutine != null)
      return;
    XProjBornEntity.m_loadBornEntityCoroutine = XProjBornEntity.scene.StartCoroutine(XProjBornEntity.LoadBronModel());
  }

  public void ChangeEntityScale(int id, float size)
  {
    XProjBornEntity.BronEntityInfo bronEntityInfo;
    if (!this.m_CastBronEntityInfos.TryGetValue(id, out bronEntityInfo))
      return;
    bronEntityInfo.size = size;
    // The stored size is updated even without a model, so a later CreateBornEntity uses the new
    // size.
    if (!(bool) (Object) bronEntityInfo.entity)
      return;
    bronEntityInfo.entity.localScale = new Vector3(size, size, size);
  }

  private static IEnumerator LoadBronModel()
  {
    string assetName = XProjBornEntity.m_bronEntityAssetName;
    if (string.IsNullOrEmpty(assetName))
    {
      XLogger.WARNING_Format("LoadBronModel m_AssetName IsNullOrEmpty name:{0} ", (object) XProjBornEntity.m_bronEntityAssetName);
    }
    else
    {
      AssetInternalLoader loader = AssetUtility.LoadAsset<GameObject>(assetName);
      yield return (object) loader;
      // On failure the prefab stays null and s_notLoadObject stays false.
      if (!string.IsNullOrEmpty(loader.Error))
      {
        XLogger.WARNING_Format("LoadBronModel load error name:{0}", (object) XProjBornEntity.m_bronEntityAssetName, (object) loader.Error);
      }
      else
      {
        XProjBornEntity.s_obornEntityGameObject = loader.GetRawObject<GameObject>();
        // Marks the prefab as loaded, which lets CreateBornEntity instantiate from it.
        XProjBornEntity.s_notLoadObject = true;
      }
    }
  }

  public void AddCast(int id, Transform target, int eid, float size = 1f)
  {
    if (!XProjBornEntity.isActive)
      return;
    XProjBornEntity.BronEntityInfo bronEntityInfo;
    // A repeated id keeps the existing entry, so its target, size and start time are not replaced.
    if (!this.m_CastBronEntityInfos.TryGetValue(id, out bronEntityInfo))
    {
      bronEntityInfo = new XProjBornEntity.BronEntityInfo();
      bronEntityInfo.id = id;
      bronEntityInfo.entity = (Transform) null;
      bronEntityInfo.target = target;
      bronEntityInfo.size = size;
      bronEntityInfo.time = Time.time;
      bronEntityInfo.eid = eid;
      this.m_CastBronEntityInfos.Add(id, bronEntityInfo);
    }
    // Reactivates this object if it was disabled, so Update runs again.
    if (this.gameObject.activeSelf)
      return;
    this.gameObject.SetActive(true);
  }

  public void RemoveCast(int id)
  {
    if (!XProjBornEntity.isActive)
      return;
    XProjBornEntity.BronEntityInfo bronEntityInfo;
    if (!this.m_CastBronEntityInfos.TryGetValue(id, out bronEntityInfo))
      return;
    // A null entity, when no model was created yet, is ignored by CacheBornEntity.
    XProjBornEntity.CacheBornEntity(bronEntityInfo.entity);
    // Shows the head HUD again that Update hid when the model appeared.
    EntityHUDObject entityHudObject = GMEntityManager.HUD_GetHeadHUDObject((byte) 0, bronEntityInfo.eid);
    if (entityHudObject != null)
      entityHudObject.gameObject.SetActive(true);
    bronEntityInfo.entity = (Transform) null;
    bronEntityInfo.target = (Transform) null;
    this.m_CastBronEntityInfos.Remove(id);
  }

  private void Awake()
  {
    this.Create();
  }

  private void Create()
  {
    this.m_Transform = this.transform;
    this.gameObject.SetActive(true);
  }

  private void Update()
  {
    // Does nothing while inactive, after destruction, or with no entries.
    if (!XProjBornEntity.isActive || this.isDestroy || this.m_CastBronEntityInfos.Count <= 0 || !(bool) (Object) this.m_Transform)
      return;
    // BronEntityInfo is a class, so assigning fields through Value changes the stored entry
    // without modifying the dictionary during enumeration.
    foreach (KeyValuePair<int, XProjBornEntity.BronEntityInfo> castBronEntityInfo in this.m_CastBronEntityInfos)
    {
      // An entry added at Time.time 10 gets its model on the first frame after 13; after that,
      // this branch runs every frame.
      if ((double) Time.time - (double) castBronEntityInfo.Value.time > 3.0)
      {
        if (!(bool) (Object) castBronEntityInfo.Value.entity && (bool) (Object) castBronEntityInfo.Value.target)
        {
          // May return null while the prefab is loading; then the HUD is still hidden and creation
          // is retried next frame.
          castBronEntityInfo.Value.entity = XProjBornEntity.CreateBornEntity(castBronEntityInfo.Value.size);
          EntityHUDObject entityHudObject = GMEntityManager.HUD_GetHeadHUDObject((byte) 0, castBronEntityInfo.Value.eid);
          if (entityHudObject != null)
            entityHudObject.gameObject.SetActive(false);
          // The model takes the target's name, which helps when inspecting the hierarchy.
          if ((bool) (Object) castBronEntityInfo.Value.entity)
            ((Object) castBronEntityInfo.Value.entity).name = ((Object) castBronEntityInfo.Value.target).name;
        }
        // The model follows the target's position each frame but not its rotation.
        if ((bool) (Object) castBronEntityInfo.Value.target && (bool) (Object) castBronEntityInfo.Value.entity)
          castBronEntityInfo.Value.entity.position = castBronEntityInfo.Value.target.position;
      }
    }
  }

  private void OnDestroy()
  {
    // Stops Update from working on entries once Unity destroys this component.
    this.isDestroy = true;
  }

  /// <summary>
  /// One record per id; eid picks the head HUD object to hide and show.
  /// </summary>
  private class BronEntityInfo
  {
    public int id;
    public Transform entity;
    public Transform target;
    public float size;
    public float time;
    public int eid;
  }
}
