/*
 * Builds and drives a health-bar HUD, with optional distance text, that follows one game entity in
 * world space or on a screen-space canvas. The constructor creates an empty root object. LoadAsset
 * starts an asynchronous prefab load only while both visibility flags are set, and OnLoadComplete
 * instantiates the view under the root, caches the bar parts and notifies GMEntityManager. Update
 * must run every frame: with is2DHUD set it goes to Update_2D, otherwise it places, billboards and
 * scales the root near its target, or near the entity root when that entity is culled. Both paths
 * fade alpha in, ease the tween bar toward hpValue, keep alpha at zero until a delay deadline
 * passes and refresh the distance text, while ReleasePool resets per-entity state for reuse and
 * Dispose destroys everything.
 */
using System;
using AssetManagement;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SelneRo.Scene;
using XGUI;
using Object = UnityEngine.Object;

namespace PelviZa
{
    public class EntityHUDObject : IDisposable
    {
        public    Transform             container   { get; set; }
        /// <summary>
        /// Transform the HUD follows, set by SetTargetBoneName or by callers and cleared in
        /// ReleasePool; both update paths do nothing while it is null.
        /// </summary>
        public    Transform             target      { get; set; }
        public    CanvasGroup           canvasGroup { get; private set; }
        public    GameObject            gameObject  { get; private set; }
        public    Transform             transform   { get; private set; }
        public    GameObject            viewGameObject { get; private set; }
        public    Transform             viewTransform  { get; private set; }
        /// <summary>
        /// True when the bone lookup failed and target fell back to the entity root, in which case
        /// m_TargetNullOffeset replaces m_Offeset.
        /// </summary>
        public    bool                  enabledNullOffset { get; private set; } = false;
        /// <summary>
        /// Pending load, non-null from LoadAsset until OnLoadComplete, kept so ReleasePool and
        /// Dispose can unsubscribe the callback.
        /// </summary>
        private   AssetInternalLoader   m_AssetInternalLoader;
        /// <summary>
        /// Transform whose TransformPoint places the 3D HUD: target normally, or the entity root
        /// while it is culled.
        /// </summary>
        private   Transform             targetRef;
        public    bool                  is2DHUD ;

        /// <summary>
        /// Offset from the target; the 3D path applies it in the target's local space, the 2D path
        /// adds its x and y in canvas-local units.
        /// </summary>
        private Vector3 m_Offeset           = Vector3.zero;
        /// <summary>
        /// Used when there is no bone, lifting the HUD 2 units above the entity root by default.
        /// </summary>
        private Vector3 m_TargetNullOffeset = new Vector3(0f, 2f, 0f);

        public    int                   type { get; private set; }
        public    int                   entityId { get; set; } = 0;
        public    int                   guid { get; private set; }
        public    float                 hpValue { get; private set; }
        public    string                assetName { get; private set; }
        public    bool                  isVisible { get; private set; }
        public    bool                  isCullingVisible { get; private set; }
        /// <summary>
        /// Set at construction, cleared once LoadAsset passes its visibility check, and set again
        /// by ReleasePool when a load was cut off before the view existed.
        /// </summary>
        public    bool                  isNeedLoad { get; private set; }
        public    int                   cacheTime = -1;
        public    XImage                progressImg { get; private set; }
        public    XImage                progressTweenImg { get; private set; }
        public    Image                 progressHitImg { get; private set; }
        public    XTextMeshProUGUI      distanceTxt { get; private set; }
        public    RectTransform         progressHitTs { get; private set; }
        /// <summary>
        /// Width of progress_img, used to place the hit marker: a width of 200 and a value of 0.5
        /// put it at x = 100.
        /// </summary>
        public    float                 progressWidth { get; private set; } = 0f;
        public    float                 progressTweenSpeed { get; private set; } = 5f;
        /// <summary>
        /// Absolute realtimeSinceStartup deadline; 0 means no delay.
        /// </summary>
        public    float                 delayShowTime { get; private set; } = 0f;
        public    float                 fadeSpeed { get; set; } = 7f;
        public    float                 alpha { get; set; } = 1f;
        public    int                   cameraIdx { get; set; } = 0;
        /// <summary>
        /// Counter shared by all instances; the pre-increment in GetGUID makes the first id 1.
        /// </summary>
        private static int              s_GUID  = 0;

        private Vector3 positionRef = Vector3.zero;
        private Vector3 offsetRef = Vector3.zero;

        public static float FADE_DISTANCE = 30.6f;
        public static float FADE_THRESHOLD = 0f;
        /// <summary>
        /// 3D scale factor per unit of camera depth: depth 10 gives scale 1.2, and the SIZE_MAX cap
        /// of 3.24 is reached at depth 27.
        /// </summary>
        public static float SIZE_THRESHOLD = 0.12f ;
        public static float SIZE_MAX = 3.24f;

        private static int GetGUID()
        {
            return ++s_GUID;
        }

        public  EntityHUDObject(string prefab, int type, int cameraIdx = 0)
        {
            // Object initializers run after the constructor, so entityId still holds its initial 0
            // here and the name ends in 0, not in the final entity id.
            var name = Application.isEditor ? string.Format("{0}_{1}_{2}", prefab, type, entityId) : entityId.ToString();
            gameObject = new GameObject(name);
            transform = gameObject.transform;
     
            guid = (int) GetGUID();

            if (guid == -1)
            {
                guid = (int) GetGUID();
            }
            
            progressTweenSpeed = 5f;
            fadeSpeed = 7;
            this.assetName = prefab;
            this.type = type;
            this.isNeedLoad = true;
            this.isVisible = true;
            // Culling visibility starts false, so nothing loads or updates until
            // SetCullingVisible(true) is called.
            this.isCullingVisible = false;
            this.cameraIdx = cameraIdx;
            this.hpValue   = 1f;
            this.alpha = 1f;
        }

        public void LoadAsset()
        {
            // Hidden HUDs postpone the load and leave isNeedLoad true so the caller can try again
            // later.
            if (!IsVisible())
            {
                return;
            }

            isNeedLoad = false;
            // isNeedLoad is already cleared here, so an empty asset name or an existing view ends
            // the request without a retry flag.
            if (string.IsNullOrEmpty(assetName) || viewGameObject) return;
            m_AssetInternalLoader = AssetUtility.LoadAsset<GameObject>(assetName);
            m_AssetInternalLoader.onComplete += OnLoadComplete;
        }

        private void OnLoadComplete(AssetInternalLoader obj)
        {
            // The loader is cleared before the error check, so ReleasePool and Dispose no longer
            // unsubscribe from a finished load; on error the view stays null and Update keeps
            // returning early.
            m_AssetInternalLoader = null;
            if (!string.IsNullOrEmpty(obj.Error)) return ;
            viewGameObject = obj.Instantiate<GameObject>(transform);
            viewTransform  = viewGameObject.transform;
            viewTransform.localPosition = Vector3.zero;
            canvasGroup    = viewGameObject.TryGetComponent<CanvasGroup>();
            // Starting at zero lets the per-frame lerp in Update fade the view in.
            if (fadeSpeed > 0)
            {
                canvasGroup.alpha = 0f;
            }

            progressImg = viewTransform.FindComponent<XImage>("bar/progress_img");
            if (progressImg)
                progressImg.fillAmount = 1f;
            progressTweenImg = viewTransform.FindComponent<XImage>("bar/progress_tween_img");
            if (progressTweenImg)
                progressTweenImg.fillAmount = 1f;
            progressHitImg = viewTransform.FindComponent<Image>("bar/progress_img/progress_hit_img");
            // The hit marker stays hidden until SethpBarValue gets a partial value; its travel
            // width comes from progress_img, or 0 when that image is missing.
            if (progressHitImg)
            {
                progressHitImg.maskable = false;
                progressHitImg.enabled = false;
                progressWidth      = progressImg ? progressImg.rectTransform.sizeDelta.x : 0f;
                progressHitTs      = progressHitImg.GetComponent<RectTransform>();
            }

            // Any EntityHead component on the instantiated prefab is destroyed so it does not stay
            // on the HUD view.
            var modelScale = viewGameObject.GetComponent<EntityHead>();
            if (modelScale)
            {
                UnityEngine.Object.Destroy(modelScale);
            }
            // The manager is told only after every cached part has been looked up.
            GMEntityManager.HUD_OnLoadCompleteHUDObject(this);
        }

        public void Update()
        {
            if (is2DHUD)
            {
                Update_2D();
                return;
            }
            
            if (!target || !viewGameObject || !IsVisible())
            {
                return;
            }
            var entity = GMEntityManager.GetEntity(entityId);
            var culled = false;
            if (entity != null)
            {
                // An entity that fails the MaxCount or the Shielding visibility tag counts as
                // culled, but only while the manager's threshold is positive; the HUD then anchors
                // to the entity root raised by headHud_onCull_posY.
                if (!entity.IsVisible(GMEntity.EntityVisibleTag.MaxCount)
                    || !entity.IsVisible(GMEntity.EntityVisibleTag.Shielding)
                    )
                {
                    if (GMEntityManager.headHud2d_onCull_posY > 0)
                    {
                        targetRef = entity.transform;
                        positionRef = entity.transform.localPosition + Vector3.up * GMEntityManager.headHud_onCull_posY;
                        offsetRef = Vector3.up * GMEntityManager.headHud_onCull_posY;
                        culled = true;
                    }
                }
            }
            // Not culled: follow the target, using its world position for depth and m_Offeset for
            // placement.
            if (!culled)
            {
                targetRef = target;
                positionRef = target.position;
                offsetRef = m_Offeset;
            }
            
            // Uses the HUD camera slot for cameraIdx and falls back to the main camera transform
            // when that slot is empty.
            var cam = GMEntityManager.camerasHUD[cameraIdx] != null ? GMEntityManager.camerasHUD[cameraIdx].transform : XCamera.mainCameraTransform;
            var fadeTo = 1f;
            if (cam)
            {
                var vaildOffset = enabledNullOffset ? m_TargetNullOffeset : offsetRef;
                // TransformPoint makes the offset rotate and scale with the anchor transform.
                transform.position = targetRef.TransformPoint(vaildOffset);
                // Billboarding: the HUD faces the same way as the camera.
                transform.rotation = Quaternion.LookRotation(cam.forward);
                // Depth along the camera's forward axis drives the scale: depth 10 gives 10 × 0.12
                // = 1.2, and depth 40 is capped at 3.24.
                var distance = cam.InverseTransformPoint(positionRef).z;
                transform.localScale = Vector3.one * Mathf.Min(SIZE_MAX, distance * SIZE_THRESHOLD);
            }
            // Each frame closes fadeSpeed × deltaTime of the gap to full opacity, about 0.11 at
            // speed 7 and 60 fps; a non-positive fadeSpeed snaps straight to 1.
            canvasGroup.alpha = fadeSpeed > 0 ? Mathf.Lerp(canvasGroup.alpha, fadeTo, fadeSpeed * Time.deltaTime) : fadeTo;
            // The tween bar trails the main bar, giving a lagging band of lost health.
            if (progressTweenImg && progressTweenImg.fillAmount != hpValue)
            {
                progressTweenImg.fillAmount = Mathf.Lerp(progressTweenImg.fillAmount, hpValue, progressTweenSpeed * Time.deltaTime);
            }
            // Applied after the fade step, so alpha stays at zero until the deadline and then
            // fades up from zero.
            if (delayShowTime > 0 && Time.realtimeSinceStartup < delayShowTime)
            {
                canvasGroup.alpha = 0;
            }
            CalculateDistance();
        }
        
        public Transform TryGetVaildHUDBone(GMEntity entity, int partType, string boneName)
        {
            // -1 stands for the body part of the avatar.
            if (partType == -1)
            {
                partType = XAvatar.bodyType;
            }

            if (entity == null)
            {
                return null;
            }
            var bone = entity.Utility_GetBoneByPart(partType, boneName, true);
            // Falls back to the default bone on the body part only when another part was asked for
            // and had no such bone.
            if (bone == null && partType != XAvatar.bodyType)
            {
                bone = entity.Utility_GetBoneByPart(XAvatar.bodyType, GMEntityManager.defaultHUDBoneName, true);
            }

            return bone;
        }

        public void SetTargetBoneName(string boneName, int partType = -1)
        {
            // A null name means the default bone; an empty name pins the HUD to the entity root
            // with the normal offset.
            boneName = boneName ?? GMEntityManager.defaultHUDBoneName;
            var entity = GMEntityManager.GetEntity(entityId);
            if (entity != null)
            {
                if (boneName == "")
                {
                    target = entity.transform;
                    enabledNullOffset = false;
                    return;
                }
                target = TryGetVaildHUDBone(entity,  partType, boneName);
                // With no bone found, the HUD sits on the entity root and m_TargetNullOffeset is
                // used; when the entity is missing, target is left unchanged.
                enabledNullOffset = target == null;

                if (!target)
                {
                    target = entity.transform;
                }
            }
        }
        /// <summary>
        /// 血条偏移
        /// </summary>
        public void SetOffset(float x, float y, float z)
        {
            // Vector3.Set changes the stored field in place.
            m_Offeset.Set(x, y, z);
        }
        
        public void SetTargetNullOffset(float x, float y, float z)
        {
            m_TargetNullOffeset.Set(x, y, z);
        }

        /// <summary>
        /// 刷新UI物体可见性
        /// </summary>
        /// <param name="v"></param>
        public void SetVisible(bool v)
        {
            // Only a real change triggers RefreshVisible.
            if (v == isVisible)
            {
                return;
            }
            isVisible = v;
            RefreshVisible();
        }

        public void SetCameraIdx(int cameraIdx)
        {
            this.cameraIdx = cameraIdx;
        }
        
        /// <summary>
        /// 剔除逻辑，最大数量，当前摄像机可见
        /// </summary>
        /// <param name="v"></param>
        public void SetCullingVisible(bool v)
        {
            if (v == isCullingVisible)
            {
                return;
            }
            isCullingVisible = v;
            RefreshVisible();
        }
        
        public bool IsVisible()
        {
            return isVisible && isCullingVisible;
        }
        
        /// <summary>
        /// 刷新物体可见性
        /// </summary>
        public void RefreshVisible()
        {
            // Hiding only moves the root far off to x = -5000; becoming visible again relies on
            // the next Update writing a new position.
            if (!IsVisible())
            {
              transform.localPosition = new Vector3(-5000,0f, 0f );
            }
        }

        /// <summary>
        /// HP值设置
        /// </summary>
        /// <param name="value"></param>
        /// <param name="isTween"></param>
        public void SethpBarValue(float value, bool isTween)
        {
            if (hpValue == value)
            {
                return;
            }
            // Negative values are clamped to 0; there is no upper clamp.
            hpValue        = value < 0 ? 0 : value;
           
            if (progressImg) progressImg.fillAmount = hpValue;
            // With tweening, the tween bar is left for Update to ease toward the new value;
            // without it, both bars snap.
            if (!isTween && progressTweenImg) progressTweenImg.fillAmount = hpValue;
            if (progressHitImg)
            {
                // The marker is hidden at empty and full and placed at progressWidth × value, e.g.
                // 0.25 of 200 gives x = 50.
                progressHitImg.enabled = value != 0 && value != 1;
                if (progressHitTs) progressHitTs.anchoredPosition = new Vector2(progressWidth * value, 0);
            }
        }

        public void SethpBarAsset(string assetName = "", string assetName2 = "")
        {
            if (progressImg && assetName != "" && progressImg)
                progressImg.spriteAssetName = assetName;
            if (progressTweenImg && assetName2 != "") progressTweenImg.spriteAssetName = assetName2;
        }
        /// <summary>
        /// 设置延时显示时间
        /// </summary>
        /// <param name="value">延时时间</param>
        public void SetDelayShowTime(float value)
        {
            // Turns a relative delay into a deadline on the real-time clock, which Time.timeScale
            // does not affect.
            delayShowTime = Time.realtimeSinceStartup + value;
        }

        public void SetNodeAlpha(string path, float alpha)
        {
            if (viewGameObject == null)
            {
                return;
            }
            var trans = viewGameObject.transform.Find(path);
            if (trans == null)
            {
                return;
            }
            // The alpha is clamped to the 0 to 1 range before it is assigned to the node's
            // CanvasGroup.
            trans.TryGetComponent<CanvasGroup>().alpha = Mathf.Clamp(alpha, 0, 1);
        }
        
        public void SetNodeFade(string path, float alpha, float time)
        {
            if (viewGameObject == null)
            {
                return;
            }
            var trans = viewGameObject.transform.Find(path);
            if (trans == null)
            {
                return;
            }
            // The node is activated before a fade-in; a fade to zero deactivates it when the tween
            // completes.
            if (alpha > 0)
            {
                trans.gameObject.SetActive(true);    
            }
            var canvasGroup = trans.TryGetComponent<CanvasGroup>();
            // Duration scales with the remaining alpha change: a time of 1 from 0.2 to 1 lasts 0.8
            // seconds, and a fade to the current alpha lasts 0.
            time *= Mathf.Abs(canvasGroup.alpha - alpha);
            // Stops earlier tweens on this group so two fades do not compete.
            canvasGroup.DOKill();
            canvasGroup.DOFade(alpha, time).OnComplete(() =>
            {
                if (alpha <=0)
                {
                    trans.gameObject.SetActive(false);
                }
            });
        }
        
        public void SetDistancetxt(string txtpath)
        {
            if (string.IsNullOrEmpty(txtpath))
            {
                return;
            }
            // The text is looked up once, which needs the view loaded; later calls with a
            // different path are ignored while a text is cached.
            if (!distanceTxt)
            {
                distanceTxt = viewTransform.FindComponent<XTextMeshProUGUI>(txtpath);
            }
        }
        private void CalculateDistance()
        {
            if (distanceTxt && distanceTxt.gameObject.activeSelf)
            {
                var entity = GMEntityManager.GetEntity(entityId);
                if (entity != null)
                {
                    // Writes the world distance between this entity and the local entity with the
                    // default float formatting.
                    distanceTxt.text = string.Format("{0}",Vector3.Distance(entity.transform.position, GMEntityManager.localEntity.transform.position));
                }
            }
        }        
        /// <summary>
        /// Readies the object for reuse by another entity without destroying the root or the view.
        /// </summary>
        public void ReleasePool()
        {
            alpha = 1f;
            // -1 lies outside the valid range, so the next SethpBarValue call always passes its
            // equality check and refreshes the bars.
            hpValue      = -1f;
            target       = null;
            enabledNullOffset = false;
            m_Offeset.Set(0, 0, 0);

            delayShowTime = 0;

            // The view stays invisible until the next Update fades it back in.
            if (canvasGroup) canvasGroup.alpha = 0f;

            entityId     = -1;
            if (m_AssetInternalLoader != null)
            {
                // A load still in flight has its callback detached; without a view yet, isNeedLoad
                // is raised so the caller loads again.
                if (!viewGameObject)
                {
                    isNeedLoad = true;
                }

                m_AssetInternalLoader.onComplete -= OnLoadComplete;
            }
        }

        public void Dispose()
        {
            if (viewGameObject)
            {
                // The view goes back through AssetUtility and the root is destroyed last, after
                // every cached reference is cleared.
                AssetUtility.DestroyAsset(viewGameObject, 0f);
            }

            viewGameObject = null;
            viewTransform = null;
            canvasGroup = null;
            progressImg = null;
            progressTweenImg = null;
            progressHitImg = null;
            progressHitTs = null;
            distanceTxt = null;
            if (m_AssetInternalLoader != null)
            {
                m_AssetInternalLoader.onComplete -= OnLoadComplete;
            }
            Object.Destroy(gameObject);
        }

        public RectTransform GetParentRTS()
        {
            if (m_ParentRts == null)
            {
                // Cached on first use; the explicit cast requires the parent to be a
                // RectTransform, the canvas the 2D HUD lives in.
                m_ParentRts = (RectTransform)transform.parent;
            }
            return m_ParentRts;
        }

        /// <summary>
        /// Converts a world position into the parent canvas's local space: world to scene-camera
        /// screen, through viewport to UI-camera screen, then to a local point, plus the x and y
        /// offset; returns defualtV (0, 1000, 0) when the UI camera or parent is missing.
        /// </summary>
        Vector3 GetScreenPos(Vector3 pos, Vector3 offst)
        {
            if (UICamera == null)
            {
                return defualtV;
            }
            RectTransform canvasRect = GetParentRTS();
            if (canvasRect == null)
            {
                return defualtV;
            }

            var screenPos = SceneCamera.WorldToScreenPoint(pos);  //第一步：世界坐标转屏幕坐标
            // Going through viewport coordinates maps between cameras whose pixel rects differ.
            screenPos = UICamera.ViewportToScreenPoint(SceneCamera.ScreenToViewportPoint(screenPos));
            Vector3 vecScreen = Vector3.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPos, UICamera, out Vector2 localPos);
            vecScreen.x  = localPos.x + offst.x;
            vecScreen.y  = localPos.y + offst.y;
            return vecScreen;
        }


        Vector3 defualtV =  new Vector3(0, 1000, 0);

        #region HUD2D

        /// <summary>
        /// Both cameras are captured when the object is built; Update_2D only fetches the scene
        /// camera again if it has been destroyed.
        /// </summary>
        public UnityEngine.Camera UICamera = XCamera.guiCamera;
        public UnityEngine.Camera SceneCamera = XCamera.mainCamera;
        RectTransform m_ParentRts;
        public bool autoSize = true;
        public float minSize = 0.3f;
        private Vector3 auSize = Vector3.zero;

        void Update_2D()
        {
            if (!SceneCamera)
            {
                SceneCamera = XCamera.mainCamera;
            }

            // Same gating as the 3D path, plus a live root transform and scene camera.
            if (!target || !viewGameObject || !IsVisible() || ((UnityEngine.Object)this.transform == (UnityEngine.Object)null) || SceneCamera == null)
            {
                return;
            }
            var entity = GMEntityManager.GetEntity(entityId);
            var culled = false;
            if (entity != null)
            {
                if (!entity.IsVisible(GMEntity.EntityVisibleTag.MaxCount)
                    || !entity.IsVisible(GMEntity.EntityVisibleTag.Shielding)
                )
                {
                    // The culled 2D anchor uses headHud2d_onCull_posY and the entity's local
                    // position.
                    if (GMEntityManager.headHud2d_onCull_posY > 0)
                    {
                        positionRef = entity.transform.localPosition + Vector3.up * GMEntityManager.headHud2d_onCull_posY;
                        culled = true;
                    }
                }
            }
            
            if (!culled && target != null)
            {
                positionRef = target.position;
            }

            var cam = GMEntityManager.camerasHUD[cameraIdx] != null ? GMEntityManager.camerasHUD[cameraIdx].transform : XCamera.mainCameraTransform;
            var fadeTo = 1f;
            if (cam)
            {
                // In 2D only the x and y of the offset are used, as canvas-local units.
                Vector3 offst = enabledNullOffset ? m_TargetNullOffeset : m_Offeset;
                Vector3 pos = GetScreenPos(positionRef, offst);
                transform.localPosition = pos;
                transform.localRotation = Quaternion.identity;
                // The depth decides whether the HUD is behind the camera and how much it shrinks.
                var distance = cam.InverseTransformPoint(positionRef).z;
                
                // 位于相机后面
                if (distance < -0.1f)
                {
                    // A zero scale hides the HUD while its anchor is more than 0.1 units behind
                    // the camera.
                    transform.localScale = Vector3.zero;
                }
                else
                {
                    // Scale stays at headHud2d_Multipler up to depth Multipler / 0.12 +
                    // DistanceOffset and then shrinks linearly: Multipler 1 and offset 2 give
                    // about 10.33, so depth 15 with a size multiplier of 1 gives 1 - 4.67 × 0.12 ≈
                    // 0.44, with Vector3.Max stopping it at zero.
                    var idealCheck = GMEntityManager.headHud2d_Multipler / SIZE_THRESHOLD  + GMEntityManager.headHud2d_DistanceOffset;
                    var thresDist = distance - idealCheck;
                    var multi = GMEntityManager.headHud2d_Multipler;
                    if (thresDist > 0)
                    {
                        multi -= thresDist * SIZE_THRESHOLD * GMEntityManager.headHud2d_sizeThresholdMultipler;
                    }
                    transform.localScale =  Vector3.Max(Vector3.zero, Vector3.one * multi);
                }
            }
            
            // Same fade, tween-bar and delay handling as the 3D path.
            canvasGroup.alpha = fadeSpeed > 0 ? Mathf.Lerp(canvasGroup.alpha, fadeTo, fadeSpeed * Time.deltaTime) : fadeTo;
            if (progressTweenImg && progressTweenImg.fillAmount != hpValue)
            {
                progressTweenImg.fillAmount = Mathf.Lerp(progressTweenImg.fillAmount, hpValue, progressTweenSpeed * Time.deltaTime);
            }
            if (delayShowTime > 0 && Time.realtimeSinceStartup < delayShowTime)
            {
                canvasGroup.alpha = 0;
            }
            CalculateDistance();
        }
        
        #endregion
    }
}
