/*
 * Renders a 3D character into a UI RawImage: Get hands out pooled or new avatar roots, and Release
 * clears one and returns it to the pool. Setting sceneAssetName runs LoadSceneCoroutine, which
 * takes the scene prefab from a pool or loads it, and OnSceneLoadComplete then wires up the
 * scene's camera, light, bloom, water, background and render texture. XAvatar reports each loaded
 * part through onPartComplete, which places the avatar at the scene's marker and registers the
 * part's Animator so the Anim_ methods can broadcast parameters filtered by tag bits. All live
 * instances share a static list, and each one is placed at x = -5000, stacked upward by the height
 * of each scene's bounds.
 */
#region Using
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Rendering;
using AssetManagement;
using USpringBone;
using UnityStandardAssets.Water;
using XLua;

#endregion

namespace XGUI
{
    using PelviZa;

    public class XGUIAvatar : MonoBehaviour
    {
        #region Struct
        /// <summary>
        /// Plain data consumed by SetAvatarInfo, which copies it onto the XAvatarPart that
        /// XAvatar.AddPart returns for partType.
        /// </summary>
        [GCOptimize]
        public struct AvatarPartInfo
        {
            /// <summary>
            /// Compared with XAvatar.bodyType to decide whether the body-only asset fields (mesh,
            /// face, hair, hand, leg, armor) are copied.
            /// </summary>
            public int partType;
            /// <summary>
            /// Copied to the part's parentPartType, and attachBoneName to its parentBoneName.
            /// </summary>
            public int attachPartType;
            public string attachBoneName;
            /// <summary>
            /// Becomes part.assetName for every part type, body included.
            /// </summary>
            public string sklAssetName;
            public string meshAssetName;
            public string faceAssetName;
            public string hairAssetName;
            public string handAssetName;
            public string legAssetName;
            public string armorAssetName;//胸甲的贴图文件
            public float scale;
            /// <summary>
            /// Assigned to the part only when non-empty, so an empty value keeps whatever
            /// controller the part already had.
            /// </summary>
            public string animatorController;
            public bool isStaticUI;
        };

        /// <summary>
        /// Values that UpdateUIBloomQuality copies into the camera's BloomQuality.bloomPlus; mAwake
        /// gives the defaults.
        /// </summary>
        [GCOptimize]
        public struct BloomParameter
        {
            public float bloomIntensity;
            public float bloomThreshold;
            public int bloomBlurIterations;
            public float sepBlurSpread;
        }
        #endregion

        //-摄像机动画播放前,摄像机的位置与角度
        private Vector3 orginalCameraPos = new Vector3(-1, -1, -1);
        /// <summary>
        /// Together with orginalCameraPos, (-1,-1,-1) means no camera pose has been captured yet;
        /// OnEnable and UpdateCameraCurveMotion capture only while that holds, and Clear, OnDisable
        /// and the sceneAssetName setter put it back.
        /// </summary>
        private Vector3 orginalCameraAngel = new Vector3(-1, -1, -1);
        /// <summary>
        /// When positive, UpdateRenderTexture and re-assigning the same rawImage turn off the
        /// image's raycasts for this many seconds through DelayRotate; zero or -1 skips the delay.
        /// </summary>
        private int m_DelayRotateSecond = -1;
        /// <summary>
        /// Euler angles that UpdateAvatarCustomLight turns into a light direction relative to the
        /// scene camera.
        /// </summary>
        public Vector3 avatarLightDir = Vector3.one;
        /// <summary>
        /// Read by UpdateWater when a scene finishes loading, so changes apply from the next load;
        /// Clear restores true here and false for useMirror.
        /// </summary>
        public bool useWater = true;
        public bool useMirror = false;
        public string uiCfgName = string.Empty;
        /// <summary>
        /// These three use (-999,-999,-999) on all axes as "unset", and UpdateAvatarTransform then
        /// takes that component from the scene's art avatar marker instead.
        /// </summary>
        private Vector3 m_UIPosistion = new Vector3(-999, -999, -999);
        private Vector3 m_UIRotation = new Vector3(-999, -999, -999);
        private Vector3 m_UIScale = new Vector3(-999, -999, -999);
        /// <summary>
        /// Copied to the camera's allowHDR only in OnSceneLoadComplete, so a later change waits for
        /// the next scene load.
        /// </summary>
        public bool useHdr = true;
		/// <summary>
		/// Every instance returned by Get and not yet taken out by Release; ReCalcAvatarBounds and
		/// ReCalcAvatarNum walk it.
		/// </summary>
		public static System.Collections.Generic.List<XGUIAvatar> s_XGUIAvatars;
        /// <summary>
        /// Parent of all instances; the static constructor creates it and marks it
        /// DontDestroyOnLoad so it outlives scene changes.
        /// </summary>
        private static Transform s_GUIAvatarRoot;
        /// <summary>
        /// When true, UpdateAvatarTransform leaves m_AvatarTs scale alone and UpdateUIBoneTransform
        /// forces the pivot scale to one instead of copying the bone's scale.
        /// </summary>
        public bool iscombination = false;//是否组合装备
        /// <summary>
        /// A pure 180-degree yaw; applied to a direction it flips X and Z, e.g. (0,0,1) becomes
        /// (0,0,-1).
        /// </summary>
        private static Matrix4x4 s_ArtLightEnv;
        /// <summary>
        /// Euler angles given to a ShadowsLight that OnSceneLoadComplete creates when the scene
        /// prefab has none.
        /// </summary>
        public static Vector3 lightDirction;

        static XGUIAvatar()
        {
            s_XGUIAvatars = new List<XGUIAvatar>();
            s_ArtLightEnv = Matrix4x4.Rotate(Quaternion.Euler(0, 180, 0));

            lightDirction = new Vector3(32.81f, 52.00f, 32.02f);        

            // Hash of the Animator integer "move": Anim_PlayStand writes 0, Anim_PlayRun 1 and
            // Anim_PlayRunAdd 2.
            s_move_hash = Animator.StringToHash("move");
            // Static, so shared by all instances: the tag last passed to Anim_PlayRun or
            // Anim_PlayRunAdd, which Anim_RefreshRunAnimSpeed uses to pick whose speed to set.
            s_run_tag = 1;

			GameObject obj = new GameObject("XGUIAvatar");
			s_GUIAvatarRoot = obj.transform;
			GameObject.DontDestroyOnLoad(obj);
        }

        /// <summary>
        /// Both paths parent the object under the shared root, run mAwake and add the instance to
        /// s_XGUIAvatars; no position is assigned here, as ReCalcAvatarBounds places it once a
        /// scene loads.
        /// </summary>
        public static XGUIAvatar Get()
        {
			GameObjectPool gop = GopManager.Instance.TryGet(GopManager.GUIAvatarRoot);
			if (gop != null)
			{
				// A pooled root keeps the SceneRoot, XAvatar and Pivot children built earlier,
				// because mAwake returns at once when mbAwake is already set.
				GameObject obj = gop.Get("root", false);
				if (obj != null)
				{
					obj.SetActive(true);
					obj.transform.SetParent(s_GUIAvatarRoot);

					// Assumes objects in this pool were put there by Release and so still carry an
					// XGUIAvatar.
					XGUIAvatar xAvatar=obj.GetComponent<XGUIAvatar>();
					xAvatar.mAwake();
					s_XGUIAvatars.Add(xAvatar);
					return xAvatar;
				}
			}
			// Fallback when there is no pool or it has no free root; the instance id keeps names
			// distinct.
			GameObject obj2 = new GameObject();
			obj2.transform.SetParent(s_GUIAvatarRoot);
			obj2.name = "UIAvatar-" + obj2.GetInstanceID();
			XGUIAvatar xAvatar2 = obj2.AddComponent<XGUIAvatar>();
			xAvatar2.mAwake();
			s_XGUIAvatars.Add(xAvatar2);
			return xAvatar2;
        }

        /// <summary>
        /// Clear runs whether or not the pool exists; only with a pool is the object handed back,
        /// dropped from s_XGUIAvatars and the remaining avatars repacked.
        /// </summary>
        public static void Release(XGUIAvatar avatar)
        {
			GameObjectPool gop = GopManager.Instance.TryGet(GopManager.GUIAvatarRoot);
			avatar.Clear();
			if (gop != null)
			{
				gop.Release(avatar.gameObject, "root");
                s_XGUIAvatars.Remove(avatar);
                ReCalcAvatarBounds();
			}
        }

        /// <summary>
        /// Stacks every instance with a loaded scene at x = -5000, moving up by its bounds height
        /// plus 50. With heights 10 and 20, the first goes to y 0 and the second to y 60, and a
        /// third would go to y 130.
        /// </summary>
        public static void ReCalcAvatarBounds()
        {
            float offsetX = -5000;
            float offsetY = 0;

            foreach(var avatar in s_XGUIAvatars)
            {
                // Instances without a scene keep their position and take no space in the stack.
                if (avatar.m_SceneGameObject == null)
                    continue;

                avatar.m_Transform.position = new Vector3(offsetX, offsetY, 0);
                // Size comes from the scene's BoundsObject, which OnSceneLoadComplete finds or
                // adds.
                Vector3 size = avatar.m_Bounds.bounds.size;
                offsetY += size.y + 50;
            }
        }

        /// <summary>
        /// Counts instances whose scene Camera, found by FindComponent under the name "Camera", is
        /// active and enabled; instances without a scene are not counted.
        /// </summary>
        public static int ReCalcAvatarNum()
        {
            int num = 0;

            foreach (var avatar in s_XGUIAvatars)
            {
                if (avatar.m_SceneGameObject == null)
                    continue;

                Camera cam = avatar.m_SceneGameObject.transform.FindComponent(typeof(Camera), "Camera") as Camera;
                if (cam && cam.isActiveAndEnabled)
                    num++;
            }

            return num;
        }

        /// <summary>
        /// Raised after either load path finishes, and again when sceneAssetName is set to the
        /// current name after loading is complete.
        /// </summary>
        public UnityAction onSceneLoadFinish { get; set; }
        /// <summary>
        /// Receives the part type once onPartComplete has placed the avatar and registered the
        /// part's Animator; parts that loaded without a transform never raise it.
        /// </summary>
        public UnityAction<int> onPartLoadDone { get; set; }
        /// <summary>
        /// Raised at the end of every UpdateAvatarTransform that gets past its null check.
        /// </summary>
        public UnityAction onPosChange { get; set; }
        /// <summary>
        /// Bone of the body part whose local pose UpdateUIBoneTransform copies to the pivot; while
        /// it is empty that method does nothing, and setting it does not trigger an update by
        /// itself.
        /// </summary>
        public string uiBoneName { get; set; }

        private string m_UISpeciallyBoneName;
        /// <summary>
        /// Tried before uiBoneName; the setter reapplies the pivot pose only on a change, and that
        /// still has no effect while uiBoneName is empty.
        /// </summary>
        public string uiSpeciallyBoneName
        {
            get { return m_UISpeciallyBoneName; }
            set
            {
                if (m_UISpeciallyBoneName == value)
                    return;

                m_UISpeciallyBoneName = value;
                UpdateUIBoneTransform();
            }
        }

        public int DelayRotateSecond
        {
            get { return m_DelayRotateSecond; }
            set { m_DelayRotateSecond = value; }
        }

        private bool m_IsShadows;
        /// <summary>
        /// Changes the scene light at once if one exists; otherwise the value is used when
        /// OnSceneLoadComplete sets up the next light. Clear writes the field directly without
        /// touching any light.
        /// </summary>
        public bool isShadows
        {
            get { return m_IsShadows; }
            set
            {
                if (value == m_IsShadows)
                    return;

                m_IsShadows = value;
                if (m_MainLight)
                {
                    m_MainLight.shadows = m_IsShadows ? LightShadows.Soft : LightShadows.None;
                }
            }
        }


        #region Variable
        //-Renderer/Animation 等主角关键部分
        private BoundsObject m_Bounds;
        /// <summary>
        /// The "XAvatar" child of this instance, placed by UpdateAvatarTransform; the Pivot beneath
        /// it takes the bone pose and carries the XAvatar component.
        /// </summary>
        private Transform m_AvatarTs;
        public Transform avatarTs { get { return m_AvatarTs; } }
        private XAvatar tempAvatar;
        private XAvatar m_XAvatar;
        public XAvatar xAvatar { get { return m_XAvatar; } }
        private Transform m_SceneRoot;
        public Transform sceneRoot { get { return m_SceneRoot; } }
        private Transform m_Transform;
        public Transform CacheTransform { get { return m_Transform; } }
        /// <summary>
        /// Each of these setters reapplies the whole transform at once; SetAvatarTransform sets all
        /// three with a single update.
        /// </summary>
        public Vector3 uiPosistion
        {
            get { return m_UIPosistion; }
            set { m_UIPosistion = value; UpdateAvatarTransform(); }
        }
        public Vector3 uiRotation
        {
            get { return m_UIRotation; }
            set { m_UIRotation = value; UpdateAvatarTransform(); }
        }
        public Vector3 uiScale
        {
            get { return m_UIScale; }
            set { m_UIScale = value; UpdateAvatarTransform(); }
        }

        /// <summary>
        /// Taken from RenderTexture.GetTemporary in GetRenderTexture, sized from the RawImage rect
        /// times textureScaleBar.
        /// </summary>
        private RenderTexture m_RenderTexture;
        public RenderTexture renderTexture { get { return m_RenderTexture; } }

        private Camera m_Camera;
        private RawImage m_RawImage;
        private XTouchRotTarget m_XTouchRotTarget;
        public XTouchRotTarget xTouchRotTarget { get { return m_XTouchRotTarget; } }
        public Camera uiCamera { get { return m_Camera; } }

        private Transform m_ArtAvatarTs;
        /// <summary>
        /// Both flags enable the camera and light, but only cameraActive swaps the RawImage texture
        /// and alpha; whichever setter ran last decides the camera state.
        /// </summary>
        private bool m_CameraActive;
        private bool m_CameraActiveEx;

        private Transform m_PivotTs;

        /// <summary>
        /// Template for GetRenderTexture, which copies it and overwrites only width and height.
        /// </summary>
        public RenderTextureDescriptor texDescriptor
        {
            get { return m_TexDescriptor; }
            set
            {
                m_TexDescriptor = value;
            }
        }
        /// <summary>
        /// The scene's placement marker; assigning a non-null value reapplies the avatar transform
        /// at once, while ClearScene nulls the field directly.
        /// </summary>
        public Transform artAvatarTs
        {
            get { return m_ArtAvatarTs; }
            set
            {
                m_ArtAvatarTs = value;
                if (m_ArtAvatarTs != null)
                {
                    UpdateAvatarTransform();
                }
            }
        }

        private bool m_ActiveBloomQuality = true;
        /// <summary>
        /// Multiplies the RawImage size: a 300x400 rect with a value of 2 asks for a 600x800
        /// texture.
        /// </summary>
        public int textureScaleBar = 1;
        private RenderTextureDescriptor m_TexDescriptor;
        /// <summary>
        /// Every assignment, even of the same value, reruns UpdateUIBloomQuality on the current
        /// scene camera.
        /// </summary>
        public bool activeBloomQuality
        {
            get { return m_ActiveBloomQuality; }
            set
            {
                m_ActiveBloomQuality = value;

                if (m_ActiveBloomQuality != value)
                {
                    m_ActiveBloomQuality = value;
                }
                UpdateUIBloomQuality();
            }
        }

        /// <summary>
        /// The setter only stores; the values reach the camera at the next UpdateUIBloomQuality,
        /// which runs on scene load or when activeBloomQuality is assigned.
        /// </summary>
        private BloomParameter m_BloomParameter;
        public BloomParameter bloomParameter
        {
            get { return m_BloomParameter; }
            set
            {
                m_BloomParameter = value;
            }
        }

        public RawImage rawImage
        {
            get { return m_RawImage; }
            set
            {
                // Re-assigning the same image only restarts the raycast delay and keeps the
                // texture and camera as they are.
                if (m_RawImage == value)
                {
                    if (m_RawImage != null && m_DelayRotateSecond > 0)
                    {
                        m_RawImage.raycastTarget = false;
                        StartCoroutine(DelayRotate());
                    }
                    return;
                }

                // The outgoing image is made transparent and loses the texture before the swap.
                if (m_RawImage != null)
                {
                    Color c = m_RawImage.color;
                    c.a = 0;
                    m_RawImage.color = c;
                    m_RawImage.texture = null;
                }

                m_RawImage = value;
                // The incoming image starts transparent; UpdateRenderTexture or cameraActive later
                // raise alpha to 1 once a scene exists. Any XAlphaFade is turned off and any
                // CanvasGroup set fully opaque, so only this color alpha decides visibility.
                if (m_RawImage)
                {
                    Color c = m_RawImage.color;
                    c.a = 0;
                    m_RawImage.color = c;

                    m_XTouchRotTarget = m_RawImage.GetComponent<XTouchRotTarget>();
                    XAlphaFade alphaFade = m_RawImage.GetComponent<XAlphaFade>();
                    CanvasGroup group = m_RawImage.GetComponent<CanvasGroup>();
                    if (alphaFade)
                    {
                        alphaFade.enabled = false;
                    }
                    if (group)
                    {
                        group.alpha = 1;
                    }

                    // A drag-rotation component is ensured on the image; its target stays null
                    // until UpdateAvatarTransform or SetDragTarget points it at the pivot.
                    if (m_XTouchRotTarget == null)
                    {
                        m_XTouchRotTarget = m_RawImage.gameObject.AddComponent<XTouchRotTarget>();
                    }
                    m_XTouchRotTarget.target = null;
                }
                // Resizes the texture to the new image and reconnects the camera; with a null
                // image it returns at once.
                UpdateRenderTexture();
            }
        }

        public bool cameraActiveEx
        {
            get { return m_CameraActiveEx; }
            set
            {
                // Unlike cameraActive, this leaves the RawImage and the render texture untouched.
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

                // XProjShadow.gui is shared by all instances, so on disable its center is cleared
                // only if it still points at this avatar.
                if (m_CameraActiveEx)
                {
                    XProjShadow.gui.centerTransform = m_AvatarTs;
                }
                else
                {
                    if (XProjShadow.gui.centerTransform == m_AvatarTs)
                    {
                        XProjShadow.gui.centerTransform = null;
                    }
                }
            }
        }
       

        public bool cameraActive
        {
            get { return m_CameraActive; }
            set
            {
                if (m_CameraActive == value)
                {
                    return;
                }

                m_CameraActive = value;

                if (m_Camera != null)
                {
                    // ClearCamera may have dropped the camera's target, so the texture is rebound
                    // before the camera turns on.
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

                // Alpha goes to 0 first and back to 1 only when turning on with a scene loaded, so
                // an active camera without a scene shows an empty image.
                if (m_RawImage && m_RenderTexture)
                {
                    m_RawImage.texture = m_CameraActive ? m_RenderTexture : null;
                    Color c = m_RawImage.color;
                    c.a = 0;
                    m_RawImage.color = c;
                    if (m_CameraActive && m_SceneGameObject)
                    {
                        c.a = 1;
                        m_RawImage.color = c;
                    }
                }

                if (m_CameraActive)
                {
                    XProjShadow.gui.centerTransform = m_AvatarTs;
                }
                else
                {
                    if (XProjShadow.gui.centerTransform == m_AvatarTs)
                    {
                        XProjShadow.gui.centerTransform = null;
                    }
                }
            }
        }

        private Sprite m_BackgroundSprite;
        /// <summary>
        /// Always reapplies; it is ignored while a backgroundXImage is set, because that image's
        /// sprite takes precedence.
        /// </summary>
        public Sprite backgroundSprite
        {
            get { return m_BackgroundSprite; }
            set
            {
                m_BackgroundSprite = value;
                UpdateBackgroundSprite();
            }
        }
        private XImage m_BackgroundXImage;
        /// <summary>
        /// UpdateBackgroundSprite copies this image's sprite and hooks onComplete so later sprite
        /// changes follow; ClearScene(true) removes the hook.
        /// </summary>
        public XImage backgroundXImage
        {
            get { return m_BackgroundXImage; }
            set
            {
                if (m_BackgroundXImage == value)
                    return;

                m_BackgroundXImage = value;
                UpdateBackgroundSprite();
            }
        }

        private string m_EffectPrefab;
        private PrefabLoader m_PrefabLoader;
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a value equal to the current one, or
        /// null/empty replacing null/empty, is ignored; anything else is handed to the pivot's
        /// PrefabLoader.
        /// </summary>
        public string effectPrefab
        {
            get { return m_EffectPrefab; }
            set
            {
                if (m_EffectPrefab == value || string.IsNullOrEmpty(m_EffectPrefab) && string.IsNullOrEmpty(value))
                {
                    return;
                }

                m_EffectPrefab = value;
                UpdateEffect();
            }
        }

        #endregion

        /// <summary>
        /// Returns the instance to its pooled defaults: the loader's effect is cleared, the texture
        /// is destroyed, and the scene goes back to its pool with its name forgotten so the next
        /// sceneAssetName triggers a load. Stopping the coroutines keeps a pending scene load from
        /// attaching afterwards.
        /// </summary>
        private void Clear()
        {
            if (m_PrefabLoader)
            {
                m_PrefabLoader.Clear();
            }

            // A zero size takes GetRenderTexture's destroy branch, which also detaches the camera
            // first.
            GetRenderTexture(0, 0);

            ClearScene(true);

            ClearAvatar();

            StopAllCoroutines();

            // Public fields return to their defaults; m_IsShadows is written directly, so no light
            // is touched.
            isRealScene = false;
            m_IsShadows = true;
            useWater = true;
            useMirror = false;
            useHdr = true;

            orginalCameraPos.Set(-1, -1, -1);
            orginalCameraAngel.Set(-1, -1, -1);
        }

        /// <summary>
        /// Resetting mbAwake lets mAwake rebuild the hierarchy if this component were used again.
        /// </summary>
        private void OnDestroy()
        {
            mbAwake = false;
            onSceneLoadFinish = null;
            onPartLoadDone = null;
            onPosChange = null;
            StopAllCoroutines();
        }

        #region life
        private bool mbAwake = false;

      

        /// <summary>
        /// Builds SceneRoot and XAvatar/Pivot under this instance, with the XAvatar component on
        /// the pivot; only the first call does any work. Get calls it before returning, and most
        /// other members dereference what it creates.
        /// </summary>
        private void mAwake()
        {
            if (mbAwake)
                return;
            mbAwake = true;
            m_Transform = base.transform;

            m_SceneRoot = new GameObject("SceneRoot").transform;
            m_SceneRoot.SetParentOEx(m_Transform);

            // Created unparented and attached to this instance only after the pivot and XAvatar
            // are set up.
            m_AvatarTs = new GameObject("XAvatar").transform;

            m_PivotTs = new GameObject("Pivot").transform;
            m_PivotTs.SetParentOEx(m_AvatarTs);
            m_XAvatar = m_PivotTs.gameObject.AddComponent<XAvatar>();
            // Uses the same layer name that OnSceneLoadComplete puts in the scene light's culling
            // mask.
            m_XAvatar.layer = UnityEngine.LayerMask.NameToLayer("ShadowsCast");

            m_XAvatar.avatarType = XAvatar.AvatarType.UI;
            m_AvatarTs.SetParent(m_Transform);

            m_BloomParameter = new BloomParameter
            {
                bloomIntensity = 0.4f,
                bloomThreshold = 0.7f,
                bloomBlurIterations = 2,
                sepBlurSpread = 2.5f
            };

            // Hooks the part callbacks before any part can be added through SetAvatarInfo.
            InitXAvatar(m_XAvatar);

            // The root is yawed 180 degrees; UpdateAvatarTransform converts the marker's world
            // position into this rotated space.
            m_Transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        /// <summary>
        /// Captures the camera's local pose if none is held; OnDisable clears it, so each enable
        /// cycle starts from the camera's pose at that moment.
        /// </summary>
        private void OnEnable()
        {
            if (m_SceneGameObject != null)
            {
                Transform camera = m_SceneGameObject.transform.Find("Camera");
                if (camera != null)
                {
                    if (orginalCameraPos == -Vector3.one)
                    {
                        orginalCameraPos = camera.localPosition;
                    }

                    if (orginalCameraAngel == -Vector3.one)
                    {
                        orginalCameraAngel = camera.localEulerAngles;
                    }
                }
            }
        }

        private void OnDisable()
        {
            if (m_SceneGameObject != null)
            {
                orginalCameraPos.Set(-1, -1, -1);
                orginalCameraAngel.Set(-1, -1, -1);
            }
        }

        /// <summary>
        /// Pass (-999,-999,-999) for any of the three to fall back to the marker's value.
        /// </summary>
        public void SetAvatarTransform(Vector3 pos, Vector3 rot, Vector3 scale)
        {
            m_UIPosistion = pos;
            m_UIRotation = rot;
            m_UIScale = scale;
            UpdateAvatarTransform();
        }

        private static int s_move_hash;
        private static int s_run_tag;
        /// <summary>
        /// Part type to Animator, created lazily by Anim_SetupAnimator; entries are removed on part
        /// uninstall and cleared by Anim_Release.
        /// </summary>
        private Dictionary<int, Animator> mainAvatarAnimators;
        /// <summary>
        /// Stored by Anim_StandRunBlendIndex and reset to 0 by Anim_Release.
        /// </summary>
        public float standBlendTreeIdx { get; private set; }
        public float runBlendTreeIdx { get; private set; }
        public bool crossBool { get; private set; }
        public string[] m_ActionNames;

        private float m_RunAnimationSpeed = 1f;
        /// <summary>
        /// A change reruns Anim_RefreshRunAnimSpeed, which applies this speed only while the body's
        /// "move" is not 0.
        /// </summary>
        public float runAnimationSpeed
        {
            get { return m_RunAnimationSpeed; }
            set
            {
                if (m_RunAnimationSpeed == value) return;
                m_RunAnimationSpeed = value;
                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// Scratch storage for colors converted from uint; SetHairColor reuses color1.
        /// </summary>
        private Color color1;
        private Color color2;
        private Color color3;
        /// <summary>
        /// Parts whose type is missing from XAvatar.typeToTag are skipped, so the tag-filtered
        /// Anim_ calls never reach them. Each registration resets the registered animators to
        /// stand.
        /// </summary>
        private void Anim_InitPartAnimator(XAvatarPart part, bool isMainAvatar = true)
        {
            if (!XAvatar.typeToTag.ContainsKey(part.partType))
                return;

            if (isMainAvatar)
            {
                Anim_SetupAnimator(ref mainAvatarAnimators, part);
            }
            Anim_UpdateAnimState();
        }

        /// <summary>
        /// Drops the part's animator and resets the rest to stand.
        /// </summary>
        private void Anim_UnInitPartAnimator(XAvatarPart part, bool isMainAvatar = true)
        {
            if (isMainAvatar && mainAvatarAnimators != null && mainAvatarAnimators.ContainsKey(part.partType))
            {
                mainAvatarAnimators.Remove(part.partType);
            }
            Anim_UpdateAnimState();
        }

        /// <summary>
        /// The dictionary is passed by ref so a lazily created one is stored back into the field;
        /// registering the same part type again replaces its animator. AlwaysAnimate keeps it
        /// updating even when no camera sees the renderer.
        /// </summary>
        private void Anim_SetupAnimator(ref Dictionary<int, Animator> dict, XAvatarPart part)
        {
            if (!part.transform) return;

            Animator animator = part.transform.GetComponent<Animator>();
            if (!animator) return;

            animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            animator.enabled = true;
            if (dict == null) dict = new Dictionary<int, Animator>();
            if (!dict.ContainsKey(part.partType)) dict.Add(part.partType, animator);
            else dict[part.partType] = animator;
        }

        /// <summary>
        /// Calls Anim_PlayStand with its default tag of 1.
        /// </summary>
        private void Anim_UpdateAnimState()
        {
            this.Anim_PlayStand();
        }

        /// <summary>
        /// Sets move = 0; the refresh inside Anim_SetInteger then gives speed 1 to the parts
        /// matching s_run_tag.
        /// </summary>
        public void Anim_PlayStand(int tag = 1)
        {
            this.Anim_SetInteger(s_move_hash, 0, tag);
        }

        /// <summary>
        /// Records the tag in the shared s_run_tag before setting move = 1, so the refresh inside
        /// Anim_SetInteger applies runAnimationSpeed to those same parts.
        /// </summary>
        public void Anim_PlayRun(int tag = 1)
        {
            s_run_tag = tag;
            this.Anim_SetInteger(s_move_hash, 1, tag);
        }

        /// <summary>
        /// Same as Anim_PlayRun but with move = 2.
        /// </summary>
        public void Anim_PlayRunAdd(int tag = 1)
        {
            s_run_tag = tag;
            this.Anim_SetInteger(s_move_hash, 2, tag);
        }

        private void Anim_Update(float deltaTime)
        {
            
        }

        /// <summary>
        /// Stores the indices, then resets the animators to stand.
        /// </summary>
        public void Anim_StandRunBlendIndex(int stand, int run)
        {
            this.standBlendTreeIdx = stand;
            this.runBlendTreeIdx = run;
            this.Anim_UpdateAnimState();
        }

        /// <summary>
        /// Filters out animators that are disabled, inactive, uninitialized or without a controller
        /// before any parameter call.
        /// </summary>
        private bool Anim_ValidAmiator(Animator anim)
        {
            return anim.isActiveAndEnabled && anim.runtimeAnimatorController != null && anim.isInitialized;
        }

        /// <summary>
        /// tag is a bit mask: an animator passes only when every bit of its part's typeToTag value
        /// is in tag, and -1 passes all. With tag 3, type tags 1, 2 and 3 pass while 4 fails, since
        /// 3 &amp; 4 is 0. The same filter is used by every broadcast below.
        /// </summary>
        public void Anim_SetTrigger(int id, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) return;
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;
                    item.Value.SetTrigger(id);
                }
                // Every parameter broadcast ends by recomputing the speed from the body's "move"
                // value.
                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// Same tag filtering as Anim_SetTrigger, writing a bool.
        /// </summary>
        public void Anim_SetBool(int id, bool value, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) return;
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;
                    item.Value.SetBool(id, value);
                }
                Anim_RefreshRunAnimSpeed();
            }

        }

        /// <summary>
        /// Same tag filtering as Anim_SetTrigger, writing a float.
        /// </summary>
        public void Anim_SetFloat(int id, float value, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) return;
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;
                    item.Value.SetFloat(id, value);
                }
                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// Same tag filtering as Anim_SetTrigger, writing an integer; the Anim_Play stand and run
        /// methods go through here.
        /// </summary>
        public void Anim_SetInteger(int id, int value, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) return;
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;
                    item.Value.SetInteger(id, value);
                }
                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// Its default tag is 1, not -1; each passing animator gets the trigger first and then the
        /// integer.
        /// </summary>
        public void Anim_SetTriggerInteger(int trigger, int integer, int integerValue = 0, int tag = 1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) return;
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;
                    item.Value.SetTrigger(trigger);
                    item.Value.SetInteger(integer, integerValue);
                }
                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// For each passing animator, the queue on avatarTs is pointed at that animator and plays
        /// str, so with several matches the queue ends up on the last one visited.
        /// </summary>
        public void Anim_PlayQueue(string str, int tag = 1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) return;
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;

                    XGUIAvatarAnimationQueue animQueue = avatarTs.GetComponent<XGUIAvatarAnimationQueue>();
                    if (animQueue != null)
                    {
                        animQueue.animation = item.Value.GetComponent<Animator>();
                        animQueue.PlayAnimation(str);
                    }
                }
                Anim_RefreshRunAnimSpeed();
            }
        }

        /// <summary>
        /// Does not refresh the speed afterwards; Anim_RefreshRunAnimSpeed calls this, so a refresh
        /// here would recurse without end.
        /// </summary>
        public void Anim_SetSpeed(float speed, int tag = -1)
        {
            if (xAvatar)
            {
                if (mainAvatarAnimators == null) return;
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;
                    item.Value.speed = speed;
                }
            }

        }

        /// <summary>
        /// Reads "move" from the body animator: 0 gives speed 1, anything else gives
        /// runAnimationSpeed, applied to parts matching s_run_tag. E.g. after Anim_PlayRun(2) with
        /// runAnimationSpeed 1.5, parts tagged 2 run at 1.5. Without a valid body animator nothing
        /// changes.
        /// </summary>
        private void Anim_RefreshRunAnimSpeed()
        {
            Animator anim = mainAvatarAnimators != null && mainAvatarAnimators.ContainsKey(XAvatar.bodyType) ? mainAvatarAnimators[XAvatar.bodyType] : null;
            if (anim && Anim_ValidAmiator(anim))
            {
                int move = anim.GetInteger(s_move_hash);
                this.Anim_SetSpeed(move == 0 ? 1 : m_RunAnimationSpeed, s_run_tag);
            }
        }

        /// <summary>
        /// Only sets the name on the part; nothing happens when the part does not exist.
        /// </summary>
        public void Anim_SetAnimationController(string assetName, int partType = 0)
        {
            var part = xAvatar ? xAvatar.GetPart(partType) : null;
            if (part != null)
            {
             part.animationAssetName = assetName;
            }
        }

        public void Anim_SetAnimationControllerEx(string exName, int partType = 0)
        {
            var part = xAvatar ? xAvatar.GetPart(partType) : null;
            if (part != null)
            {
             part.animationExName = exName;
            }
        }

        public string Anim_GetAnimationController(int partType = 0)
        {
            var part = xAvatar ? xAvatar.GetPart(partType) :null;
            if (part != null)
            {
                return part.animationAssetName;
            }
            return null;
        }

        /// <summary>
        /// Returns null when no animator is registered for partType.
        /// </summary>
        public Animator Anim_GetAnimator(int partType, bool isMainAvatar = true)
        {
            var dicts = mainAvatarAnimators;
            if (dicts == null || dicts.ContainsKey(partType) == false) return null;
            return dicts[partType];
        }

        /// <summary>
        /// Unlike the other broadcasts, this needs no xAvatar and runs no speed refresh.
        /// </summary>
        public void Anim_SetUpdateMode(AnimatorUpdateMode mode, int tag = -1)
        {
            if(mainAvatarAnimators != null)
            {
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;
                    item.Value.updateMode = mode;
                }
            }
        }

        /// <summary>
        /// An empty name is ignored; Play starts the named state right away with no transition and
        /// no speed refresh.
        /// </summary>
        public void Anim_PlayAnim(string name, int tag = -1)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            if (xAvatar)
            {
                if (mainAvatarAnimators == null) return;
                foreach (var item in mainAvatarAnimators)
                {
                    int type;
                    if (!XAvatar.typeToTag.TryGetValue(item.Key, out type)) continue;
                    if (tag != -1 && (tag & type) != type) continue;
                    if (!Anim_ValidAmiator(item.Value)) continue;
                    item.Value.Play(name);
                }
            }

        }

        /// <summary>
        /// Clears the dictionary but keeps it allocated, so later registrations reuse it.
        /// </summary>
        private void Anim_Release()
        {
            this.crossBool = false;
            this.runBlendTreeIdx = 0;
            this.standBlendTreeIdx = 0;
            if (mainAvatarAnimators != null)
            {
                mainAvatarAnimators.Clear();
            }
        }

        private void Anim_Dispose()
        {
           
        }

        /// <summary>
        /// Routes XAvatar's part events into onPartComplete and onPartUninstall.
        /// </summary>
        private void InitXAvatar(XAvatar xAvatar)
        {
            xAvatar.onPartComplete = onPartComplete;
            xAvatar.onPartUninstall = onPartUninstall;
        }
        #endregion

        #region Call_Back
        /// <summary>
        /// Only parts that produced a transform go further. The body part places the avatar, the
        /// pivot and the light, points the animation queue at the body Animator and enables its
        /// SpringManager; every part is then registered for animation, made static if flagged, and
        /// announced through onPartLoadDone.
        /// </summary>
        private void onPartComplete(XAvatarPart part)
        {
            if (part.transform != null)
            {
                if (part.partType == XAvatar.bodyType)
                {
                    // Returns early until a scene has set artAvatarTs; a body that loads before
                    // the scene is placed later, when OnSceneLoadComplete assigns the marker.
                    UpdateAvatarTransform();
                    UpdateUIBoneTransform();
                    UpdateAvatarCustomLight();

                    XGUIAvatarAnimationQueue animQueue = avatarTs.GetComponent<XGUIAvatarAnimationQueue>();
                    if (animQueue == null)
                    {
                        animQueue = avatarTs.AddComponent<XGUIAvatarAnimationQueue>();
                    }
                    animQueue.animation = part.transform.GetComponent<Animator>();

                    if (part.transform)
                    {
                        USpringBone.SpringManager springManager = part.transform.GetComponent<USpringBone.SpringManager>();
                        if (springManager)
                        {
                            springManager.enabled = true;
                        }
                    }
                }

                // Registration follows the body setup, so the stand reset also reaches the body
                // animator just found.
                Anim_InitPartAnimator(part, true);

                // ClearAvatar undoes this SetStatic(true) before the parts are cleared.
                if (part.isStaticUI)
                {
                    EntityAvatarPartStatic sMono = part.transform.GetComponent<EntityAvatarPartStatic>();
                    if (sMono == null)
                    {
                        sMono = part.transform.AddComponent<EntityAvatarPartStatic>();
                    }
                    sMono.SetStatic(true);
                }

                if (onPartLoadDone != null)
                {
                    onPartLoadDone(part.partType);
                }
            }
        }

        private void onPartUninstall(XAvatarPart part)
        {
            Anim_UnInitPartAnimator(part, true);
        }
        #endregion

        /// <summary>
        /// Ends any tween running on the current drag target, so an in-progress rotation does not
        /// keep moving the pivot while parts change.
        /// </summary>
        public void SetAvatarInfo(AvatarPartInfo partInfo, string fileName = "")
        {
            if (m_XTouchRotTarget && m_XTouchRotTarget.target)
            {
                m_XTouchRotTarget.target.DOKill();
            }

            XAvatarPart part = xAvatar.AddPart(partInfo.partType);
            // The cast assumes XAvatar.AddPart returns an XAvatarBodyPart for the body type.
            if (part.partType == XAvatar.bodyType)
            {
                ((XAvatarBodyPart)part).bodyAssetName = partInfo.meshAssetName;
                ((XAvatarBodyPart)part).hairAssetName = partInfo.hairAssetName;
                ((XAvatarBodyPart)part).faceAssetName = partInfo.faceAssetName;
                ((XAvatarBodyPart)part).handAssetName = partInfo.handAssetName;
                ((XAvatarBodyPart)part).legAssetName = partInfo.legAssetName;
                ((XAvatarBodyPart)part).armorAssetName = partInfo.armorAssetName;
            }

            part.assetName = partInfo.sklAssetName;
            part.parentPartType = partInfo.attachPartType;
            part.parentBoneName = partInfo.attachBoneName;
            part.isStaticUI = partInfo.isStaticUI;
            if (string.IsNullOrEmpty(partInfo.animatorController) == false)
            {
                part.animationAssetName = partInfo.animatorController;
            }
        }

        /// <summary>
        /// Each uint is converted by XUtility.UintToColor and then passed on to the avatar
        /// materials.
        /// </summary>
        public void SetMulityColors(uint colorNum1, uint colorNum2, uint colorNum3)
        {
            XUtility.UintToColor(colorNum1, out color1);
            XUtility.UintToColor(colorNum2, out color2);
            XUtility.UintToColor(colorNum3, out color3);
            if (m_XAvatar)
            {
                m_XAvatar.Material_SetMulityColors(color1, color2, color3);
            }
        }

        public void SetHairColor(uint colorNum)
        {
            XUtility.UintToColor(colorNum, out color1);
            if (m_XAvatar)
            {
                m_XAvatar.Material_SetHairColor(color1);
            }
        }

        /// <summary>
        /// Passes the value straight to the avatar materials when the avatar exists.
        /// </summary>
        public void SetSaturation(int saturation)
        {
            if (m_XAvatar)
            {
                m_XAvatar.Material_SetSaturation(saturation);
            }
        }

        /// <summary>
        /// Resets the avatar root to unit scale, sets the part's scale while it is parented
        /// directly under this instance, then moves it back keeping its world scale. The value is
        /// therefore measured against this instance without the avatar root's own scale, which is
        /// restored afterwards.
        /// </summary>
        public void SetPartScale(int partType, float scale)
        {
            if (m_XAvatar == null)
                return;
            Vector3 prevScale = m_AvatarTs.localScale;
            m_AvatarTs.localScale = Vector3.one;

            XAvatarPart part = m_XAvatar.GetPart(partType);
            if (part != null)
            {
                if (part.transform != null)
                {
                    Transform tempParent = part.transform.parent;
                    part.transform.SetParent(gameObject.transform);
                    part.transform.localScale = new Vector3(scale, scale, scale);
                    part.transform.SetParent(tempParent);
                }
            }

            // If the UI scale was never set, the scale held before the call is kept.
            if (m_UIScale.x == -999 && m_UIScale.y == -999 && m_UIScale.z == -999)
                m_AvatarTs.localScale = prevScale;
            else
                m_AvatarTs.localScale = m_UIScale;
        }

        /// <summary>
        /// Stores the names as given; params accepts either a list of names or an array.
        /// </summary>
        public void SetAnimations(params string[] anims)
        {
            m_ActionNames = anims;
        }
        public void PlayAnim(int animNum, int partType = 0)
        {
            if (m_XAvatar.GetPart(partType) != null)
            {
                animNum = Mathf.Min(Mathf.Max(animNum, 1), 4);
            }
        }

        /// <summary>
        /// Static parts lose their EntityAvatarPartStatic marker before XAvatar clears all parts.
        /// </summary>
        public void ClearAvatar()
        {
            if (m_XAvatar != null)
            {
                if (m_XAvatar.avatarParts != null)
                {
                    foreach (var item in m_XAvatar.avatarParts)
                    {
                        if (item.Value.isStaticUI == true && item.Value.transform != null)
                        {
                            EntityAvatarPartStatic sMono = item.Value.transform.GetComponent<EntityAvatarPartStatic>();
                            if (sMono != null)
                            {
                                sMono.SetStatic(false);
                            }
                            GameObject.Destroy(sMono);
                        }
                    }
                }
            }

            m_XAvatar.Clear();
        }

        #region Scene
        /// <summary>
        /// The scene instance under SceneRoot, taken from the pool or loaded and instantiated.
        /// </summary>
        private GameObject m_SceneGameObject;
        public GameObject SceneGameObject { get { return m_SceneGameObject; } }
        /// <summary>
        /// m_SceneAssetName is the requested scene and m_CurSceneAssetName the loaded one;
        /// ClearScene releases under the loaded name, so the pool key matches even after a newer
        /// request.
        /// </summary>
        private string m_SceneAssetName;
        private string m_CurSceneAssetName;
        public bool isSceneLoadComplete;
        /// <summary>
        /// Always resets the captured camera pose. The same name only replays onSceneLoadFinish if
        /// loading has finished; a new name marks loading incomplete and starts a coroutine. Each
        /// quick reassignment starts another coroutine, and the stale ones stop at their name
        /// checks.
        /// </summary>
        public string sceneAssetName
        {
            get { return m_SceneAssetName; }
            set
            {
                orginalCameraAngel.Set(-1, -1, -1);
                orginalCameraPos.Set(-1, -1, -1);
                if (m_SceneAssetName == value)
                {
                    if (isSceneLoadComplete && onSceneLoadFinish != null)
                    {
                        onSceneLoadFinish();
                    }

                    return;
                }

                isSceneLoadComplete = false;
                m_SceneAssetName = value;
                StartCoroutine(LoadSceneCoroutine(m_SceneAssetName));
            }
        }

        private IEnumerator LoadSceneCoroutine(string assetName)
        {
            // A request whose name is no longer the current one stops before doing any work.
            if (assetName != m_SceneAssetName)
            {
                yield break;
            }

			// The pool path finishes in the same frame: the old scene is released, then the pooled
			// one is parented and activated.
			GameObjectPool gop = GopManager.Instance.TryGet(GopManager.GUIAvatarScene);
			if (gop != null)
			{
				GameObject obj = gop.Get(assetName, false);
				if (obj != null)
				{
					ClearScene();
					obj.transform.SetParent(m_SceneRoot);
					obj.SetActive(true);

					InitAvatarScene(obj);

					if (onSceneLoadFinish != null)
					{
						onSceneLoadFinish();
					}
					yield break;
				}
			}


            // A null loader ends quietly, and isSceneLoadComplete stays false.
            AssetInternalLoader loader = AssetUtility.LoadAsset<GameObject>(assetName);
            if (loader == null)
                yield break;

            yield return loader;

            // Checked again after the wait, because a newer assignment may have superseded this
            // one; the result is then dropped without being instantiated.
            if (assetName != m_SceneAssetName)
            {
                yield break;
            }

            // On error only a warning is logged, and the previous scene stays in place.
            if (!string.IsNullOrEmpty(loader.Error))
            {
                XLogger.WARNING(
                    string.Format(
                        "XGUIAvatarExScene::LoadSceneCoroutine {0}", loader.Error));
                yield break;
            }

            // The old scene is cleared only once the new asset is ready, so it stays visible
            // during the load.
            ClearScene();

            InitAvatarScene(loader.Instantiate<GameObject>(m_SceneRoot)); //得到的结果必定是scene，shadowsLight的全集

            if (onSceneLoadFinish != null)
            {
                onSceneLoadFinish();
            }
        }

        /// <summary>
        /// Records the loaded name for pool release and zeroes the scene's local position before
        /// OnSceneLoadComplete; ReCalcAvatarBounds then moves the whole instance.
        /// </summary>
        private void InitAvatarScene(GameObject go)
        {
            isSceneLoadComplete = true;
            m_CurSceneAssetName = m_SceneAssetName;
            m_SceneGameObject = go;
            m_SceneGameObject.SetActive(true);
            m_SceneGameObject.transform.localPosition = Vector3.zero;
            OnSceneLoadComplete();
        }

        /// <summary>
        /// Only shows or hides the scene object; camera and light flags are not changed.
        /// </summary>
        public void SetSceneState(bool active)
        {
            if (m_SceneGameObject)
            {
                m_SceneGameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Detaches the texture and deactivates the camera but keeps the reference; ClearScene
        /// nulls it afterwards.
        /// </summary>
        private void ClearCamera()
        {
            if (m_Camera != null)
            {
                m_Camera.targetTexture = null;
                m_Camera.SetActive(false);
            }
        }

        /// <summary>
        /// Forgets everything found in the scene and returns the scene to its pool under the name
        /// it was loaded with. With all = true, it also forgets the requested name and the
        /// background sources and removes the XImage hook.
        /// </summary>
        private void ClearScene(bool all = false)
        {
            m_MainLight = null;
            m_ArtAvatarTs = null;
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
                GameObjectPool gop = GopManager.Instance.TryGet(GopManager.GUIAvatarScene);
                if (gop != null)
                {
                    if (!m_SceneGameObject.Equals(null))
                    {
                        gop.Release(m_SceneGameObject, m_CurSceneAssetName);
                    }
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

        #region UpdateTransform

        /// <summary>
        /// Copies the bone's local pose onto the pivot, falling back to the identity pose when the
        /// body or both bones are missing; a special bone name that is not found falls back to
        /// uiBoneName.
        /// </summary>
        private void UpdateUIBoneTransform()
        {
            if (string.IsNullOrEmpty(uiBoneName))
            {
                return;
            }

            XAvatarPart part = m_XAvatar.GetPart(XAvatar.bodyType);

            Vector3 localPosition;
            Vector3 localEulerAngles;
            Vector3 localScale;

            localPosition = Vector3.zero;
            localEulerAngles = Vector3.zero;
            localScale = Vector3.one;

            if (part != null)
            {
                Transform bone = null;
                if (!string.IsNullOrEmpty(uiSpeciallyBoneName))  //添加特判
                {
                    bone = part.GetBone(uiSpeciallyBoneName);
                }

                if (bone == null)
                {
                    bone = part.GetBone(uiBoneName);
                }

                if (bone != null)
                {
                    localPosition = bone.localPosition;
                    localEulerAngles = bone.localEulerAngles;
                    localScale = bone.localScale;
                }
            }

            m_PivotTs.localPosition = localPosition;
            m_PivotTs.localRotation = Quaternion.Euler(localEulerAngles);
            // In combination mode the bone's scale is ignored.
            if (!iscombination)
            {
                m_PivotTs.localScale = localScale;
            }
            else
            {
                m_PivotTs.localScale = Vector3.one;
            }
            UpdateShadowPlanePos();
        }

        /// <summary>
        /// Needs both the marker and the avatar root. Unset position takes the marker's world
        /// position in this instance's space; with the 180-degree yaw and unit scale, a marker
        /// offset of (1,0,2) gives local (-1,0,-2). Unset rotation and scale take the marker's
        /// local values.
        /// </summary>
        public void UpdateAvatarTransform()
        {
            if (m_ArtAvatarTs == null || m_AvatarTs == null)
            {
                return;
            }

            Vector3 vec = m_UIPosistion;
            if (vec.x == -999 && vec.y == -999 && vec.z == -999)
            {
                vec = m_Transform.InverseTransformPoint(m_ArtAvatarTs.position);
            }
            m_AvatarTs.localPosition = vec;

            vec = m_UIRotation;
            if (vec.x == -999 && vec.y == -999 && vec.z == -999)
            {
                vec = m_ArtAvatarTs.localEulerAngles;
            }
            m_AvatarTs.localRotation = Quaternion.Euler(vec);

            if (!iscombination)
            {
                vec = m_UIScale;
                if (vec.x == -999 && vec.y == -999 && vec.z == -999)
                {
                    vec = m_ArtAvatarTs.localScale;
                }
                m_AvatarTs.localScale = vec;
            }

            // Claims the shared shadow projector center on every update, whatever the camera
            // state.
            XProjShadow.gui.centerTransform = m_AvatarTs;

            if (m_XTouchRotTarget != null)
            {
                // Drag rotation acts on the pivot, so it stacks on top of the transform set here.
                m_XTouchRotTarget.target = m_PivotTs;
            }

            if (onPosChange != null)
            {
                onPosChange();
            }

            UpdateShadowPlanePos();
        }

        private void UpdateShadowPlanePos()
        {
        }

        /// <summary>
        /// Does nothing until the scene supplies a BackgroundRenderer; the onComplete lambda reads
        /// the fields when it fires, so it uses the current renderer and image.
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
                m_BackgroundXImage.onComplete = () =>
                {
                    m_BackgroundSpriteRenderer.sprite = m_BackgroundXImage.sprite;
                };
            }
            else
            {
                m_BackgroundSpriteRenderer.sprite = backgroundSprite;
            }
        }

        private void UpdateRenderTexture()
        {
            if (m_RawImage == null)
            {
                return;
            }

            // The rect size is truncated by the int casts, e.g. 300.6 wide becomes 300.
            Vector2 size = m_RawImage.rectTransform.rect.size;

            // The camera's target is dropped before GetRenderTexture may destroy the texture it
            // points at.
            ClearCamera();

            GetRenderTexture((int)size.x, (int)size.y);

            if (m_Camera != null)
            {
                // In a real scene the camera draws straight to the screen at depth 1 and no new
                // texture is created; otherwise it renders into the texture at depth 2.
                if (isRealScene)
                {
                    m_Camera.targetTexture = null;
                    m_Camera.depth = 1;
                }
                else
                {
                    m_Camera.targetTexture = m_RenderTexture;
                    m_Camera.depth = 2;
                }
                m_Camera.SetActive(m_CameraActive);
            }

            if (m_MainLight)
            {
                m_MainLight.enabled = m_CameraActive;
            }

            m_RawImage.texture = m_RenderTexture;

            // Alpha goes up once a scene exists, whether or not the camera is active.
            if (m_SceneGameObject != null && m_RawImage.color.a == 0)
            {
                Color c = m_RawImage.color; c.a = 1;
                m_RawImage.color = c;
            }

            if (m_DelayRotateSecond > 0)
            {
                m_RawImage.raycastTarget = false;
                StartCoroutine(DelayRotate());
            }
        }

        /// <summary>
        /// Turns raycasts back on after m_DelayRotateSecond, which is read when the wait starts.
        /// </summary>
        private IEnumerator DelayRotate()
        {
            yield return new WaitForSeconds(m_DelayRotateSecond);
            m_RawImage.raycastTarget = true;
        }

        /// <summary>
        /// avatarLightDir's forward vector is yawed 180 degrees and read in camera space. E.g.
        /// (0,0,0) gives (0,0,1), then (0,0,-1), i.e. the camera's backward axis; the light is
        /// turned that way and the materials get the same Euler angles.
        /// </summary>
        public void UpdateAvatarCustomLight()
        {
            if (m_Camera)
            {
                Quaternion q = Quaternion.Euler(avatarLightDir);

                Vector3 v = q * Vector3.forward;
                v = s_ArtLightEnv.MultiplyVector(v);
                Vector3 newV = m_Camera.transform.TransformVector(v);
                Quaternion n = Quaternion.LookRotation(newV);

                if (m_MainLight)
                {
                    m_MainLight.transform.rotation = n;
                }

                Vector3 vector = n.eulerAngles;
                m_XAvatar.Material_SetLightDir(vector.x, vector.y, vector.z, true);
            }
        }

        /// <summary>
        /// The loader is fetched from the pivot once and reused; setting assetName hands over
        /// loading, and null or empty values are passed on as they are.
        /// </summary>
        private void UpdateEffect()
        {
            if (m_PrefabLoader == null)
            {
                m_PrefabLoader = m_PivotTs.TryGetComponent<PrefabLoader>();
            }

            m_PrefabLoader.assetName = m_EffectPrefab;
        }
        #endregion

        #region 展示场景逻辑拆分
        /// <summary>
        /// 场景加载完成后调用，主要给外挂脚本初始化，或者自动查找
        /// </summary>
        private void OnSceneLoadComplete()
        {
            // Runs after every scene attach. It finds or adds the bounds, takes the camera, picks
            // the marker, sets up the light and shadow direction, and takes the background
            // renderer; then it applies bloom and water, the light direction, the stack position,
            // the render texture, the background and the effect.
            if (m_SceneRoot != null)
            {
                // A missing BoundsObject logs an error and gets added, with the scene's position
                // reset to zero.
                m_Bounds = m_SceneGameObject.GetComponent<BoundsObject>();
                if (m_Bounds == null)
                {
                    XLogger.ERROR("XGUIAvatar::OnSceneLoadComplete  BoundsObject is null  展示包围盒是空的！");
                    m_SceneGameObject.transform.position = Vector3.zero;
                    m_Bounds = m_SceneGameObject.AddComponent<BoundsObject>();
                    m_SceneGameObject.transform.localPosition = Vector3.zero;
                }

                m_Camera = m_SceneGameObject.transform.FindComponent(typeof(Camera), "Camera") as Camera;
                if (m_Camera == null)
                {
                    XLogger.ERROR("XGUIAvatar::OnSceneLoadComplete  Camera is null  展示相机是空的！");
                }
                else
                {
                    // Untagging keeps this camera from being returned by Camera.main.
                    m_Camera.tag = "Untagged";
                    m_Camera.useOcclusionCulling = false;
                    m_Camera.allowHDR = useHdr;
                    m_Camera.TryGetComponent<CameraNotFog>();
                    m_Camera.SetActive(m_CameraActive);
                    m_Camera.TryGetComponent<CameraRendererAmbient>();
                }

                // Without an "Avatar" child the avatar root is its own marker, so the position
                // fallback keeps its current local position.
                Transform avatarTs = m_SceneGameObject.transform.Find("Avatar");
                if (avatarTs != null)
                {
                    artAvatarTs = avatarTs;
                }
                else
                {
                    artAvatarTs = m_AvatarTs;
                }

                // A scene without ShadowsLight gets one, rotated by lightDirction.
                Transform lightTs = m_SceneGameObject.transform.Find("ShadowsLight");
                if (lightTs == null)
                {
                    lightTs = new GameObject("ShadowsLight", typeof(Light)).transform;
                    lightTs.SetParentOEx(m_SceneGameObject.transform);
                    lightTs.localRotation = Quaternion.Euler(lightDirction);
                    Color mainAmbientColor = lightTs.GetComponent<Light>().color;
                }
                if (lightTs)
                {
                    Light l = lightTs.TryGetComponent<Light>();
                    m_MainLight = l;
                    l.type = LightType.Directional;
                    // The light reaches only the ShadowsCast layer, which is the layer given to
                    // the avatar in mAwake.
                    l.cullingMask = 1 << LayerMask.NameToLayer("ShadowsCast");
                    Vector3 dir = lightTs.eulerAngles;

                    if (l)
                    {
                        XProjShadow.gui.SetLight(l);
                        l.shadows = m_IsShadows ? LightShadows.Soft : LightShadows.None;
                    }

                    // An optional ShadowsDir child overrides the light's angles for the shadow
                    // projection direction.
                    Transform shadowsDir = m_SceneGameObject.transform.Find("ShadowsDir");
                    if (shadowsDir)
                    {
                        dir = shadowsDir.eulerAngles;
                    }
                    XProjShadow.gui.SetDiraction(dir);
                }

                Transform rendererTs = m_SceneGameObject.transform.Find("BackgroundRenderer");
                if (rendererTs)
                {
                    m_BackgroundSpriteRenderer = rendererTs.GetComponent<SpriteRenderer>();
                }

                // UpdateWater dereferences m_SceneGameObject, which is set just before this method
                // is called.
                UpdateUIBloomQuality();
                UpdateWater();

                UpdateShadowPlanePos();
            }

            // Runs after the camera has been found, because the light direction is built in camera
            // space.
            UpdateAvatarCustomLight();

            ReCalcAvatarBounds();
            UpdateRenderTexture();
            UpdateBackgroundSprite();
            if (!string.IsNullOrEmpty(m_EffectPrefab))
            {
                UpdateEffect();
            }
        }

        /// <summary>
        /// UIBloom
        /// </summary>
        public void UpdateUIBloomQuality()
        {
            // Works on the direct child named "Camera". bloomPlus takes bloomParameter, while
            // bloom gets fixed values.
            if (m_SceneGameObject)
            {
                Transform camera = m_SceneGameObject.transform.Find("Camera");
                GameObject cameraObj = camera ? camera.gameObject : null;

                if (cameraObj)
                {
                    BloomQuality bloom = cameraObj.TryGetComponent<BloomQuality>();
                    bloom.isUI = true;
                    bloom.bloomActive = m_ActiveBloomQuality;

                    if (bloom.bloomPlus)
                    {
                        bloom.bloomPlus.bloomIntensity = bloomParameter.bloomIntensity;
                        bloom.bloomPlus.bloomThreshold = bloomParameter.bloomThreshold;
                        bloom.bloomPlus.bloomBlurIterations = bloomParameter.bloomBlurIterations;
                        bloom.bloomPlus.sepBlurSpread = bloomParameter.sepBlurSpread;
                    }

                    if (bloom.bloom)
                    {
                        bloom.bloom.threshold = 0.5f;
                        bloom.bloom.intensity = 0.2f;
                        bloom.bloom.blurSize = 1f;
                        bloom.bloom.blurIterations = 1;
                        bloom.bloom.tonemapping.Set(1.0f, 1.0f, 0.33f);
                    }
                }
            }
        }

        /// <summary>
        /// 校正摄像机对应轨迹
        /// </summary>
        public void UpdateCameraCurveMotion(int curveId, bool isBack, float time)
        {
            // The first call captures the camera's local pose; later calls restore it before
            // starting, so every curve starts from the same pose.
            if (m_SceneGameObject)
            {
                Transform camera = m_SceneGameObject.transform.Find("Camera");
                if (orginalCameraPos == -Vector3.one)
                {
                    orginalCameraPos = camera.localPosition;
                }
                else
                {
                    camera.localPosition = orginalCameraPos;
                }

                if (orginalCameraAngel == -Vector3.one)
                {
                    orginalCameraAngel = camera.localEulerAngles;
                }
                else
                {
                    camera.localEulerAngles = orginalCameraAngel;
                }

                GameObject cameraObj = camera ? camera.gameObject : null;

                if (cameraObj)
                {
                    // CurveMotion is configured in full on each call and then started with the
                    // given curve id, direction and duration.
                    CurveMotion cm = cameraObj.TryGetComponent<CurveMotion>();
                    cm.curveType = CurveMotion.CurveType.D3;
                    cm.isResetPosWhenDisable = true;
                    cm.enableRotate = true;
                    cm.SetSportData(curveId);
                    cm.isBack = isBack;
                    cm.totalTime = time;
                    cm.Play();
                }
            }
        }

        /// <summary>
        /// 设置UI水面的参数
        /// </summary>
        public void UpdateWater()
        {
            // The whole scene is moved to UIModel, then the water alone to Water; reflection and
            // refraction see only the UIModel and ShadowsCast layers.
            Water water = m_SceneGameObject.GetComponentInChildren<Water>();
            m_SceneGameObject.transform.SetLayer("UIModel", true);
            if (water)
            {
                water.enabled = useWater;
                water.disableFog = true;
                water.transform.SetLayer("Water", false);
                water.reflectLayers = LayerMask.GetMask("UIModel", "ShadowsCast");
                water.refractLayers = water.reflectLayers;
                UIWaterQuality waterQuality = water.TryGetComponent<UIWaterQuality>();
                waterQuality.water = water;
                waterQuality.RefreshQuality();
            }

            // The ShadowPlane child's MirrorReflection follows useMirror.
            Transform shadowPlane = m_SceneGameObject.transform.Find("ShadowPlane");
            if (shadowPlane)
            {
                shadowPlane.GetComponent<MirrorReflection>().enabled = useMirror;
            }
        }
        #endregion

        /// <summary>
        /// A zero width or height destroys the current texture and returns null. A size change
        /// destroys it so it can be rebuilt; with textureScaleBar 1, a repeat request for the same
        /// size reuses the existing texture.
        /// </summary>
        private RenderTexture GetRenderTexture(int width, int height)
        {
            if (width == 0 || height == 0)
            {
                if (m_RenderTexture != null)
                {
                    if (m_Camera)
                    {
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
                // In a real scene no texture is created, and null is returned.
                if (isRealScene) return null;

                RenderTextureDescriptor tex = texDescriptor;

                tex.width = width * textureScaleBar;
                tex.height = height * textureScaleBar;

                m_RenderTexture = RenderTexture.GetTemporary(tex);
                m_RenderTexture.name = "XGUIAvatar1";
            }

            return m_RenderTexture;
        }

        /// <summary>
        /// Switches drag rotation to a component on ts, which then turns the pivot.
        /// </summary>
        public void SetDragTarget(Transform ts)
        {
            m_XTouchRotTarget = ts.TryGetComponent<XTouchRotTarget>();
            m_XTouchRotTarget.target = m_PivotTs;
        }

        #region 真实场景逻辑处理
        private Light m_MainLight;
        private SpriteRenderer m_BackgroundSpriteRenderer;
        private UnityEngine.Events.UnityAction<string> m_OnClickAvatar;
        /// <summary>
        /// When true, UpdateRenderTexture makes the camera draw to the screen instead of into a
        /// texture.
        /// </summary>
        public bool isRealScene = false;

        #region CallBack
        /// <summary>
        /// 添加Avatar点击回调
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="raycastGraphic"></param>
        public void SetClickAvatar(UnityEngine.Events.UnityAction<string> callback, Graphic raycastGraphic = null)
        {
            // Setting the same callback again does nothing. A non-null callback ensures an
            // XTouchClick on the graphic, which defaults to the RawImage; a null callback removes
            // the XTouchClick from that graphic.
            if (m_OnClickAvatar == callback)
            {
                return;
            }

            m_OnClickAvatar = callback;

            if (raycastGraphic == null)
            {
                raycastGraphic = m_RawImage;
            }

            if (m_OnClickAvatar != null && raycastGraphic)
            {
                XTouchClick tc = raycastGraphic.GetComponent<XTouchClick>();
                if (tc == null)
                {
                    tc = raycastGraphic.AddComponent<XTouchClick>();
                }
                tc.onClick = (PointerEventData eventData) => { OnClick(eventData); };
            }
            else
            {
                if (raycastGraphic)
                {
                    raycastGraphic.gameObject.RemoveComponentIfExists<XTouchClick>();
                }
            }
        }
        private void OnClick(PointerEventData eventData)
        {
            //和UI射线检测保持一致，或构建场景物理坐标，射线检测判断此物体是否被点击
            if (cameraActive == false) return;


            // Pixel coordinates become viewport fractions of the screen: (960,540) on a 1920x1080
            // screen gives (0.5,0.5).
            Vector2 pointRate = eventData.position;
            pointRate.x /= Screen.width;
            pointRate.y /= Screen.height;



            // A physics ray from the scene camera; only colliders in the scene can be hit, and the
            // callback receives the hit transform's name.
            if (Physics.Raycast(m_Camera.ViewportPointToRay(pointRate), out tempRaycastHit))
            {
                m_OnClickAvatar(tempRaycastHit.transform.name);
            }
        }

        /// <summary>
        /// Reused across clicks so no new RaycastHit is declared per call.
        /// </summary>
        private RaycastHit tempRaycastHit;
        #endregion
        #endregion

    }
}
