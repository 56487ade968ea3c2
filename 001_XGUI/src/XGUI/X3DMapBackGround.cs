/*
 * Shows a 3D map scene through its own camera, parented under a root object placed far from the
 * world origin, and lets the user pan that camera by dragging this UI object and pick scene
 * objects by tapping it. Open takes the map prefab from a pool or loads it asynchronously, and
 * InitScene then builds the camera, the HUD anchor objects and the drag handlers in that order.
 * The drag callbacks move the camera pivot, resist movement past the configured limits and snap
 * back inside them on release. LateUpdate adds a glide along X from the measured drag speed. Close
 * hands the scene back to the pool and undoes the camera, HUD and fog changes, and OnDestroy also
 * destroys the persistent root.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AssetManagement;
using PelviZa;

namespace XGUI
{
    /// <summary>
    /// 3D地图UI背景
    /// </summary>
    public class X3DMapBackGround : MonoBehaviour
    {
        /// <summary>
        /// Raised after every OnDrag step that actually moves the pivot.
        /// </summary>
        public UnityAction onDarg;
        public UnityAction<Transform> onPointerUp;
        public UnityAction<Transform> onPointerDown;
        //场景加载完成回调
        public UnityAction<GameObject> loadFinish;
        /// <summary>
        /// Raised when SetCameraPosition finishes, either at once or when its tween completes;
        /// Close clears it.
        /// </summary>
        public UnityAction onCameraMoveFinish;
        #region Fields

        [SerializeField]
        private float m_CelerationRate = 10f;

        /// <summary>
        /// Distance from oriPosition on X during a drag; it also sets how much resistance a drag
        /// past the limits meets.
        /// </summary>
        private float m_offsetDragX;
        private float m_startDragX;
        /// <summary>
        /// Pivot X at the moment the drag ended, before any snap back; the glide in LateUpdate aims
        /// relative to it.
        /// </summary>
        private float m_endDragX;
        /// <summary>
        /// Absolute X movement of the pivot over the last frame of a drag; it sets how far the
        /// glide travels.
        /// </summary>
        private float m_draggingX;
        private float m_offsetDragZ;

        /// <summary>
        /// Only the x component is used for the glide; it is zeroed when a new position is set or
        /// when a drag ends outside the limits.
        /// </summary>
        private Vector3 m_Velocity = Vector3.zero;
        private Vector3 m_prePosition;
        private bool m_Dragging = false;

        /// <summary>
        /// Until SetCameraLimit is called, both X bounds are 10 and both Z bounds are 5, so any
        /// other X or Z counts as out of range.
        /// </summary>
        private float m_dragLimitX_Min = 10f;
        private float m_dragLimitX_Max = 10f;
        private float m_dragLimitZ_Min = 5f;
        private float m_dragLimitZ_Max = 5f;
        private GameObject rootObj;
        private GameObject sceneObj;
        private AssetInternalLoader loader;
        private Transform birthTrans;

        private RawImage rawImage;

        private MMOCamera mmo_camera;

        private MMOCameraRotate mcameraRotate;

        private Transform cameraPivot;

        private XTouchDrag touchDrag;
        private XTouchClick touchClick;
        /// <summary>
        /// 当前旋转值
        /// </summary>
        private Vector3 curRotate;

        /// <summary>
        /// Pivot position last requested by SetCameraPosition; drags keep its Y and measure
        /// resistance and the snap-back side from it.
        /// </summary>
        private Vector3 oriPosition;

        private Vector2 curAnchorPos;

        /// <summary>
        /// HUD挂点,配置角色邦定的节点就是通过这些挂点
        /// </summary>
        public int maxHudCount = 6;

        /// <summary>
        /// Created by CreateHudTarget and destroyed by Close; the entries are indexed by the
        /// targetIndex arguments.
        /// </summary>
        private GameObject[] hudTargets;

        #endregion Fields

        #region Properties

        public string sceneName = "ui_ditu.prefab";

        public Vector3 cameraPos = Vector3.zero;

        /// <summary>
        /// 速度收敛速率
        /// </summary>
        public float celerationRate
        {
            get { return m_CelerationRate; }
            set { m_CelerationRate = value; }
        }

        /// <summary>
        /// 速度
        /// </summary>
        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        #endregion Properties

        #region MonoBehaviour

        void Start()
        {
            CheckMapRenderer();
        }

        public void Open()
        {
            // The root and the touch wiring are built only once, so calling Open again reuses
            // them.
            CheckMapRenderer();

            GameObjectPool pool = GopManager.Instance.TryGet(GopManager.GUIAvatarScene);
            this.sceneObj = pool.Get(this.sceneName);

            // A pooled instance is set up at once; otherwise setup waits for the asynchronous load
            // to call LoadDone.
            if (this.sceneObj != null)
            {
                InitScene();
            }
            else
            {
                this.loader = AssetUtility.LoadAsset<GameObject>(sceneName);
                this.loader.onComplete += LoadDone;
            }

            RenderSettings.fog = false;
            if (this.mmo_camera != null)
            {
                this.mmo_camera.gameObject.SetActive(false);
                // Turning the camera object off and on again makes Unity run the OnDisable and
                // OnEnable of its components.
                this.mmo_camera.gameObject.SetActive(true);
            }
        }

        void CheckMapRenderer()
        {
            if (rootObj == null)
            {
                rootObj = new GameObject("X3DMapRenderer");
                GameObject.DontDestroyOnLoad(rootObj);
                rootObj.transform.position = new Vector3(50000, 0, 50000); //map渲染设备放在一个特殊位置，为实现摄像机的双触发渲染提供便利

                // The touch components must sit on this same object, because the click handlers
                // are attached to them here without a null check.
                rawImage = GetComponent<RawImage>();

                this.touchDrag = GetComponent<XTouchDrag>();
                this.touchClick = GetComponent<XTouchClick>();
                this.touchClick.onPointerUp = OnPointerUp;
                this.touchClick.onPointerDown = OnPointerDown;
            }
        }

        private void LoadDone(AssetInternalLoader load)
        {
            // On a load error sceneObj stays null and InitScene is skipped.
            if (string.IsNullOrEmpty(load.Error))
                this.sceneObj = load.Instantiate<GameObject>();
            // The handler is removed after its one completion; Close also removes it if the load
            // is still pending.
            this.loader.onComplete -= LoadDone;
            if (this.sceneObj == null)
                return;

            InitScene();
        }

        private void InitScene()
        {
            // The camera and the HUD anchors must exist before InitSceneCamera, which drives the
            // pivot and hands the camera to the HUD.
            CreateCamera();
            CreateHudTarget();

            this.sceneObj.transform.SetParent(rootObj.transform);
            this.sceneObj.SetActive(true);
            this.sceneObj.transform.localPosition = Vector3.zero;
            // The prefab must contain a child named Scene; it becomes the camera target.
            birthTrans = this.sceneObj.transform.Find("Scene");
            birthTrans.transform.localScale = Vector3.one;

            //初始化Scene的摄像机
            InitSceneCamera();

            // Listeners get the scene only after the camera and the drag handlers are ready.
            if (loadFinish != null) loadFinish(sceneObj);
        }

        private void CreateCamera()
        {
            this.mmo_camera = this.sceneObj.transform.GetComponentInChildren<MMOCamera>(true);
            if (this.mmo_camera == null)
            {
                this.mmo_camera = MMOCamera.CreateCamera();
                this.mmo_camera.transform.SetParent(this.sceneObj.transform);
            }
            // The camera stays disabled until InitSceneCamera has placed it, so it never renders
            // from an unset pose.
            this.mmo_camera.mcamera.enabled = false;
            this.mmo_camera.mcamera.depth = 1;

            this.cameraPivot = this.mmo_camera.transform.Find("Pivot");

            this.mcameraRotate = this.mmo_camera.gameObject.GetComponent<MMOCameraRotate>();
            if (this.mcameraRotate == null)
            {
                this.mcameraRotate = this.mmo_camera.gameObject.AddComponent<MMOCameraRotate>();
            }
            if (this.mcameraRotate != null)
            {
                this.mcameraRotate.m_XSpeed = 10;
                this.mcameraRotate.m_YSpeed = 0f;
            }
            // Rotation stays off until InitSceneCamera turns it on at the end of setup.
            this.SetRotateEnable(false);
        }

        private void SetRotateEnable(bool res)
        {
            if (this.mcameraRotate != null)
            {
                this.mcameraRotate.enabled = res;
            }
        }

        public void InitSceneCamera()
        {
            this.mmo_camera.gameObject.SetActive(true);

            mmo_camera.MoveCamera = false;
            mmo_camera.XAngleZoomValue = -90;
            mmo_camera.ZoomRangeMin = 0;
            // A zoom range of 0 to 0 holds the camera at one fixed zoom distance.
            mmo_camera.ZoomRangeMax = 0;
            mmo_camera.ZoomRotateXMin = -20f;
            mmo_camera.ZoomRotateXMax = 60;
            mmo_camera.ZoomRotateYMin = -360;
            mmo_camera.ZoomRotateYMax = 360;

            // This start pose also becomes oriPosition, so drag resistance and snap back are
            // measured from (0, 50, -25) until SetCameraPosition is called again.
            SetCameraPosition(0, 50, -25, true, 0.5f);
            SetCameraRotate(7, 48, 15);

            this.mmo_camera.mcamera.enabled = true;
            this.mmo_camera.mcamera.transform.localPosition = cameraPos;
            this.mmo_camera.mcamera.transform.localRotation = Quaternion.identity;

            //Scene
            this.mmo_camera.transform.localPosition = Vector3.zero;
            this.mmo_camera.transform.localRotation = Quaternion.Euler(Vector3.zero);
            this.mmo_camera.Target = birthTrans;

            // The drag handlers are wired only here, so dragging does nothing until a scene has
            // finished setting up.
            touchDrag.onDragBegin = OnDragBegin;
            touchDrag.onDrag = OnDrag;
            touchDrag.onDragEnd = OnDragEnd;

            //HUD
            PelviZa.GMEntityManager.HUD_SetCamera(mmo_camera.mcamera, 2);
            // The HUD is given slot 2, the same slot that Close releases with HUD_DelCamera.
            SetRotateEnable(true);
        }

        private void CreateHudTarget()
        {
            this.hudTargets = new GameObject[maxHudCount];
            // Each anchor is an empty child of the scene, so returning the scene to the pool
            // carries the anchors with it unless Close has already destroyed them.
            for (int i = 0; i < maxHudCount; ++i)
            {
                GameObject obj = new GameObject("map_hud_" + i);
                obj.transform.SetParent(this.sceneObj.transform);

                this.hudTargets[i] = obj;
            }
        }

        public void SetHudTargetPos(float x, float y, float z, int targetIndex)
        {
            // targetIndex must lie between 0 and maxHudCount minus 1; an anchor that Close has
            // destroyed tests false and is skipped.
            if (this.hudTargets[targetIndex])
            {
                this.hudTargets[targetIndex].transform.localPosition = new Vector3(x, y, z);
            }
        }

        public void SetHudTargetBinding(int uid, int type, int targetIndex)
        {
            if (this.hudTargets[targetIndex])
            {
                PelviZa.GMEntityManager.HUDScene_SetTarget(uid, type, this.hudTargets[targetIndex].transform);
            }
        }

        public void SetCameraPosition(float x, float y, float z, bool isTween = true, float during = 0.5f)
        {
            // Clearing the velocity stops any glide in LateUpdate from pulling the pivot away from
            // the new position.
            m_Velocity = Vector3.zero;

            Vector3 curPos = new Vector3(x, y, z);
            if (isTween)
            {
                // Killing earlier tweens means only the latest move runs and raises
                // onCameraMoveFinish.
                this.cameraPivot.DOKill();
                this.cameraPivot.DOLocalMove(curPos, during).OnComplete(() =>
                {
                    if (onCameraMoveFinish != null)
                        onCameraMoveFinish();
                });
            }
            else
            {
                this.cameraPivot.localPosition = curPos;
                if (onCameraMoveFinish != null)
                    onCameraMoveFinish();
            }
            oriPosition = curPos;
        }

        public void SetCameraRotate(float x, float y, float z)
        {
            Vector3 curRotate = new Vector3(x, y, z);

            mmo_camera.SetControllValues(x, y, z);
            this.curRotate = curRotate;
        }

        /// <summary>
        /// 摄像机拖动限制范围
        /// </summary>
        public void SetCameraLimit(float minX, float maxX, float minZ, float maxZ)
        {
            m_dragLimitX_Min = minX;
            m_dragLimitX_Max = maxX;
            m_dragLimitZ_Min = minZ;
            m_dragLimitZ_Max = maxZ;
        }

        private void LateUpdate()
        {
            var deltaTime = Time.unscaledDeltaTime;

            if (mmo_camera == null) return;

            // The glide runs only after a drag. Example with rate 10: m_endDragX 12 and
            // m_draggingX 0.3 with positive speed give a target of 12 + 10 × 0.3 = 15, which is
            // then clamped to the X limits.
            if (!m_Dragging && m_Velocity.x != 0)
            {
                var xv = m_Velocity.x;
                var speedTime = 0.1f;
                var fromX = mmo_camera.Pivot.localPosition.x;
                var sign = xv > 0 ? m_draggingX : -m_draggingX;
                var toX = m_endDragX + m_CelerationRate * sign;
                toX = toX < m_dragLimitX_Min ? m_dragLimitX_Min : toX;
                toX = toX > m_dragLimitX_Max ? m_dragLimitX_Max : toX;
                // SmoothDamp eases toward the target over about 0.1 s using unscaled time, so the
                // glide still runs when the game is paused.
                var x = Mathf.SmoothDamp(fromX, toX, ref xv, speedTime, float.PositiveInfinity, deltaTime);
                // Once the speed falls below 1 unit per second it is zeroed, which ends the glide
                // on the next frame.
                if (Mathf.Abs(xv) < 1.0f)
                {
                    xv = 0;
                }

                this.mmo_camera.SetPivot(x, mmo_camera.Pivot.localPosition.y, mmo_camera.Pivot.localPosition.z);
                m_Velocity.x = xv;
            }

            if (m_Dragging)
            {
                var velocity = (mmo_camera.Pivot.localPosition - m_prePosition) / deltaTime;
                // The measured speed is blended in with factor deltaTime × 10, about 0.17 at 60
                // fps, which smooths out jitter from single frames.
                m_Velocity.x = Mathf.Lerp(m_Velocity.x, velocity.x, deltaTime * 10);
                m_draggingX = Mathf.Abs(mmo_camera.Pivot.localPosition.x - m_prePosition.x);
            }

            // This runs every frame, so the next frame's speed is measured from where the pivot
            // ended this frame.
            m_prePosition = mmo_camera.Pivot.localPosition;
        }

        #endregion MonoBehaviour

        #region Delegates

        private void OnDragBegin(PointerEventData pointerEventData)
        {
            if (mmo_camera == null)
                return;
            m_Dragging = true;
            m_startDragX = mmo_camera.Pivot.localPosition.x;
        }
        
        private void OnDrag(PointerEventData pointerEventData)
        {
            if (!m_Dragging || mmo_camera == null)
                return;
            var delta = pointerEventData.delta;

            var x = mmo_camera.Pivot.localPosition.x;
            var z = mmo_camera.Pivot.localPosition.z;

            m_offsetDragX = Mathf.Abs(oriPosition.x - x);
            m_offsetDragZ = Mathf.Abs(oriPosition.z - z);

            // Resistance is zero inside the limits or when the drag heads back toward oriPosition.
            // Otherwise it equals the distance from oriPosition, so a drag 3 units away divides
            // the movement by 5 + 15 = 20 instead of 5.
            var fx = (x >= m_dragLimitX_Min && x <= m_dragLimitX_Max) || (oriPosition.x - x) * delta.x < 0 ? 0 : m_offsetDragX;
            var fz = (z >= m_dragLimitZ_Min && z <= m_dragLimitZ_Max) || (oriPosition.z - z) * delta.y < 0 ? 0 : m_offsetDragZ;

            // Pointer deltas are clamped to ±80 pixels, so one frame moves the pivot at most 16
            // units on X and 10 units on Z.
            var toX = x - Mathf.Max(Mathf.Min(delta.x, 80), -80) / (5f + 5f * fx);
            // Z moves against the vertical pointer delta, so dragging upward moves the pivot
            // toward lower Z.
            var toZ = z + Mathf.Max(Mathf.Min(-delta.y, 80), -80) / (8f + 5f * fz);

            // Clicks stay off until the drag ends, so releasing a drag is not taken as a tap.
            touchClick.enabled = false;

            //越界检测
            if (x < m_dragLimitX_Min - 5 || x > m_dragLimitX_Max + 5)
            {
                // More than 5 units past a limit, the pivot moves only back toward oriPosition and
                // otherwise holds still.
                toX = (oriPosition.x - x) * delta.x < 0 ? toX : x;
            }

            if (z < m_dragLimitZ_Min - 5 || z > m_dragLimitZ_Max + 5)
            {
                toZ = (oriPosition.z - z) * delta.y < 0 ? toZ : z;
            }

            // Y is always set to oriPosition.y, so dragging never changes the height.
            mmo_camera.SetPivot(toX, oriPosition.y, toZ);
            
            if (onDarg != null)
                onDarg();
        }

        private void OnDragEnd(PointerEventData pointerEventData)
        {
            if (mmo_camera == null)
                return;
            var x = mmo_camera.Pivot.localPosition.x;
            var z = mmo_camera.Pivot.localPosition.z;

            // The snap side depends on where the pivot lies relative to oriPosition. Example: with
            // limits 10 to 20 and oriPosition.x 15, a release at x 22 gives 15 − 22 < 0, so the
            // pivot snaps to 20.
            var backX = oriPosition.x - x >= 0 ? m_dragLimitX_Min : m_dragLimitX_Max;
            var backZ = oriPosition.z - z >= 0 ? m_dragLimitZ_Min : m_dragLimitZ_Max;

            var toX = (x < m_dragLimitX_Min || x > m_dragLimitX_Max) ? backX : x;
            var toZ = (z < m_dragLimitZ_Min || z > m_dragLimitZ_Max) ? backZ : z;

            mmo_camera.SetPivot(toX, oriPosition.y, toZ);

            touchClick.enabled = true;

            m_endDragX = x;
            m_Dragging = false;

            if (x < m_dragLimitX_Min || x > m_dragLimitX_Max || z < m_dragLimitZ_Min || z > m_dragLimitZ_Max)
            {
                // A drag that ends out of range cancels the glide, so the snap back is not pushed
                // out again.
                m_Velocity = Vector3.zero;
            }
        }

        private void OnPointerUp(PointerEventData point)
        {
            RaycastHit hit;
            if (mmo_camera != null && Physics.Raycast(ScreenPointToScene(point.position), out hit))
            {
                if (hit.transform != null && onPointerUp != null)
                {
                    onPointerUp(hit.transform);
                }
            }
        }

        private void OnPointerDown(PointerEventData point)
        {
            RaycastHit hit;
            if (mmo_camera != null && Physics.Raycast(ScreenPointToScene(point.position), out hit))
            {
                if (onPointerDown != null)
                    onPointerDown(hit.transform);
            }
        }

        private Ray ScreenPointToScene(Vector3 screenPos)
        {
            // The point goes through viewport fractions, so a point that lies at a given fraction
            // of the GUI camera's screen maps to the same fraction of the map camera's screen.
            Vector3 alignScreenPos =
                mmo_camera.mcamera.ViewportToScreenPoint(XCamera.guiCamera.ScreenToViewportPoint(screenPos));
            return mmo_camera.mcamera.ScreenPointToRay(alignScreenPos);
        }

        #endregion Delegates

        public void Close()
        {
            // Clearing this first means a move tween that finishes later calls nothing.
            onCameraMoveFinish = null; //只释放一次
            if (this.loader != null)
            {
                this.loader.onComplete -= LoadDone;
                this.loader = null;
            }
            if (this.mmo_camera != null)
            {
                this.mmo_camera.transform.DOKill();
                this.mmo_camera.gameObject.SetActive(false);
                PelviZa.GMEntityManager.HUD_DelCamera(2);
                this.mmo_camera.Target = null;
                this.mmo_camera = null;
            }

            SetRotateEnable(false);
            //HUD
            if (this.hudTargets != null)
            {
                for (int i = 0; i < this.hudTargets.Length; ++i)
                {
                    // Destroy marks the anchors for removal, so later index checks in the HUD
                    // setters fail and skip them.
                    Destroy(this.hudTargets[i]);
                }
            }

            if (this.sceneObj != null)
            {
                // The scene goes back to the pool under sceneName, the same key Open uses to fetch
                // it again.
                GopManager.Instance.TryGet(GopManager.GUIAvatarScene).Release(this.sceneObj, this.sceneName);
                this.sceneObj = null;
            }

            // Fog is turned on unconditionally, whatever its value was before Open.
            RenderSettings.fog = true;
        }

        public void OnDestroy()
        {
            Close();
            this.onDarg = null;
            this.onPointerUp = null;
            this.onPointerDown = null;
            this.loadFinish = null;
            // The root was marked DontDestroyOnLoad, so it has to be destroyed here explicitly or
            // it would outlive this object.
            Destroy(rootObj);
        }
    }
}
