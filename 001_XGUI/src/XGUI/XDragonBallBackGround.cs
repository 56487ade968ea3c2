/*
 * Shows a 3D scene behind this UI object and lets the user turn its camera and click objects in
 * it. open() takes the scene from the GopManager pool or loads it asynchronously. init_scene then
 * parents it under a root placed far from the world origin, prepares an MMOCamera and tweens it
 * from a start pose to an end pose. Only when that tween finishes do drags rotate the camera;
 * clicks are raycast into the scene and reported through onClick. close() returns the scene to the
 * pool and turns fog back on, and OnDestroy also destroys the root.
 */
using UnityEngine;
using UnityEngine.UI;
using XGUI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
namespace XGUI
{
    public class XDragonBallBackGround : MonoBehaviour
    {
        /// <summary>
        /// Start and end pose of the intro tween in init_scamera, which moves mmo_camera's own
        /// transform.
        /// </summary>
        public Vector3 startLocalPosition = new Vector3(11.47f, 0f, 0f);
        public Vector3 endLocalPosition = Vector3.zero;
        public Vector3 startRoate = Vector3.zero;
        /// <summary>
        /// Read only by SetCameraPos, which applies it to the inner "Pivot/Camera" child.
        /// </summary>
        public Vector3 CarmerLocalPosition = new Vector3(68, -16f, -204f);//Camera的位置
        public Vector3 endRotate = new Vector3(0, -33f, 0);//相机角度
        /// <summary>
        /// Local position given to the inner camera transform each time init_scamera runs.
        /// </summary>
        public Vector3 cameraPos = Vector3.zero;
        public float animTime = 5f;
        public bool followTarget = true;//是否跟随目标

        public string sceneName = "ui_qilongzhubeijing.prefab";
        public UnityAction<Transform> onClick;
        public UnityAction<GameObject> loadFinish = null;
        GameObject rootObj;
        GameObject sceneObj;
        Transform camera;
        Transform birthTrans;
        RawImage rawImage;
        MMOCamera mmo_camera;
        MMOCameraRotate mcameraRotate;
        XTouchDrag touchDrag;
        AssetManagement.AssetInternalLoader loader;
        void Start()
        {
            // Creates the root as soon as the component starts, so it exists before any open().
            checkBallRenderer();
        }
        public void open()
        {
            checkBallRenderer();
            var gop = GopManager.Instance.TryGet(GopManager.GUIAvatarScene);
            sceneObj = gop.Get(sceneName, false);

            if (sceneObj != null)
            {
                init_scene();
            }
            else
            {
                // Pool miss: the scene is instantiated later in LoadDone, so loadFinish fires
                // after open() has returned.
                loader = AssetManagement.AssetUtility.LoadAsset<GameObject>(sceneName);
                loader.onComplete += LoadDone;
            }
            // Fog stays off while the scene is shown; close() sets it to true again, whatever it
            // was before.
            RenderSettings.fog = false;
        }

        /// <summary>
        /// 龙珠界面用到的ls与3D场景相关的GameObject
        /// </summary>
        public void checkBallRenderer()
        {
            // This guard makes the calls from Start and open create a single root and wire the
            // click handler only once.
            if (rootObj == null)
            {
                rootObj = new GameObject("XDragonBallRenderer");
                // The root survives scene loads, so OnDestroy has to destroy it explicitly.
                DontDestroyOnLoad(rootObj);
                // The root sits at (50000, 0, 50000), so the UI scene stays clear of anything near
                // the world origin.
                rootObj.transform.position = new Vector3(50000, 0f, 50000);
                rawImage = GetComponent<RawImage>();
                touchDrag = GetComponent<XTouchDrag>();

                XTouchClick touchClick = GetComponent<XTouchClick>();
                touchClick.onClick = RayCast;
            }
        }

        void LoadDone(AssetManagement.AssetInternalLoader load)
        {
            // On a load error sceneObj stays null and init_scene is skipped.
            if (string.IsNullOrEmpty(load.Error))
            {
                sceneObj = load.Instantiate<GameObject>();
            }

            // The handler is removed in both the success and the error case, so the loader never
            // calls back twice.
            loader.onComplete -= LoadDone;
            if (sceneObj == null)
                return;
            init_scene();

        }

        void init_scene()
        {

            create_camera();
            // The scene is placed at the root's position by parenting it and then zeroing its
            // local position.
            sceneObj.transform.SetParent(rootObj.transform);
            sceneObj.SetActive(true);
            sceneObj.transform.localPosition = Vector3.zero;
            // If no child is named "avatar_pos", birthTrans is null and the camera gets no follow
            // target.
            birthTrans = sceneObj.transform.Find("avatar_pos");
            init_scamera();
            if (loadFinish != null)
            {
                loadFinish(sceneObj);
            }
        }



        void create_camera()
        {
            // The true flag also finds inactive cameras, so a camera already saved in the scene is
            // reused rather than a new one being created.
            mmo_camera = sceneObj.transform.GetComponentInChildren<MMOCamera>(true);

            if (mmo_camera == null)
            {
                mmo_camera = MMOCamera.CreateCamera();
                mmo_camera.transform.SetParent(sceneObj.transform);
                mmo_camera.transform.Find("Pivot/Camera").AddComponent<CameraNotFog>();
            }
            // The camera stays disabled until init_scamera has configured it.
            mmo_camera.mcamera.enabled = false;
            mmo_camera.mcamera.depth = 1.1f;
            mcameraRotate = mmo_camera.gameObject.GetComponent<MMOCameraRotate>();
            if (mcameraRotate == null)
            {
                mcameraRotate = mmo_camera.gameObject.AddComponent<MMOCameraRotate>();
            }
            if (mcameraRotate != null)
            {
                mcameraRotate.m_XSpeed = 10;
                mcameraRotate.m_YSpeed = 0;
            }
            // Drag rotation stays off until the intro tween completes.
            rotate_camera(false);
        }

        public void SetCameraPos()
        {
            // Works only after init_scene, because mmo_camera must already exist.
            camera = mmo_camera.transform.Find("Pivot/Camera");
            if (camera != null)
                camera.localPosition = CarmerLocalPosition;
        }


        void rotate_camera(bool res)
        {
            if (mcameraRotate != null)
            {
                mcameraRotate.enabled = res;
            }
        }
        public void init_scamera()
        {
            mmo_camera.gameObject.SetActive(true);
            mmo_camera.MoveCamera = false;
            mmo_camera.XAngleZoomValue = -90;
            mmo_camera.ZoomRangeMin = 0;
            mmo_camera.ZoomRangeMax = 100;
            mmo_camera.ZoomRotateXMin = -20;
            mmo_camera.ZoomRotateXMax = 60;
            mmo_camera.ZoomRotateYMin = -360;
            mmo_camera.ZoomRotateYMax = 360;
            mmo_camera.SetPivot(-5, -15, 0, true, 0.5f);
            mmo_camera.SetControllValues(-33, 10, 15);
            mmo_camera.mcamera.enabled = true;
            mmo_camera.mcamera.transform.localPosition = cameraPos;

            mmo_camera.mcamera.transform.localRotation = Quaternion.identity;
            mmo_camera.transform.localPosition = startLocalPosition;
            mmo_camera.transform.localRotation = Quaternion.Euler(startRoate);

            // The move and the rotation both last animTime seconds and run in parallel. Only the
            // rotation's completion enables input.
            mmo_camera.transform.DOLocalMove(endLocalPosition, animTime);
            mmo_camera.transform.DORotate(endRotate, animTime).OnComplete(() =>
            {
                if (followTarget)
                    mmo_camera.Target = birthTrans;
                // The drag handler is attached here, so drags made during the intro tween have no
                // effect.
                touchDrag.onDrag = OnDrag;
                rotate_camera(true);
            });
        }
        void OnDrag(PointerEventData pointerEventData)
        {
            
            if (mmo_camera == null)
                return;
            Vector2 cc = pointerEventData.delta;
            // The delta is clamped to [-80, 80] on each axis, then x is divided by 5 and the
            // inverted y by 8. For example, a delta of (120, 40) gives ccx = 80/5 = 16 and ccy =
            // -40/8 = -5.
            float ccx = Mathf.Max(Mathf.Min(cc.x, 80f), -80f) / 5f;
            float ccy = Mathf.Max(Mathf.Min(-cc.y, 80f), -80f) / 8f;
            float dis = 0;
            mmo_camera.SimpleControll(ccx, ccy, dis);
        }

        void RayCast(PointerEventData point)
        {
            RaycastHit hit;
            if (mmo_camera == null)
                return;
            Ray ray = ScreenPointToScene(point.position);

            // Only the transform of the nearest hit is passed to onClick.
            if (mmo_camera != null && Physics.Raycast(ray, out hit))
            {

                if (hit.transform != null)
                {
                    if (onClick != null)
                        onClick(hit.transform);
                }

            }
        }
        Ray ScreenPointToScene(Vector3 screenPos)
        {
            // The GUI-camera pixel is mapped through viewport space, so clicks map proportionally
            // even when the two cameras have different pixel rects. For example, the centre of the
            // GUI view maps to the centre of the scene camera.
            screenPos = mmo_camera.mcamera.ViewportToScreenPoint(XCamera.guiCamera.ScreenToViewportPoint(screenPos));
            return mmo_camera.mcamera.ScreenPointToRay(screenPos);
        }

        /// <summary>
        /// Every step has its own guard, so close() can run more than once, including from
        /// OnDestroy after an earlier close.
        /// </summary>
        public void close()
        {
            if (loader != null)
            {
                loader.onComplete -= LoadDone;
                loader = null;
            }
            if (mmo_camera != null)
            {
                mmo_camera.transform.DOKill();
                mmo_camera.SetActive(false);
                mmo_camera.Target = null;
                mmo_camera = null;
            }
            rotate_camera(false);
            if (sceneObj != null)
            {
                // Giving the scene back to the pool lets the next open() fetch it through gop.Get
                // without loading it again.
                GopManager.Instance.TryGet(GopManager.GUIAvatarScene).Release(sceneObj, sceneName);
                sceneObj = null;
            }
            RenderSettings.fog = true;
        }

        /// <summary>
        /// 释放资源，切换Scene后会调用
        /// </summary>
        public void OnDestroy()
        {
      
            // Once the callbacks are dropped, the root and anything still parented to it are
            // destroyed.
            close();
            onClick = null;
            loadFinish = null;
            Destroy(rootObj);
        }

    }
}
