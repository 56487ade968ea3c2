/*
 * Runs one UI model stage: a loaded scene prefab with its own camera, light, background and water.
 * The camera renders into a RenderTexture that a RawImage shows, and the stage holds any number of
 * pure avatars keyed by an integer index. Get hands out an instance and runs mAwake, which must
 * come first because scenes are parented under the SceneRoot it creates. Setting sceneAssetName
 * starts a load from the scene pool or the asset loader, and InitAvatarScene then wires the
 * camera, light, bloom, water, bounds and render texture. Every instance sits under one shared
 * root and in a static list, and ReCalcAvatarBounds lays the instances out side by side; Release
 * clears an instance and returns it to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XGUI;

namespace XGUI
{
    /// <summary>
    /// A MonoBehaviour stage whose state is its scene object, its camera and light, its render
    /// texture with the RawImage that shows it, and a dictionary of pure avatars addressed by
    /// index. Instances are meant to come from Get and go back through Release rather than being
    /// added by hand, because Get runs mAwake and registers the instance in the static list.
    /// </summary>
    public class XGUIMultiAvatar : MonoBehaviour
    {
        /// <summary>
        /// Shared parent of every instance, created once in the static constructor; because it is
        /// marked DontDestroyOnLoad, every stage parented to it survives Unity scene changes.
        /// </summary>
        private static Transform s_GUIAvatarRoot;
        /// <summary>
        /// Every instance handed out by Get, in the order it was handed out; ReCalcAvatarBounds
        /// walks it in this order to place stages. Release removes an entry only when the root pool
        /// exists.
        /// </summary>
        public static List<XGUIMultiAvatar> s_XGUIAvatars;
        /// <summary>
        /// Target of the cast in SetCameraType: 0 is Perspective and 1 is Orthographic. Any other
        /// integer is also treated as perspective, because only an exact Orthographic match turns
        /// orthographic on.
        /// </summary>
        private enum ECameraType
        {
            Perspective,
            Orthographic
        }

        /// <summary>
        /// Runs once, before the class is first used. The light matrix is a 180-degree turn about
        /// Y; UpdateAvatarCustomLight applies it to mirror the configured light direction.
        /// </summary>
        static XGUIMultiAvatar()
        {
            s_XGUIAvatars = new List<XGUIMultiAvatar>();
            s_ArtLightEnv = Matrix4x4.Rotate(Quaternion.Euler(0f, 180f, 0f));

            // The root object is created here rather than lazily, so s_GUIAvatarRoot is ready
            // before the first Get reparents anything under it.
            var go = new GameObject("XGUIMultiAvatar");
            s_GUIAvatarRoot = go.transform;
            Object.DontDestroyOnLoad(go);
        }

        /// <summary>
        /// Reuses an object from the GUIAvatarRoot pool under the key "root" when one is available;
        /// otherwise it builds a new GameObject with this component. Both paths run mAwake and
        /// register the instance in s_XGUIAvatars, so the caller receives an initialised, listed
        /// stage.
        /// </summary>
        public static XGUIMultiAvatar Get()
        {
            var pool = GopManager.Instance.TryGet(GopManager.GUIAvatarRoot);
            if (pool != null)
            {
                GameObject go = pool.Get("root");
                if (go != null)
                {
                    go.SetActive(true);
                    go.transform.SetParent(s_GUIAvatarRoot);
                    XGUIMultiAvatar xAvatar = go.GetComponent<XGUIMultiAvatar>();
                    // A pooled object keeps mbAwake set to true from its earlier life, so this
                    // returns early and the existing SceneRoot and bloom parameters carry over.
                    // Release has already run Clear, so no scene or avatars remain.
                    xAvatar.mAwake();
                    s_XGUIAvatars.Add(xAvatar);
                    return xAvatar;
                }
            }

            // Fallback when the pool is missing or empty. The object gets no name, so Unity's
            // default name is used.
            GameObject newGo = new GameObject();
            newGo.transform.SetParent(s_GUIAvatarRoot);
            XGUIMultiAvatar multiAvatar = newGo.AddComponent<XGUIMultiAvatar>();
            multiAvatar.mAwake();
            s_XGUIAvatars.Add(multiAvatar);
            return multiAvatar;
        }

        /// <summary>
        /// Clear always runs and drops the render texture, the scene, all pure avatars and running
        /// coroutines. Only when the pool exists is the object returned, unlisted and the layout
        /// recomputed; with no pool the cleared instance stays in s_XGUIAvatars and its GameObject
        /// stays under the root.
        /// </summary>
        public static void Release(XGUIMultiAvatar avatar)
        {
            var pool = GopManager.Instance.TryGet(GopManager.GUIAvatarRoot);
            avatar.Clear();
            if (pool != null)
            {
                pool.Release(avatar.gameObject, "root");
                s_XGUIAvatars.Remove(avatar);
                ReCalcAvatarBounds();
            }
        }


        /// <summary>
        /// Lays out the stages that have a loaded scene along world X, starting at -5000 and
        /// leaving a 100-unit gap after each stage's bounds width. Example: widths 20 and 30 put
        /// the first stage at x=-5000, the second at -5000+20+100=-4880, and a third at
        /// -4880+30+100=-4750. Stages without a scene are skipped and take up no space.
        /// </summary>
        public static void ReCalcAvatarBounds()
        {
            var posx = -5000f;
            var posy = 0f;
            foreach (var avatar in s_XGUIAvatars)
            {
                // m_Bounds is set whenever a scene is set up and cleared together with the scene,
                // so this check also keeps the bounds read below from being null.
                if (avatar.m_SceneGameObject == null)
                {
                    continue;
                }

                avatar.m_Transform.position = new Vector3(posx, posy, 0f);
                var size = avatar.m_Bounds.bounds.size;
                posx += size.x + 100f;
            }
        }

        /// <summary>
        /// Null until a loaded scene provides a child named Camera; ClearScene sets it back to
        /// null.
        /// </summary>
        public Camera uiCamera
        {
            get { return m_Camera; }
        }

        public UnityEngine.Rendering.PostProcessing.PostProcessLayer postProcessLayer
        {
            get { return m_PostProcessLayer; }
        }

        public UnityEngine.Rendering.PostProcessing.PostProcessVolume postProcessVolume
        {
            get { return m_PostProcessVolume; }
        }
        /// <summary>
        /// Hdr&bloom
        /// </summary>
        public bool activeBloomQuality
        {
            // An unchanged value is ignored. A change is applied right away through
            // UpdateUIBloomQuality, which does nothing until a scene is loaded;
            // OnSceneLoadComplete applies the stored value once a scene arrives.
            set
            {
                if (m_ActiveBloomQuality == value)
                {
                    return;
                }
                m_ActiveBloomQuality = value;
                UpdateUIBloomQuality();
            }

            get
            {
                return m_ActiveBloomQuality;
            }
        }
        /// <summary>
        /// Bloom starts enabled for every new stage, and Clear does not reset it, so a pooled stage
        /// keeps its last value.
        /// </summary>
        private bool m_ActiveBloomQuality = true;
        /// <summary>
        /// bloomplus效果状态
        /// </summary>
        public int activeBloomPlusState
        {
            // Stored and passed unchanged to BloomQuality.bloomPlusState; the -1 start value is
            // passed on as is. It follows the same change-only, apply-when-loaded rule as
            // activeBloomQuality.
            set
            {
                if (m_ActiveBloomPlusState == value)
                {
                    return;
                }
                m_ActiveBloomPlusState = value;
                UpdateUIBloomQuality();
            }

            get
            {
                return m_ActiveBloomPlusState;
            }
        }
        /// <summary>
        /// (-1,-1,-1) marks the pose as not yet captured. OnEnable or UpdateCameraCurveMotion
        /// records the camera's local pose the first time after a reset, and OnDisable, the
        /// sceneAssetName setter and Clear reset it. A camera that really sits at (-1,-1,-1) is
        /// treated as uncaptured.
        /// </summary>
        private Vector3 orginalCameraPos = new Vector3(-1, -1, -1);
        private Vector3 orginalCameraAngel = new Vector3(-1, -1, -1);
        public void SetCameraLocalOffset(Vector3 offset)
        {
        }

        /// <summary>
        /// BloomPlusSettings settings for XGUIAvatar
        /// </summary>
        public XGUIAvatar.BloomParameter bloomParameter
        {
            get
            {
                return m_BloomParameter;
            }
            // Only stores the value. The new intensity, threshold and blur settings reach
            // BloomPlus on the next UpdateUIBloomQuality call, for example the next scene load or
            // a bloom flag change.
            set
            {
                m_BloomParameter = value;
            }
        }
        /// <summary>
        /// 触摸选择模型
        /// </summary>
        public XTouchRotTarget xTouchRotTarget
        {
            // Set by the rawImage setter from the image's own component and by SetAvatarDragTarget
            // from a given transform; whichever ran last wins.
            get
            {
                return m_XTouchRotTarget;
            }
        }

        public RawImage rawImage
        {
            get
            {
                return m_RawImage;
            }
            // Reassigning the same image only restarts the touch delay. A different image takes
            // over: the old one is hidden and loses the texture, the new one starts transparent,
            // and UpdateRenderTexture then binds the texture and raises alpha only once a scene
            // exists. So the image stays invisible until a scene has loaded.
            set
            {
                if (m_RawImage == value)
                {
                    // With a positive delay, raycasts on the image are turned off and DelayRotate
                    // turns them back on after m_DelayRotateSecond seconds, so touches are ignored
                    // during that window.
                    if (m_RawImage != null && m_DelayRotateSecond > 0)
                    {
                        m_RawImage.raycastTarget = false;
                        StartCoroutine(DelayRotate());
                    }
                    return;
                }

                // The previous image is faded to zero alpha and loses its texture, so it no longer
                // shows this stage's output.
                if (m_RawImage != null)
                {
                    var color = m_RawImage.color;
                    color.a = 0f;
                    m_RawImage.color = color;
                    m_RawImage.texture = null;
                }
                m_RawImage = value;
                // Unity's bool conversion also treats a destroyed image as absent here.
                if (m_RawImage)
                {
                    var color = m_RawImage.color;
                    color.a = 0f;
                    m_RawImage.color = color;
                    // Any XAlphaFade on the image is disabled and its CanvasGroup is forced to
                    // full alpha, so the raw image's own colour alpha alone controls visibility.
                    XAlphaFade alphaFade = m_RawImage.GetComponent<XAlphaFade>();
                    if (alphaFade)
                    {
                        alphaFade.enabled = false;
                    }
                    CanvasGroup canvasGroup = m_RawImage.GetComponent<CanvasGroup>();
                    if (canvasGroup)
                    {
                        canvasGroup.alpha = 1f;
                    }

                    // The drag component on the image becomes this stage's touch target, and its
                    // target is cleared until an avatar is attached to it.
                    m_XTouchRotTarget = m_RawImage.TryGetComponent<XTouchRotTarget>();
                    m_XTouchRotTarget.target = null;
                }
                // Also runs when the value is null; UpdateRenderTexture then returns at once,
                // leaving any existing texture unbound from a new image.
                UpdateRenderTexture();
            }
        }
        public RenderTextureDescriptor texDescriptor
        {
            // The stored descriptor is a template for GetRenderTexture. Width, height, mipmaps,
            // depth bits and MSAA are overwritten there, and so is the colour format when
            // isTransparentBg is set.
            set
            {
                m_TexDescriptor = value;
                var format = m_TexDescriptor.colorFormat;
            }
            get
            {
                return m_TexDescriptor;
            }
        }

        public RenderTexture renderTexture
        {
            get { return m_RenderTexture; }
        }
        public Sprite backgroundSprite
        {
            // The sprite is shown only when no backgroundXImage is set, because
            // UpdateBackgroundSprite gives the XImage priority.
            set
            {
                m_BackgroundSprite = value;
                UpdateBackgroundSprite();
            }
            get { return m_BackgroundSprite; }
        }

        public XImage backgroundXImage
        {
            // An unchanged reference is ignored. A new XImage is copied into the background
            // renderer and takes over its completion callback.
            set
            {
                if (m_BackgroundXImage == value)
                {
                    return;
                }
                m_BackgroundXImage = value;
                UpdateBackgroundSprite();
            }
            get { return m_BackgroundXImage; }
        }

        public bool isAdaptCamera
        {
            // Only UpdateAdaptPos reads this flag, so changing it does not move the camera until
            // that method runs again.
            set
            {
                if (m_IsAdaptCamera == value)
                {
                    return;
                }
                m_IsAdaptCamera = value;
            }
            get { return m_IsAdaptCamera; }
        }
        public bool cameraActive
        {
            get
            {
                return m_CameraActive;
            }

            // The main visibility switch. It toggles the camera and the light, shows the texture
            // on the image or clears it, and moves the scene root in or out. An unchanged value
            // returns before any of this.
            set
            {
                if (m_CameraActive == value)
                {
                    return;
                }
                m_CameraActive = value;
                if (m_Camera != null)
                {
                    // When there is no target texture yet, the texture is built on activation. In
                    // real-scene mode the camera's target stays null, so every activation goes
                    // through UpdateRenderTexture again.
                    if (m_Camera.targetTexture == null && m_CameraActive)
                    {
                        UpdateRenderTexture();
                    }
                    m_Camera.SetActive(m_CameraActive);
                }

                if (m_MainLight)
                {
                    m_MainLight.enabled = m_CameraActive;
                }

                // The texture is shown only while the stage is active, and is cleared from the
                // image when it is inactive.
                if (m_RawImage && m_RenderTexture)
                {
                    m_RawImage.texture = m_CameraActive ? m_RenderTexture : null;

                    // The transparent-background material is fetched once by name, cached in
                    // rawImageMat and reused on later activations.
                    if (this.isTransparentBg)
                    {
                        if (rawImageMat == null)
                        {
                            rawImageMat = XShader.GetMaterial("GUIAvatarSoft");
                        }

                        m_RawImage.material = rawImageMat;
                    }
                    // Alpha is set to 0 first and raised to 1 only when active with a scene
                    // present, so a stage that is active but has no scene stays invisible.
                    var color = m_RawImage.color;
                    color.a = 0f;
                    m_RawImage.color = color;


                    if (m_CameraActive && m_SceneGameObject)
                    {
                        color.a = 1f;
                        m_RawImage.color = color;
                    }
                }

                // SceneRoot is a child of this instance, so an inactive stage's scene is moved
                // 10000 units along local X away from its slot, and it returns to the origin of
                // the slot on activation.
                if (m_SceneRoot)
                {
                    if (value)
                    {
                        m_SceneRoot.localPosition = Vector3.zero;
                    }
                    else
                    {
                        m_SceneRoot.localPosition = new Vector3(10000, 0f, 0f);
                    }
                }
            }
        }

        public bool cameraActiveEx
        {
            get
            {
                return m_CameraActiveEx;
            }

            // Toggles only the camera and the light. It does not touch the render texture, the raw
            // image or the scene root, and it does not update m_CameraActive, so the two flags can
            // differ; each setter compares only against its own flag.
            set
            {
                if (m_CameraActiveEx == value)
                {
                    return;
                }
                m_CameraActiveEx = value;
                if (m_Camera != null)
                {
                    m_Camera.SetActive(m_CameraActiveEx);
                }

                if (m_MainLight)
                {
                    m_MainLight.enabled = m_CameraActiveEx;
                }


            }

        }
        /// <summary>
        /// Invoked after every successful load. It is also invoked when sceneAssetName is set to
        /// the name that is already loaded.
        /// </summary>
        public UnityAction onSceneLoadFinish{ get; set;}

        public Vector3 lightDirAngles
        {
            // The assigned value survives only while there is no camera. With a camera,
            // UpdateAvatarCustomLight overwrites m_LightDirAngles with angles computed from
            // avatarLightDir and the camera's orientation.
            set
            {
                m_LightDirAngles = value;
                UpdateAvatarCustomLight();
            }
            get
            {
                return m_LightDirAngles;
            }
        }

        private Vector3 m_LightDirAngles = Vector3.zero;

        /// <summary>
        /// Passed to SetCameraLocalOffset each time a scene's camera is wired up.
        /// </summary>
        public Vector3 cameraOffect = Vector3.zero;
        public Vector3 cameraOldPosition = Vector3.zero;
        public string uiCfgName = string.Empty;
        /// <summary>
        /// Euler angles in degrees that UpdateAvatarCustomLight turns into the main light
        /// direction; the default (1,1,1) is a turn of one degree on each axis.
        /// </summary>
        public Vector3 avatarLightDir = Vector3.one;

        /// <summary>
        /// 模型的阴影开关
        /// </summary>
        public bool isShadows
        {
            get
            {
                return m_IsShadows;
            }

            // Maps the flag to soft shadows or no shadows on the main light. Without a light the
            // value is only stored and applied at the next scene load; Clear resets the field to
            // true without touching any light.
            set
            {
                if (value == m_IsShadows) { return; }
                m_IsShadows = value;
                if (m_MainLight)
                {
                    m_MainLight.shadows = m_IsShadows ? LightShadows.Soft : LightShadows.None;
                }
            }
        }

        /// <summary>
        /// Whole seconds that raycasts on the raw image stay blocked after it is bound; zero or a
        /// negative value, including the default -1, turns the block off.
        /// </summary>
        private int m_DelayRotateSecond = -1;
        public int DelayRotateSecond
        {
            get
            {
                return m_DelayRotateSecond;
            }
            set
            {
                m_DelayRotateSecond = value;
            }

        }
        /// <summary>
        /// Receives the avatar index and part type reported by any pure avatar of this stage,
        /// through PureAvatarLoadDone.
        /// </summary>
        public UnityAction<int, int> onAvatarPartLoadDone { get; set; }
        public UnityAction onSpringBoneLoadDone { get; set; }
        /// <summary>
        /// These three flags are read only while a scene is being set up (UpdateWater and
        /// allowHDR), so a later change needs a reload or a direct UpdateWater call; Clear restores
        /// true, false and true.
        /// </summary>
        public bool useWater = true;
        public bool useMirror = false;
        public bool useHdr = true;
        private Transform m_Transform;
        private Transform m_SceneRoot;
        /// <summary>
        /// BoundsObject on the scene root; ReCalcAvatarBounds uses its width to space the stages.
        /// </summary>
        private BoundsObject m_Bounds;
        private Camera m_Camera;
        private UnityEngine.Rendering.PostProcessing.PostProcessLayer m_PostProcessLayer;
        private UnityEngine.Rendering.PostProcessing.PostProcessVolume m_PostProcessVolume;
        /// <summary>
        /// Read at scene setup for the post-process alpha format, at texture creation for ARGB32,
        /// and on activation for the soft material.
        /// </summary>
        public bool isTransparentBg = false;
        private XGUIAvatar.BloomParameter m_BloomParameter;
        private int m_ActiveBloomPlusState = -1;
        private XTouchRotTarget m_XTouchRotTarget;
        private RawImage m_RawImage;
        private RenderTextureDescriptor m_TexDescriptor;
        private RenderTexture m_RenderTexture;
        private Sprite m_BackgroundSprite;
        private Material rawImageMat;
        private XImage m_BackgroundXImage;
        private bool m_IsAdaptCamera = true;
        private bool m_CameraActive = false;
        private bool m_CameraActiveEx = false;
        /// <summary>
        /// A 180-degree rotation about Y. Applied to a direction it negates x and z and keeps y.
        /// </summary>
        static Matrix4x4 s_ArtLightEnv = Matrix4x4.Rotate(Quaternion.Euler(0.0f, 180.0f, 0.0f));
        private Light m_MainLight;
        // Avatar太阳朝向
        public static Vector3 lightDirction = new Vector3(32.81f, 52.0f, 32.02f);
        private bool m_IsShadows = true;
        private SpriteRenderer m_BackgroundSpriteRenderer;
        
        /// <summary>
        /// Multiplier from the raw image rect to texture pixels: a 400x300 rect with scale 2 gives
        /// an 800x600 texture.
        /// </summary>
        public int textureScaleBar = 1;

        private bool mbAwake = false;
        /// <summary>
        /// When true, the camera draws straight to the screen at depth 1 instead of into a texture
        /// at depth 2, and GetRenderTexture builds no new texture.
        /// </summary>
        public bool isRealScene = false;
        /// <summary>
        /// Field of view captured at scene setup; ClearCamera restores it so changes made while the
        /// scene was shown do not carry over to the next scene.
        /// </summary>
        private float m_FieldOfView;

        /// <summary>
        /// One-time setup guarded by mbAwake: caches the transform, creates the SceneRoot child
        /// that scenes are parented to, and sets default BloomPlus values. It must run before any
        /// scene load, because the load coroutine needs m_SceneRoot.
        /// </summary>
        void mAwake()
        {
            if (mbAwake == true)
                return;
            mbAwake = true;

            m_Transform = transform;
            m_SceneRoot = new GameObject("SceneRoot").transform;
            m_SceneRoot.SetParentOEx(m_Transform);

            m_BloomParameter = new XGUIAvatar.BloomParameter()
            {
                bloomIntensity = 0.4f,
                bloomThreshold = 0.7f,
                bloomBlurIterations = 2,
                sepBlurSpread = 2.5f
            };

            // The whole stage, and with it every scene under SceneRoot, is turned 180 degrees
            // about Y.
            m_Transform.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
        }

        /// <summary>
        /// Captures the camera's starting local pose on enable, but only for slots still holding
        /// the (-1,-1,-1) marker, so an already captured pose is kept.
        /// </summary>
        void OnEnable()
        {
            if (m_SceneGameObject != null)
            {
                Transform cameraTransform = m_SceneGameObject.transform.Find("Camera");
                if (cameraTransform != null)
                {
                    if (this.orginalCameraPos == -Vector3.one)
                    {
                        this.orginalCameraPos = cameraTransform.localPosition;
                    }

                    if (this.orginalCameraAngel == -Vector3.one)
                    {
                        this.orginalCameraAngel = cameraTransform.localEulerAngles;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the captured pose only while a scene exists, so the next OnEnable records the
        /// camera pose as it is then.
        /// </summary>
        void OnDisable()
        {
            if (m_SceneGameObject != null)
            {
                this.orginalCameraPos.Set(-1, -1, -1);
                this.orginalCameraAngel.Set(-1, -1, -1);
            }
        }

        /// <summary>
        /// Needs a loaded scene with a camera; with m_Camera null this throws a
        /// NullReferenceException.
        /// </summary>
        public void SetCameraType(int value)
        {
            var type = (ECameraType) value;
            m_Camera.orthographic = type == ECameraType.Orthographic ? true : false;
        }

        public void SetSpringBoneLoadDone(UnityAction func)
        {
            onSpringBoneLoadDone = func;
        }

        /// <summary>
        /// Wires a freshly placed scene: bounds, camera, shadow light, background renderer, bloom
        /// and water. It then refreshes the light direction, the stage layout, the render texture,
        /// the background and the adapt offset, in that order, because the later steps read the
        /// camera and bounds set here.
        /// </summary>
        private void OnSceneLoadComplete()
        {
            if (m_SceneRoot != null)
            {
                // A scene without a BoundsObject is logged, moved to the origin and given one, so
                // the layout in ReCalcAvatarBounds always has bounds to read.
                m_Bounds = m_SceneGameObject.GetComponent<BoundsObject>();
                if (m_Bounds == null)
                {
                    XLogger.ERROR(string.Format("XGUIAvatar::OnSceneLoadComplete  BoundsObject is null  展示包围盒是空的！"));
                    m_SceneGameObject.transform.position = Vector3.zero;
                    m_Bounds = m_SceneGameObject.AddComponent<BoundsObject>();
                    m_SceneGameObject.transform.localPosition = Vector3.zero;
                }

                // The camera must be a child named Camera; without one, the error is logged and
                // every camera-dependent step below and in the refresh calls is skipped.
                m_Camera = m_SceneGameObject.transform.FindComponent(typeof(Camera), "Camera") as Camera;
                if (m_Camera == null)
                {
                    XLogger.ERROR(string.Format("XGUIAvatar::OnSceneLoadComplete  Camera is null  展示相机是空的！"));
                }
                else
                {
                    SetCameraLocalOffset(cameraOffect);
                    // Untagging keeps this camera from being returned as Camera.main.
                    m_Camera.tag = "Untagged";
                    m_Camera.useOcclusionCulling = false;
                    m_Camera.allowHDR = useHdr;
                    
                    m_Camera.TryGetComponent<CameraNotFog>();
                    // The camera starts in whatever state cameraActive already holds, so a stage
                    // activated before its scene arrived renders at once.
                    m_Camera.SetActive(m_CameraActive);
                    
                    m_Camera.TryGetComponent<CameraRendererAmbient>();

                    m_PostProcessLayer = m_Camera.gameObject.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
                    m_PostProcessVolume = m_Camera.gameObject.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
                    if (m_PostProcessLayer)
                    {
                        // The post-process layer is told to keep alpha when the background is
                        // transparent, matching the ARGB32 texture built in GetRenderTexture.
                        m_PostProcessLayer.FormatNeedAlpha = isTransparentBg;
                    }
                    m_FieldOfView = m_Camera.fieldOfView;
                }

                // Uses the scene's ShadowsLight child, or creates one under the scene rotated by
                // the static lightDirction.
                var lightTransform = m_SceneGameObject.transform.Find("ShadowsLight");
                if (lightTransform == null)
                {
                    GameObject newGo = new GameObject("ShadowsLight",typeof(Light));
                    newGo.transform.SetParentOEx(m_SceneGameObject.transform);
                    newGo.transform.localRotation = Quaternion.Euler(lightDirction);
                    var fggo = newGo.GetComponent<Light>().color;
                    lightTransform = newGo.transform;
                }
                if (lightTransform)
                {
                    // The light becomes the stage's main light, is forced to directional, and
                    // lights only the ShadowsCast layer.
                    Light ligth = lightTransform.TryGetComponent<Light>();
                    m_MainLight = ligth;
                    ligth.type = LightType.Directional;
                    ligth.cullingMask = 1 << LayerMask.NameToLayer("ShadowsCast");

                    // The shadow direction defaults to the light's world angles; a ShadowsDir
                    // child in the scene, if present, overrides them.
                    Vector3 localAngles = lightTransform.eulerAngles;
                    if (ligth)
                    {
                        XProjShadow.gui.SetLight(ligth);

                        ligth.shadows = m_IsShadows ? LightShadows.Soft : LightShadows.None;
                    }

                    Transform dirTransform = m_SceneGameObject.transform.Find("ShadowsDir");
                    if (dirTransform)
                    {
                        localAngles = dirTransform.eulerAngles;
                    }

                    XProjShadow.gui.SetDiraction(localAngles);


                }

                // An optional BackgroundRenderer child provides the SpriteRenderer that
                // UpdateBackgroundSprite fills.
                var bgTransform = m_SceneGameObject.transform.Find("BackgroundRenderer");
                if (bgTransform)
                {
                    m_BackgroundSpriteRenderer = bgTransform.GetComponent<SpriteRenderer>();
                }

                // These run only when a scene is present; UpdateWater also moves the whole scene
                // onto the UIModel layer.
                UpdateUIBloomQuality();
                UpdateWater();
                UpdateShadowPlanePos();
            }

            // ReCalcAvatarBounds runs after this stage gained its bounds, so every stage is
            // repositioned, including this one.
            UpdateAvatarCustomLight();
            ReCalcAvatarBounds();
            this.UpdateRenderTexture();
            this.UpdateBackgroundSprite();

            this.UpdateAdaptPos();
        }

        /// <summary>
        /// Runs only with an active camera and both adapt flags on. The change is relative: each
        /// call adds another 100 to the far clip plane and moves the camera again by (0.07, 0,
        /// -2.63), so a far plane of 50 becomes 150 after one call and 250 after two.
        /// OnSceneLoadComplete calls it once per load.
        /// </summary>
        public void UpdateAdaptPos()
        {
            if (m_Camera != null && m_CameraActive)
            {
                
                if (UIAdpat.IsCanAdpScale &&m_IsAdaptCamera)
                {
                    m_Camera.farClipPlane += 100f;
                    m_Camera.transform.localPosition += new Vector3(0.07f, 0f, -2.63f);
                }
            }
        }

        /// <summary>
        /// Looks up the camera child by name, takes its BloomQuality component and pushes the UI
        /// flag, both bloom switches and the BloomPlus parameters into it. It does nothing until a
        /// scene is loaded.
        /// </summary>
        public void UpdateUIBloomQuality()
        {
            if (m_SceneGameObject)
            {
                Transform cameraTransform = m_SceneGameObject.transform.Find("Camera");
                GameObject cameraGameObject = cameraTransform ? cameraTransform.gameObject : null;
                if (cameraGameObject)
                {
                    BloomQuality bloomQuality = cameraGameObject.TryGetComponent<BloomQuality>();
                    bloomQuality.isUI = true;
                    bloomQuality.bloomActive = m_ActiveBloomQuality;
                    bloomQuality.bloomPlusState = m_ActiveBloomPlusState;

                    if (bloomQuality.bloomPlus)
                    {
                        bloomQuality.bloomPlus.bloomIntensity = bloomParameter.bloomIntensity;
                        bloomQuality.bloomPlus.bloomThreshold = bloomParameter.bloomThreshold;
                        bloomQuality.bloomPlus.bloomBlurIterations = bloomParameter.bloomBlurIterations;
                        bloomQuality.bloomPlus.sepBlurSpread = bloomParameter.sepBlurSpread;
                    }

                    // The standard bloom always gets fixed values here, whatever bloomParameter
                    // holds.
                    if (bloomQuality.bloom)
                    {
                        bloomQuality.bloom.threshold = 0.5f;
                        bloomQuality.bloom.intensity = 0.2f;
                        bloomQuality.bloom.blurSize = 1f;
                        bloomQuality.bloom.blurIterations = 1;
                        bloomQuality.bloom.tonemapping.Set(1f, 1f, 0.33f);
                    }
                }
            }
        }

        /// <summary>
        /// Reads m_SceneGameObject without a null check, so it needs a loaded scene. The whole
        /// scene is moved to the UIModel layer recursively, then only the water's own object goes
        /// back to Water, so reflection and refraction see UIModel and ShadowsCast objects.
        /// </summary>
        public void UpdateWater()
        {
            UnityStandardAssets.Water.Water water = m_SceneGameObject.GetComponentInChildren<UnityStandardAssets.Water.Water>();
            UnityExtension.SetLayer(m_SceneGameObject.transform, "UIModel", true);

            if (water)
            {
                water.enabled = useWater;
                water.disableFog = true;
                UnityExtension.SetLayer(water.transform, "Water", false);
                water.reflectLayers = LayerMask.GetMask(new string[] { "UIModel", "ShadowsCast" });
                water.refractLayers = water.reflectLayers;

                // Quality settings are refreshed for this water every time the method runs.
                UIWaterQuality quality = water.TryGetComponent<UIWaterQuality>();
                quality.water = water;
                quality.RefreshQuality();
            }

            // The mirror on the ShadowPlane child follows useMirror; the child is expected to
            // carry a MirrorReflection component.
            var shadowPlane = m_SceneGameObject.transform.Find("ShadowPlane");
            if (shadowPlane)
            {
                var mirrorReflection = shadowPlane.GetComponent<MirrorReflection>();
                mirrorReflection.enabled = useMirror;
            }
        }

        void UpdateShadowPlanePos()
        {
        }


        /// <summary>
        /// Turns avatarLightDir into a forward vector, mirrors it through s_ArtLightEnv, and
        /// rotates it into world space with the camera. Example: (0,0,0) gives forward (0,0,1),
        /// mirrored to (0,0,-1), so the light faces back toward the camera. The resulting angles
        /// are stored and every pure avatar is refreshed.
        /// </summary>
        public void UpdateAvatarCustomLight()
        {
            if (m_Camera)
            {
                var rot = s_ArtLightEnv.MultiplyVector(Quaternion.Euler(avatarLightDir) * Vector3.forward);
                var q = Quaternion.LookRotation(m_Camera.transform.TransformVector(rot));
                if (m_MainLight)
                {
                    m_MainLight.transform.rotation = q;
                }

                var ea = q.eulerAngles;
                m_LightDirAngles = ea;
                SetAllAvatarLightDirAngles();
            }
        }

        /// <summary>
        /// Rebuilds the output for the raw image's current rect size, truncated to whole pixels
        /// (399.7 becomes 399). The camera is first detached and disabled, then the texture is
        /// fetched or rebuilt and rebound, and the camera and light are switched back on according
        /// to cameraActive.
        /// </summary>
        private void UpdateRenderTexture()
        {
            if (m_RawImage == null)
                return;
            var size = m_RawImage.rectTransform.rect.size;
            ClearCamera();
            GetRenderTexture((int)size.x, (int)size.y);
            if (m_Camera != null)
            {
                // Real-scene mode draws to the screen at depth 1; otherwise the camera draws into
                // the texture at depth 2.
                if (isRealScene)
                {
                    m_Camera.targetTexture = null;
                    m_Camera.depth = 1f;
                }
                else
                {
                    m_Camera.targetTexture = m_RenderTexture;
                    m_Camera.depth = 2f;
                }

                m_Camera.SetActive(m_CameraActive);
            }

            if (m_MainLight)
            {
                m_MainLight.enabled = m_CameraActive;
            }
            // The texture is assigned here even while the stage is inactive, unlike in the
            // cameraActive setter.
            m_RawImage.texture = m_RenderTexture;
            // Alpha is raised only from exactly 0 and only with a scene loaded, which is the point
            // where a newly bound image becomes visible.
            if (m_SceneGameObject != null && m_RawImage.color.a == 0f)
            {
                var color = m_RawImage.color;
                color.a = 1f;
                m_RawImage.color = color;
            }

            if (m_DelayRotateSecond > 0)
            {
                m_RawImage.raycastTarget = false;
                StartCoroutine(DelayRotate());
            }
        }

        /// <summary>
        /// Waits the whole-second delay and then re-enables raycasts on whatever image is bound at
        /// that moment. Each call starts its own coroutine, and Clear or OnDestroy stops all of
        /// them.
        /// </summary>
        private IEnumerator DelayRotate()
        {
            yield return new WaitForSeconds(m_DelayRotateSecond);
            m_RawImage.raycastTarget = true;
        }

        /// <summary>
        /// Fills the scene's background SpriteRenderer, preferring the XImage's sprite; without a
        /// renderer it does nothing.
        /// </summary>
        private void UpdateBackgroundSprite()
        {
            if (!m_BackgroundSpriteRenderer)
            {
                return;
            }

            if (m_BackgroundXImage)
            {
                m_BackgroundSpriteRenderer.sprite = m_BackgroundXImage.sprite;
                // Replaces any existing onComplete on the XImage so the renderer is updated again
                // when the image completes; ClearScene(true) removes the callback.
                m_BackgroundXImage.onComplete = () =>
                {
                    m_BackgroundSpriteRenderer.sprite = m_BackgroundXImage.sprite;
                };
            }
            else
            {
                m_BackgroundSpriteRenderer.sprite = this.backgroundSprite;
            }
        }


        /// <summary>
        /// A zero width or height releases the current texture and returns null. A size mismatch
        /// releases it so that a new one is built. A new texture is made from texDescriptor with no
        /// mipmaps, 16-bit depth and no MSAA. Example: 512x256 with scale 1 and a transparent
        /// background gives a 512x256 ARGB32 texture.
        /// </summary>
        RenderTexture GetRenderTexture(int width, int height)
        {
            if (width == 0 || height == 0)
            {
                if (m_RenderTexture != null)
                {
                    if (m_Camera)
                    {
                        // The camera is detached before the texture is destroyed, so it is not
                        // left targeting a destroyed texture.
                        m_Camera.targetTexture = null;
                    }
                    GameObject.Destroy(m_RenderTexture);
                    m_RenderTexture = null;
                }
                return null;
            }

            if (m_RenderTexture != null)
            {
                if (m_RenderTexture.width != width || m_RenderTexture.height != height)
                {
                    if (m_Camera)
                    {
                        m_Camera.targetTexture = null;
                    }

                    GameObject.Destroy(m_RenderTexture);
                    m_RenderTexture = null;
                }
            }

            if (m_RenderTexture == null)
            {
                // In real-scene mode no texture is made, and null is returned.
                if (isRealScene)
                {
                    return null;
                }
                RenderTextureDescriptor descriptor = this.texDescriptor;

                descriptor.width = width * textureScaleBar;
                descriptor.height = height * textureScaleBar;
               

                if (this.isTransparentBg)
                {
                    descriptor.colorFormat = RenderTextureFormat.ARGB32;
                }

                descriptor.useMipMap = false;
                descriptor.autoGenerateMips = false;
                descriptor.depthBufferBits = 16;
                descriptor.msaaSamples = 1;
                m_RenderTexture = RenderTexture.GetTemporary(descriptor);

                m_RenderTexture.name = "XGUIMultiAvatar1";
            }

            return m_RenderTexture;
        }

        /// <summary>
        /// Plays a camera curve after restoring the camera to its captured original pose, or
        /// captures that pose if none is stored yet, so repeated calls all start from the same
        /// pose. CurveMotion is configured for a D3 curve with rotation enabled and a reset on
        /// disable, then loaded with the curve id, direction and total time.
        /// </summary>
        public void UpdateCameraCurveMotion(int curveId, bool isBack, float time)
        {
            if (m_SceneGameObject)
            {
                Transform cameraTransform = m_SceneGameObject.transform.Find("Camera");
                if (cameraTransform == null)
                {
                    return;
                }

                if (this.orginalCameraPos == -Vector3.one)
                {
                    this.orginalCameraPos = cameraTransform.localPosition;
                }
                else
                {
                    cameraTransform.localPosition = this.orginalCameraPos;
                }

                if (this.orginalCameraAngel == -Vector3.one)
                {
                    this.orginalCameraAngel = cameraTransform.localEulerAngles;
                }
                else
                {
                    cameraTransform.localEulerAngles = this.orginalCameraAngel;
                }

                GameObject cameraGameObject = cameraTransform ? cameraTransform.gameObject : null;
                if (cameraGameObject)
                {
                    var cameraMotion = cameraGameObject.TryGetComponent<CurveMotion>();
                    cameraMotion.curveType = CurveMotion.CurveType.D3;
                    cameraMotion.isResetPosWhenDisable = true;
                    cameraMotion.enableRotate = true;
                    cameraMotion.SetSportData(curveId);
                    cameraMotion.isBack = isBack;
                    cameraMotion.totalTime = time;
                    cameraMotion.Play();
                }
            }
        }

        #region Scene
        /// <summary>
        /// Resets the stage for reuse: releases the texture, returns the scene to the pool while
        /// forgetting its name and background, releases every pure avatar, stops coroutines such as
        /// pending loads, and restores the scene flags. cameraActive, the bound raw image and the
        /// bloom settings are left as they were.
        /// </summary>
        private void Clear()
        {
            GetRenderTexture(0, 0);
            ClearScene(true);
            ReleaseAllAvatar();
            StopAllCoroutines();
            isRealScene = false;
            m_IsShadows = true;
            useWater = true;
            useMirror = false;
            useHdr = true;
            orginalCameraPos.Set(-1, -1, -1);
            orginalCameraAngel.Set(-1, -1, -1);
        }

        /// <summary>
        /// Drops the external callbacks and clears the awake guard so that nothing calls back into
        /// a destroyed stage.
        /// </summary>
        void OnDestroy()
        {
            mbAwake = false;
            onSceneLoadFinish = null;
            onAvatarPartLoadDone = null;
            onSpringBoneLoadDone = null;
            StopAllCoroutines();
        }
        #endregion 
        #region Avatar
        /// <summary>
        /// Pure avatars keyed by the caller's index; GetPureAvatar creates entries on demand and
        /// ReleaseAllAvatar empties the dictionary.
        /// </summary>
        private Dictionary<int, XGUIPureAvatar> m_avatarDic = new Dictionary<int, XGUIPureAvatar>();
        /// <summary>
        /// index is a position in the dictionary's values list, in enumeration order, not a key.
        /// Only an empty dictionary is guarded; an index past the end throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetAvatarIdxByIndex(int index, int value)
        {
            List<XGUIPureAvatar> avaroList = m_avatarDic.Values.ToList();
            if (avaroList.Count>0)
            {
                avaroList[index].m_index = value;
            }
        }

        /// <summary>
        /// Forwarded from every pure avatar's part-load callback to onAvatarPartLoadDone, when one
        /// is set.
        /// </summary>
        public void PureAvatarLoadDone(int index, int partType)
        {
            if (onAvatarPartLoadDone != null)
            {
                onAvatarPartLoadDone(index, partType);
            }
        }

        public void SpringBoneLoadDone()
        {
            if (onSpringBoneLoadDone != null)
            {
                onSpringBoneLoadDone();
            }
        }

        /// <summary>
        /// Scratch field shared by the lookups below; after any call it holds the last avatar
        /// touched.
        /// </summary>
        private XGUIPureAvatar tempPureAvatar;

        /// <summary>
        /// Returns the avatar at this key, creating it under this stage's transform and wiring its
        /// back-reference and load callbacks on first use. Methods that go through here create
        /// missing avatars; methods that use TryGetValue directly do nothing for unknown keys.
        /// </summary>
        public XGUIPureAvatar GetPureAvatar(int index = 0)
        {
            if (!m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar = XGUIPureAvatar.Get(m_Transform, index);
                tempPureAvatar.xGUIMultiAvatar = this;
                tempPureAvatar.onPartLoadDone = PureAvatarLoadDone;
                tempPureAvatar.onSpringBoneLoadDone = SpringBoneLoadDone;
                m_avatarDic.Add(index, tempPureAvatar);
            }

            return tempPureAvatar;
        }

        public void SetPureAvatarInfo(XGUIAvatar.AvatarPartInfo partInfo, int index = 0)
        {
            tempPureAvatar = GetPureAvatar(index);
            tempPureAvatar.SetAvatarInfo(partInfo);
        }

        /// <summary>
        /// An unknown index returns false without creating an avatar.
        /// </summary>
        public bool GetAvatarCombination(int index)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                return tempPureAvatar.iscombination;
            }

            return false;
        }

        public void SetAvatarCombination(int index, bool iscombination)
        {
            tempPureAvatar = GetPureAvatar(index);
            tempPureAvatar.iscombination = iscombination;
        }

        /// <summary>
        /// Affects only avatars that already exist; avatars created later keep their own setting.
        /// </summary>
        public void DisableAvatarSpringBone()
        {
            foreach (var p in m_avatarDic)
            {
                p.Value.isUseSpring = false;
            }
        }

        public void SetAvatarTransform(int index, Vector3 pos, Vector3 rot, Vector3 scale)
        {
            tempPureAvatar = GetPureAvatar(index);
            tempPureAvatar.SetTransform(pos, rot, scale);
        }

        public void SetAvatarUiBoneName(int index, string boneName)
        {
            tempPureAvatar = GetPureAvatar(index);
            tempPureAvatar.uiBoneName = boneName;
        }

        public void SetAvatarSpeciallyUiBoneName(int index, string boneName)
        {
            tempPureAvatar = GetPureAvatar(index);
            tempPureAvatar.uiSpeciallyBoneName = boneName;
        }

        /// <summary>
        /// The drag component on ts becomes both this stage's touch target and the avatar's,
        /// replacing the one taken from the raw image; a null ts throws.
        /// </summary>
        public void SetAvatarDragTarget(Transform ts, int index = 0)
        {
            tempPureAvatar = GetPureAvatar(index);
            m_XTouchRotTarget = ts.TryGetComponent<XTouchRotTarget>();
            tempPureAvatar.xTouchRotTarget = m_XTouchRotTarget;
        }

        /// <summary>
        /// Each avatar recomputes its own light; UpdateAvatarCustomLight calls this after storing
        /// the new angles.
        /// </summary>
        public void SetAllAvatarLightDirAngles()
        {
            foreach (var p in m_avatarDic)
            {
                p.Value.UpdateAvatarCustomLight();
            }
        }

        public void SetAllAvatarPartEffectVisible(int partType, bool visible)
        {
            foreach (var p in m_avatarDic)
            {
                p.Value.xAvatar.SetPartEffectVisible(partType, visible);
            }
        }

        /// <summary>
        /// Like the other per-index methods below, this does nothing when no avatar exists at the
        /// index.
        /// </summary>
        public void SetAvatarPartEffectVisible(int index, int partType, bool visible)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.xAvatar.SetPartEffectVisible(partType, visible);
            }
        }

        public void SetAvatarMulityColors(int index, uint colorNum1, uint colorNum2, uint colorNum3)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.SetMulityColors(colorNum1, colorNum2, colorNum3);
            }
        }

        public void SetAvatarHairColors(int index, uint colorNum)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.SetHairColor(colorNum);
            }
        }

        public void SetAvatarSaturation(int index, int saturation)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.SetSaturation((saturation));
            }
        }

        /// <summary>
        /// The queue string is passed on with a fixed second argument of 1.
        /// </summary>
        public void SetAvatarPlayQueue(int index, string str)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.Anim_PlayQueue(str, 1);
            }
        }

        /// <summary>
        /// Only stores the finish-animation info on the avatar; the integer type is cast to
        /// AnimParamType without a range check.
        /// </summary>
        public void SetAvatarPlayAnimMixture(int index, int type, int trigger, int integer, int value)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.finishAnimInfo = new XGUIPureAvatar.BodyFinishAnimInfo()
                {
                    type = (XGUIPureAvatar.AnimParamType)type,
                    trigger = trigger,
                    integer = integer,
                    value = value,
                };
            }
        }

        public void SetAvatarAnimTrigger(int index, int id, int tag)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.Anim_SetTrigger(id, tag);
            }
        }

        public void SetAvatarAnimFloat(int index, int id, float value, int tag)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.Anim_SetFloat(id, value, tag);
            }
        }

        public void SetAvatarAnimInteger(int index, int id, int value, int tag)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.Anim_SetInteger(id, value, tag);
            }
        }

        public void SetAvatarAnimTriggerInteger(int index, int trigger, int integer, int integerValue, int tag)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.Anim_SetTriggerInteger(trigger, integer, integerValue, tag);
            }
        }

        public void SetAvatarAnimTriggerFloat(int index, int trigger, int integer, float floatValue, int tag)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.Anim_SetTriggerFloat(trigger, integer, floatValue, tag);
            }
        }

        public void SetAvatarPartScale(int index, int partType, float scaleX, float scaleY, float scaleZ)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.SetPartScale(partType, new Vector3(scaleX, scaleY, scaleZ));
            }
        }

        public void SetAvatarPartFadeIn(int index, int partType)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.xAvatar.SetAvatarPartFadeIn(partType);
            }
        }

        public void SetFresnel(int index, bool isOn, uint fresnelColor, float fresnelPower, float fresnelWidth)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.SetFresnel(isOn, fresnelColor, fresnelPower, fresnelWidth);
            }
        }

        /// <summary>
        /// Empties the avatar but keeps its dictionary entry, so the same index can be reused
        /// without creating a new avatar.
        /// </summary>
        public void ClearAvatar(int index)
        {
            if (m_avatarDic.TryGetValue(index, out tempPureAvatar))
            {
                tempPureAvatar.ClearAvatar();
            }
        }

        public void ClearAllAvatar()
        {
            foreach (var p in m_avatarDic)
            {
                p.Value.ClearAvatar();
            }
        }

        /// <summary>
        /// Returns each avatar through XGUIPureAvatar.Release, then empties the dictionary so later
        /// calls create new avatars.
        /// </summary>
        public void ReleaseAllAvatar()
        {
            foreach (var p in m_avatarDic)
            {
                XGUIPureAvatar.Release(p.Value);
            }
            m_avatarDic.Clear();
        }
        #endregion

        #region Scene
        /// <summary>
        /// m_SceneAssetName is the requested asset; m_CurSceneAssetName names the scene actually
        /// placed and is the pool key used when it is released, so the two differ while a load is
        /// pending.
        /// </summary>
        private GameObject m_SceneGameObject;
        private string m_SceneAssetName;
        private string m_CurSceneAssetName;
        /// <summary>
        /// True from InitAvatarScene until a different name is requested; a failed load leaves it
        /// false.
        /// </summary>
        public bool isSceneLoadComplete;

        public GameObject SceneGameObject
        {
            get { return m_SceneGameObject; }
        }

        public string sceneAssetName
        {
            get
            {
                return m_SceneAssetName;
            }

            // Every assignment resets the captured camera pose. The same name causes no reload; if
            // that load already finished, onSceneLoadFinish fires again. A new name starts a load,
            // and an older pending load quits once it sees the name changed: set "A" then "B"
            // before A finishes, and only B's scene is placed.
            set
            {
                orginalCameraAngel.Set(-1, -1, -1);
                orginalCameraPos.Set(-1, -1, -1);
                if (m_SceneAssetName == value)
                {
                    if (this.isSceneLoadComplete && this.onSceneLoadFinish != null)
                    {
                        onSceneLoadFinish();
                    }
                    return;
                }
                this.isSceneLoadComplete = false;
                m_SceneAssetName = value;
                StartCoroutine(LoadSceneCoroutine(m_SceneAssetName));
            }
        }

        /// <summary>
        /// The pool path places a scene in the same frame; the loader path yields until the asset
        /// is ready and checks again that the name is still current.
        /// </summary>
        private IEnumerator LoadSceneCoroutine(string assetName)
        {
            if (assetName != m_SceneAssetName)
            {
                yield break;
            }
            GameObjectPool pool = GopManager.Instance.TryGet(GopManager.GUIAvatarScene);
            if (pool != null)
            {
                GameObject pooledGameObject = pool.Get(assetName);
                if (pooledGameObject != null)
                {
                    // The previous scene goes back to the pool under its own name before the
                    // pooled one takes its place.
                    ClearScene();
                    pooledGameObject.transform.SetParent(m_SceneRoot);
                    pooledGameObject.SetActive(true);
                    
                    InitAvatarScene(pooledGameObject);
                    if (onSceneLoadFinish != null)
                    {
                        onSceneLoadFinish();
                    }
                    yield break;
                }
            }
            AssetManagement.AssetInternalLoader loader = AssetManagement.AssetUtility.LoadAsset<GameObject>(assetName);
            // A null loader or a load error ends the coroutine with isSceneLoadComplete still
            // false, and no callback fires.
            if (loader == null)
            {
                yield break;
            }
            yield return loader;
            if (assetName != m_SceneAssetName)
            {
                yield break;
            }
            if (!string.IsNullOrEmpty(loader.Error))
            {
                XLogger.WARNING(string.Format("XGUIAvatarExScene::LoadSceneCoroutine {0}", loader.Error));
                yield break;
            }
            // The old scene is cleared only after a successful load, so it stays shown while the
            // replacement loads.
            ClearScene();

            InitAvatarScene(loader.Instantiate<GameObject>(m_SceneRoot));
            if (onSceneLoadFinish != null)
            {
                onSceneLoadFinish();
            }
        }

        /// <summary>
        /// Marks the load complete, records which asset is now placed, activates the scene at the
        /// SceneRoot origin, and runs the full wiring in OnSceneLoadComplete.
        /// </summary>
        private void InitAvatarScene(GameObject go)
        {
            this.isSceneLoadComplete = true;
            m_CurSceneAssetName = m_SceneAssetName;
            m_SceneGameObject = go;
            m_SceneGameObject.SetActive(true);
            m_SceneGameObject.transform.localPosition = Vector3.zero;
            OnSceneLoadComplete();
        }

        /// <summary>
        /// Shows or hides the scene object only; the camera, the light and the texture are left as
        /// they are.
        /// </summary>
        public void SetSceneState(bool active)
        {
            if (m_SceneGameObject)
            {
                m_SceneGameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Detaches and disables the camera and restores the field of view captured at scene setup.
        /// </summary>
        private void ClearCamera()
        {
            if (m_Camera != null)
            {
                m_Camera.targetTexture = null;
                m_Camera.SetActive(false);
                m_Camera.fieldOfView = m_FieldOfView;
            }
        }

        /// <summary>
        /// Drops every reference to the current scene and returns it to the scene pool under the
        /// name it was loaded with. Without a pool the object stays under SceneRoot but is no
        /// longer tracked. With all set, the requested name is also forgotten, so setting the same
        /// name later reloads, and the background sprite and XImage callback are removed.
        /// </summary>
        private void ClearScene(bool all = false)
        {
            m_MainLight = null;

            if (m_BackgroundSpriteRenderer)
            {
                m_BackgroundSpriteRenderer.sprite = null;
            }
            m_BackgroundSpriteRenderer = null;
            m_OnClickAvatar = null;

            ClearCamera();
            m_Camera = null;
            m_Bounds = null;
            if (m_SceneGameObject != null)
            {
                GameObjectPool pool = GopManager.Instance.TryGet(GopManager.GUIAvatarScene);
                if (pool != null && !m_SceneGameObject.Equals(null))
                {
                    pool.Release(m_SceneGameObject, m_CurSceneAssetName);
                }
                m_CurSceneAssetName = null;
            }
            m_SceneGameObject = null;
            if (all)
            {
                m_SceneAssetName = null;
                m_BackgroundSprite = null;
                if (m_BackgroundXImage)
                {
                    m_BackgroundXImage.onComplete = null;
                }
                m_BackgroundXImage = null;
            }
        }
        #endregion

        #region ClickAvatar
        /// <summary>
        /// Receives the name of the transform hit by a click ray; ClearScene resets it to null.
        /// </summary>
        private UnityAction<string> m_OnClickAvatar;

        /// <summary>
        /// The same callback is ignored. The raycast graphic defaults to the raw image. A non-null
        /// callback reuses or adds an XTouchClick on the graphic and routes it to OnClick; a null
        /// callback removes that component. With no graphic and no raw image, only the callback is
        /// stored.
        /// </summary>
        public void SetClickAvatar(UnityAction<string> callback, Graphic raycastGraphic = null)
        {
            if (m_OnClickAvatar == callback)
            {
                return;
            }
            m_OnClickAvatar = callback;
            if (!raycastGraphic)
            {
                raycastGraphic = m_RawImage;
            }
            
            if (m_OnClickAvatar != null && raycastGraphic)
            {
                var clickComponent = raycastGraphic.GetComponent<XTouchClick>();
                if (!clickComponent)
                {
                    clickComponent = raycastGraphic.AddComponent<XTouchClick>();
                }
                clickComponent.onClick = OnClick;
            }
            else
            {
                if (raycastGraphic)
                {
                    raycastGraphic.gameObject.RemoveComponentIfExists<XTouchClick>();
                }
            }
            
        }

        private RaycastHit tempRaycastHit;
        
        /// <summary>
        /// Ignored while the stage is inactive. The pointer is scaled by the whole screen size, not
        /// the raw image rect: a click at (960,540) on 1920x1080 becomes viewport (0.5,0.5), the
        /// centre of this camera's view. The first collider hit passes its transform's name to the
        /// callback.
        /// </summary>
        private void OnClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (!cameraActive)
            {
                return;
            }
            Vector2 pos = eventData.position;
            pos.x = pos.x / Screen.width;
            pos.y = pos.y / Screen.height;
            if (Physics.Raycast(m_Camera.ViewportPointToRay(pos), out tempRaycastHit))
            {
                m_OnClickAvatar(tempRaycastHit.transform.name);
            }
        }

        #endregion
    }
}
