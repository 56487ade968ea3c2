/*
 * Draws character shadows for two shared instances, scene and gui, which are built on demand under
 * a root that persists across scene loads. Callers register renderers in groups by id, each with a
 * level. Level 1 places a pooled blob-shadow mesh at the group's owner. Level 2 or more is drawn
 * each frame by an orthographic camera into a render texture, which a matching Projector casts
 * onto the ShadowsReceive layer. In Update, projected renderers in range are moved onto the
 * ShadowsCast layer so the camera's culling mask picks them up, the camera is fitted over them,
 * and OnPostRender puts their layers back once the camera has drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class XProjShadow : MonoBehaviour
{
	/// <summary>
	/// Per-renderer record holding the renderer's GameObject and Transform, plus the layer captured
	/// just before Update moves it onto the cast layer, which OnPostRender restores.
	/// </summary>
	private class ShadowObjectInfo
	{
		public int layer;

		public Transform transform;

		public GameObject gameObject;
	}

	/// <summary>
	/// Group of renderers that share one level and one owner transform: level 1 uses a blob mesh
	/// kept at target, 2 or more uses the projector, and any other value shows neither.
	/// </summary>
	private class ShadowObject
	{
		public int level;

		public Transform simpleShaodw;

		public Transform target;

		public Dictionary<Renderer, XProjShadow.ShadowObjectInfo> renderers = new Dictionary<Renderer, XProjShadow.ShadowObjectInfo>();
	}

	private static XProjShadow m_scene;
	private static XProjShadow m_gui;

	/// <summary>
	/// Keyed by the caller's id; AddCast and RemoveCast keep it in step with the pooled
	/// ShadowObject and ShadowObjectInfo records.
	/// </summary>
	private Dictionary<int, XProjShadow.ShadowObject> m_CastShadowRenderers = new Dictionary<int, XProjShadow.ShadowObject>();

	/// <summary>
	/// Edge length of the square render texture; Create raises it to 1024 in the editor and the
	/// Windows player, and CheckRenderTexture rebuilds the texture whenever it changes.
	/// </summary>
	public int textureSize = 512;

	[SerializeField]
	private float m_BoundsOffset = 1f;

	[SerializeField]
	private float m_ShadowDistance = 30f;

	[SerializeField]
	private bool m_ShadowVisible = true;

	/// <summary>
	/// Scratch storage for CalcCenter: x and y hold the minimum and maximum X, z and w the minimum
	/// and maximum Z.
	/// </summary>
	private Vector4 temp_v4 = new Vector4(0f, 0f, 0f, 0f);

	private static int s_ShadowsCastLayer;

	private static int s_ShadowsReceiveLayer;

	private static GameObject s_oshadowGameObject;

	/// <summary>
	/// Parent of blob shadows in use; CacheSimpleShadow moves them to s_SimpleShaodw_Cache,
	/// inactive, and CreateSimpleShadow takes them back from there first.
	/// </summary>
	private static Transform s_SimpleShaodw_Active;

	private static Transform s_SimpleShaodw_Cache;

	/// <summary>
	/// Uniform scale applied only when a blob shadow is newly instantiated; reused ones keep the
	/// scale they already had.
	/// </summary>
	public static float simpleShadowSize = 2.3f;

	/// <summary>
	/// Renderers moved to the cast layer this frame, filled in Update and emptied in OnPostRender.
	/// </summary>
	private List<XProjShadow.ShadowObjectInfo> m_TempList = new List<XProjShadow.ShadowObjectInfo>();

	/// <summary>
	/// Set once loading the blob prefab fails, so later calls skip Resources.Load and return null.
	/// </summary>
	private static bool s_notLoadObject = false;

	private Camera m_Camera;

	private Projector m_Projector;

	private Transform m_Transform;

	private RenderTexture m_RenderTexture;

	private Shader m_Shader;

	private Shader m_ShaderCollect;

	private Material m_ProjMaterial;

	private Bounds m_Bounds;

	private int m_RendererCount;

	public bool onlyShowMain;

	/// <summary>
	/// Starts at 0, so the first CheckRenderTexture always builds the texture.
	/// </summary>
	private int m_OldTextureSize;

	public Transform centerTransform;

	/// <summary>
	/// Once the root is destroyed it compares equal to null, so the next scene or gui access builds
	/// the root, both instances and the blob containers again.
	/// </summary>
	private static GameObject m_Root;

	public static XProjShadow scene
	{
		get
		{
			CheckInfo();
			return m_scene;
		}
	}

	public static XProjShadow gui
	{
		get
		{
			CheckInfo();
			return m_gui;
		}
	}

	public bool isDestroy
	{
		get;
		private set;
	}

	public float shadowDistance
	{
		get
		{
			return this.m_ShadowDistance;
		}
		set
		{
			this.m_ShadowDistance = value;
		}
	}

	public bool shadowVisible
	{
		get
		{
			return this.m_ShadowVisible;
		}
		set
		{
			if (this.m_ShadowVisible != value)
			{
				this.m_ShadowVisible = value;
				// Turning the GameObject off stops Update, the camera and the projector together.
				base.gameObject.SetActive(this.m_ShadowVisible);
			}
		}
	}

	/// <summary>
	/// Builds the scene and gui instances lazily on first access, only in play mode. Outside play
	/// mode both properties can return null. The root survives scene loads and is placed under
	/// "selnero" when that object exists.
	/// </summary>
	private static void CheckInfo()
	{
		if (!XProjShadow.m_Root)
		{
			if (Application.isPlaying)
			{
				// Adding XProjShadow through the GameObject constructor runs its Awake right away,
				// so each instance is configured and deactivated before it is parented.
				GameObject gameObject = new GameObject("XProjShadow");
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				XProjShadow.m_Root = gameObject;
				XProjShadow.m_scene = new GameObject("XProjShadow-scene", new Type[]
				{
					typeof(XProjShadow)
				}).GetComponent<XProjShadow>();
				XProjShadow.m_scene.transform.SetParent(gameObject.transform);
				XProjShadow.m_gui = new GameObject("XProjShadow-gui", new Type[]
				{
					typeof(XProjShadow)
				}).GetComponent<XProjShadow>();
				XProjShadow.m_gui.transform.SetParent(gameObject.transform);
				GameObject gameObject2 = GameObject.Find("selnero");
				if (gameObject2 != null)
				{
					gameObject.transform.SetParent(gameObject2.transform);
				}
				XProjShadow.s_SimpleShaodw_Active = new GameObject("SimpleShaodw_Active").transform;
				XProjShadow.s_SimpleShaodw_Active.SetParent(gameObject.transform);
				XProjShadow.s_SimpleShaodw_Cache = new GameObject("SimpleShaodw_Cache").transform;
				XProjShadow.s_SimpleShaodw_Cache.SetParent(gameObject.transform);
			}
		}
	}

	private static Transform CreateSimpleShadow()
	{
		Transform transform = null;
		// A cached blob shadow is reused before any new one is instantiated.
		if (XProjShadow.s_SimpleShaodw_Cache.childCount > 0)
		{
			transform = XProjShadow.s_SimpleShaodw_Cache.GetChild(0);
			transform.SetParent(XProjShadow.s_SimpleShaodw_Active);
			UnityExtension.SetActive(transform, true);
			return transform;
		}
		if (!XProjShadow.s_oshadowGameObject)
		{
			if (!XProjShadow.s_notLoadObject)
			{
				XProjShadow.s_oshadowGameObject = Resources.Load<GameObject>("SimpleShadow/SimpleShadow_Mesh");
			}
			if (!XProjShadow.s_oshadowGameObject)
			{
				XProjShadow.s_notLoadObject = true;
				// Returns null here; callers check the result before using it.
				return transform;
			}
		}
		transform = UnityEngine.Object.Instantiate<GameObject>(XProjShadow.s_oshadowGameObject, XProjShadow.s_SimpleShaodw_Active).transform;
		transform.localScale = new Vector3(XProjShadow.simpleShadowSize, XProjShadow.simpleShadowSize, XProjShadow.simpleShadowSize);
		return transform;
	}

	private static void CacheSimpleShadow(Transform ts)
	{
		if (ts)
		{
			ts.SetParent(XProjShadow.s_SimpleShaodw_Cache);
			UnityExtension.SetActive(ts, false);
		}
	}

	private void Awake()
	{
		// Resolved before Create, which builds the camera's culling mask and the projector's
		// ignore mask from these two layers.
		XProjShadow.s_ShadowsCastLayer = LayerMask.NameToLayer("ShadowsCast");
		XProjShadow.s_ShadowsReceiveLayer = LayerMask.NameToLayer("ShadowsReceive");
		this.Create();
	}

	private void Create()
	{
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			this.textureSize = 1024;
		}
		this.m_Transform = base.transform;
		// The new object still sits at the world origin, so looking at the point -up turns its
		// forward axis straight down.
		this.m_Transform.LookAt(-this.m_Transform.up);
		this.m_Camera = base.gameObject.AddComponent<Camera>();
		this.m_Camera.enabled = false;
		// The camera sees only the cast layer, so Update has to move each projected renderer onto
		// it for the frame.
		this.m_Camera.cullingMask = 1 << XProjShadow.s_ShadowsCastLayer;
		this.m_Camera.orthographic = true;
		this.m_Camera.clearFlags = CameraClearFlags.SolidColor;
		// Cleared to transparent black, so texels no caster covers keep every channel at zero.
		this.m_Camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
		this.m_Camera.nearClipPlane = 0.1f;
		this.m_Camera.farClipPlane = 500f;
		this.m_Camera.aspect = 1f;
		this.m_Camera.allowHDR = false;
		this.m_Camera.allowMSAA = false;
		this.m_Camera.useOcclusionCulling = false;
		this.m_Camera.depthTextureMode = DepthTextureMode.None;
		this.m_Camera.renderingPath = RenderingPath.Forward;
		// A lower depth draws earlier in Unity's camera order.
		this.m_Camera.depth = -2f;
		this.m_Camera.eventMask = 0;
		this.m_Camera.cameraType = CameraType.Game;
		// Still null here; the texture is attached when CheckRenderTexture runs in the first
		// Update.
		this.m_Camera.targetTexture = this.m_RenderTexture;
		this.m_Projector = base.gameObject.AddComponent<Projector>();
		// When shaders are not ready, material creation waits for XShader's event and the
		// projector has no material until then.
		if (XShader.isInitSuccessful)
		{
			this.CreateMaterial();
		}
		else
		{
			XShader.onShaderInitFinish += new Action(this.CreateMaterial);
		}
		this.m_Projector.orthographic = true;
		// The projector copies the camera's projection so the texture lands on the same footprint
		// it was rendered from; CalcShadowBounds later sets both sizes together.
		this.m_Projector.orthographicSize = this.m_Camera.orthographicSize;
		this.m_Projector.farClipPlane = this.m_Camera.farClipPlane;
		this.m_Projector.nearClipPlane = this.m_Camera.nearClipPlane;
		this.m_Projector.aspectRatio = this.m_Camera.aspect;
		this.m_Projector.fieldOfView = this.m_Camera.fieldOfView;
		this.m_Projector.material = this.m_ProjMaterial;
		// Inverted mask: the projector skips every layer except ShadowsReceive.
		this.m_Projector.ignoreLayers = ~(1 << XProjShadow.s_ShadowsReceiveLayer);
		// Stays inactive until AddCast is called with a nonzero level.
		base.gameObject.SetActive(false);
	}

	private void CreateMaterial()
	{
		// Each shader is looked up through Shader.Find first and through XShader only when that
		// fails.
		this.m_ShaderCollect = Shader.Find("X_Shader/A_Default/FastShadowsProjCollect");
		if (!this.m_ShaderCollect)
		{
			this.m_ShaderCollect = XShader.GetShader("X_Shader/A_Default/FastShadowsProjCollect");
		}
		if (this.m_ShaderCollect != null)
		{
			// Replacement by the "RenderType" tag: each object the camera draws uses the subshader
			// of the collect shader whose RenderType matches its own, and objects with no match
			// are not drawn.
			this.m_Camera.SetReplacementShader(this.m_ShaderCollect, "RenderType");
		}
		this.m_Shader = Shader.Find("X_Shader/A_Default/FastShadowsProj");
		if (!this.m_Shader)
		{
			this.m_Shader = XShader.GetShader("X_Shader/A_Default/FastShadowsProj");
		}
		if (this.m_Shader)
		{
			this.m_ProjMaterial = XShader.GetMaterial("FastShadowsProj");
			if (!this.m_ProjMaterial)
			{
				this.m_ProjMaterial = new Material(this.m_Shader);
			}
			// The texture may not exist yet; ResizeRT binds it to the material once it is created.
			if (this.m_RenderTexture)
			{
				this.m_ProjMaterial.SetTexture("_ShadowTex", this.m_RenderTexture);
			}
		}
		this.m_Projector.material = this.m_ProjMaterial;
	}

	/// <summary>
	/// Releases the current texture, then builds a new one only when both sizes are nonzero, so
	/// (0,0) just releases it, as OnDestroy does.
	/// </summary>
	private void ResizeRT(int width, int height)
	{
		if (this.m_RenderTexture != null)
		{
			// The camera is detached before the texture is destroyed, so it never points at a
			// destroyed target.
			this.m_Camera.targetTexture = null;
			UnityEngine.Object.DestroyImmediate(this.m_RenderTexture);
			this.m_RenderTexture = null;
		}
		if (width != 0 && height != 0)
		{
			if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444))
			{
				// No depth buffer (0 bits); ARGB4444 is used where the platform supports it,
				// otherwise ARGB32.
				this.m_RenderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB4444);
			}
			else
			{
				this.m_RenderTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
			}
			this.m_RenderTexture.name = string.Format("{0} RenderTexture", base.name);
			this.m_RenderTexture.autoGenerateMips = false;
			this.m_RenderTexture.useMipMap = false;
			this.m_RenderTexture.anisoLevel = 0;
			this.m_RenderTexture.antiAliasing = 4;
			this.m_RenderTexture.filterMode = FilterMode.Bilinear;
			this.m_RenderTexture.wrapMode = TextureWrapMode.Clamp;
			this.m_RenderTexture.dimension = TextureDimension.Tex2D;
			// Both checks let this run before CreateMaterial has made the material.
			if (this.m_ProjMaterial != null)
			{
				this.m_ProjMaterial.SetTexture("_ShadowTex", this.m_RenderTexture);
			}
			if (this.m_Camera != null)
			{
				this.m_Camera.targetTexture = this.m_RenderTexture;
			}
		}
	}

	private void CheckRenderTexture()
	{
		if (this.m_OldTextureSize != this.textureSize)
		{
			this.ResizeRT(this.textureSize, this.textureSize);
			this.m_OldTextureSize = this.textureSize;
		}
	}

	/// <summary>
	/// Level 0 removes this renderer; any other level overwrites the level of the whole group.
	/// owner is stored only when the group is first created.
	/// </summary>
	public void AddCast(int id, Renderer renderer, int level, Transform owner)
	{
		if (level == 0)
		{
			this.RemoveCast(id, renderer);
		}
		else
		{
			XProjShadow.ShadowObject shadowObject;
			if (!this.m_CastShadowRenderers.TryGetValue(id, out shadowObject))
			{
				shadowObject = Pool<XProjShadow.ShadowObject>.Get();
				shadowObject.target = owner;
				this.m_CastShadowRenderers.Add(id, shadowObject);
			}
			shadowObject.level = level;
			if (!shadowObject.renderers.ContainsKey(renderer))
			{
				XProjShadow.ShadowObjectInfo shadowObjectInfo = Pool<XProjShadow.ShadowObjectInfo>.Get();
				shadowObjectInfo.gameObject = renderer.gameObject;
				shadowObjectInfo.transform = renderer.transform;
				shadowObjectInfo.layer = shadowObjectInfo.gameObject.layer;
				shadowObject.renderers.Add(renderer, shadowObjectInfo);
			}
			// Reactivates the instance on a cast unless shadowVisible is off.
			if (!base.gameObject.activeSelf && this.m_ShadowVisible)
			{
				base.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// When the group becomes empty it is reset and removed from the dictionary, and it goes back
	/// to the pool only inside the branch that held a blob shadow.
	/// </summary>
	public void RemoveCast(int id, Renderer renderer)
	{
		XProjShadow.ShadowObject shadowObject;
		XProjShadow.ShadowObjectInfo shadowObjectInfo;
		if (this.m_CastShadowRenderers.TryGetValue(id, out shadowObject) && shadowObject.renderers.TryGetValue(renderer, out shadowObjectInfo))
		{
			// References are cleared before pooling so the pooled record holds no scene objects.
			shadowObjectInfo.transform = null;
			shadowObjectInfo.gameObject = null;
			shadowObject.renderers.Remove(renderer);
			Pool<XProjShadow.ShadowObjectInfo>.Release(shadowObjectInfo);
			if (shadowObject.renderers.Count < 1)
			{
				shadowObject.level = 0;
				shadowObject.target = null;
				if (shadowObject.simpleShaodw)
				{
					XProjShadow.CacheSimpleShadow(shadowObject.simpleShaodw);
					shadowObject.simpleShaodw = null;
					Pool<XProjShadow.ShadowObject>.Release(shadowObject);
				}
				this.m_CastShadowRenderers.Remove(id);
			}
		}
	}

	/// <summary>
	/// Removes a whole group: its blob shadow goes back to the cache, and every record and the
	/// group itself go back to their pools.
	/// </summary>
	public void RemoveCast(int id)
	{
		XProjShadow.ShadowObject shadowObject;
		if (this.m_CastShadowRenderers.TryGetValue(id, out shadowObject))
		{
			shadowObject.level = 0;
			shadowObject.target = null;
			if (shadowObject.simpleShaodw)
			{
				XProjShadow.CacheSimpleShadow(shadowObject.simpleShaodw);
				shadowObject.simpleShaodw = null;
			}
			foreach (KeyValuePair<Renderer, XProjShadow.ShadowObjectInfo> current in shadowObject.renderers)
			{
				current.Value.transform = null;
				current.Value.gameObject = null;
				Pool<XProjShadow.ShadowObjectInfo>.Release(current.Value);
			}
			shadowObject.renderers.Clear();
			this.m_CastShadowRenderers.Remove(id);
			Pool<XProjShadow.ShadowObject>.Release(shadowObject);
		}
	}

	public void AddCast(Renderer renderer)
	{
	}

	public void AddCast(GameObject go)
	{
	}

	public void RemoveCast(GameObject go)
	{
	}

	public void RemoveCast(Renderer renderer)
	{
	}

	public bool Contains(Renderer renderer)
	{
		return false;
	}

	public void SetLight(Light light)
	{
		if (!(light == null) && !UnityExtension.IsNull(light))
		{
			this.SetDiraction(light.transform);
			// Strength is the light's shadowStrength minus 0.4, so 1 gives 0.6 and 0.3 gives -0.1.
			this.SetStrength(light.shadowStrength - 0.4f);
		}
	}

	public void SetDiraction(Transform target)
	{
		// Copies the local rotation, so directions match only when both parents share the same
		// world rotation.
		this.m_Transform.localRotation = target.localRotation;
	}

	public void SetDiraction(Vector3 target)
	{
		// Treats the vector as Euler angles in degrees.
		this.m_Transform.localRotation = Quaternion.Euler(target);
	}

	public void SetStrength(float v)
	{
		if (this.m_ProjMaterial != null)
		{
			this.m_ProjMaterial.SetFloat("_Strength", v);
		}
	}

	public void Clear()
	{
		if (!this.isDestroy)
		{
			base.gameObject.SetActive(false);
			// Keys are copied first because RemoveCast(id) removes entries from the dictionary
			// being iterated.
			int[] array = this.m_CastShadowRenderers.Keys.ToArray<int>();
			for (int i = 0; i < array.Length; i++)
			{
				this.RemoveCast(array[i]);
			}
		}
	}

	private void Update()
	{
		if (!this.isDestroy)
		{
			this.CheckRenderTexture();
			// With no groups, Update returns early and leaves the camera and projector as they
			// were last set.
			this.m_RendererCount = this.m_CastShadowRenderers.Count;
			if (this.m_RendererCount == 0)
			{
				return;
			}
			Transform transform = null;
			if (this.centerTransform)
			{
				transform = this.centerTransform;
			}
			else
			{
				transform = this.m_Transform;
			}
			if (transform)
			{
				bool flag = false;
				// Bounds start as a point at the center of the owners and grow through
				// Encapsulate.
				Vector3 v = this.CalcCenter();
				this.m_Bounds.center = v;
				this.m_Bounds.extents = Vector3.zero;
				foreach (KeyValuePair<int, XProjShadow.ShadowObject> current in this.m_CastShadowRenderers)
				{
					int level = current.Value.level;
					if (level >= 2)
					{
						if (current.Value.simpleShaodw)
						{
							XProjShadow.CacheSimpleShadow(current.Value.simpleShaodw);
							current.Value.simpleShaodw = null;
						}
						foreach (KeyValuePair<Renderer, XProjShadow.ShadowObjectInfo> current2 in current.Value.renderers)
						{
							Renderer key = current2.Key;
							// Destroyed renderers are skipped but stay registered until removed.
							if (key && !UnityExtension.IsNull(key))
							{
								GameObject gameObject = current2.Value.gameObject;
								Transform transform2 = current2.Value.transform;
								// Only renderers within m_ShadowDistance of the center transform,
								// or all of them when none is set, are switched to the cast layer,
								// added to the bounds and queued for layer restore. The bounds use
								// the renderer's size but the transform's position.
								if (!this.centerTransform || Vector3.Distance(transform2.position, transform.position) <= this.m_ShadowDistance)
								{
									// The layer is recaptured every frame just before the switch,
									// so OnPostRender restores whatever layer the object had this
									// frame.
									current2.Value.layer = current2.Value.gameObject.layer;
									if (gameObject.layer != XProjShadow.s_ShadowsCastLayer)
									{
										gameObject.layer = XProjShadow.s_ShadowsCastLayer;
									}
									Bounds bounds = default(Bounds);
									bounds.center = transform2.position;
									bounds.size = key.bounds.size;
									this.m_Bounds.Encapsulate(bounds);
									// Queued even when the object was already on the cast layer;
									// OnPostRender writes only when the layers differ.
									this.m_TempList.Add(current2.Value);
									flag = true;
								}
							}
						}
					}
					else if (level == 1)
					{
						if (!current.Value.simpleShaodw && current.Value.target)
						{
							// Can return null when the prefab is missing; the call repeats every
							// frame while the slot stays empty.
							current.Value.simpleShaodw = XProjShadow.CreateSimpleShadow();
							if (Application.isEditor && current.Value.simpleShaodw)
							{
								// In the editor the target must have a parent and a grandparent,
								// whose name labels the blob.
								current.Value.simpleShaodw.name = current.Value.target.parent.parent.name;
							}
						}
						if (current.Value.target && current.Value.simpleShaodw)
						{
							current.Value.simpleShaodw.position = current.Value.target.position;
						}
					}
					else if (current.Value.simpleShaodw)
					{
						XProjShadow.CacheSimpleShadow(current.Value.simpleShaodw);
						current.Value.simpleShaodw = null;
					}
				}
				// flag is true only when at least one level 2+ renderer passed the distance test;
				// otherwise the camera and projector are off this frame.
				this.m_Projector.enabled = flag;
				this.m_Camera.enabled = flag;
				if (flag)
				{
					this.m_Bounds.extents += Vector3.one * this.m_BoundsOffset;
					// Positions the camera over v and sizes both projections from the padded
					// extents.
					this.CalcShadowBounds(v);
					this.m_Bounds.center = v;
				}
			}
		}
	}

	/// <summary>
	/// Runs after this object's camera renders. Every renderer moved onto the cast layer in Update
	/// was queued in m_TempList with its prior layer, so it is put back here; without this,
	/// characters would stay on the cast layer and drop out of the main camera's culling mask.
	/// </summary>
	private void OnPostRender()
	{
		if (this.m_TempList.Count > 0)
		{
			foreach (XProjShadow.ShadowObjectInfo current in this.m_TempList)
			{
				// The object may have been destroyed between Update and rendering; Unity's null
				// check skips it.
				if (current.gameObject && current.gameObject.layer != current.layer)
				{
					current.gameObject.layer = current.layer;
				}
			}
			this.m_TempList.Clear();
		}
	}

	public void OnDrawGizmos()
	{
		Color color = Gizmos.color;
		Gizmos.color = Color.yellow;
		// DrawWireCube takes a size, and it is given the extents, so each edge is half the bounds'
		// full size.
		Gizmos.DrawWireCube(this.m_Bounds.center, this.m_Bounds.extents);
		Gizmos.color = color;
	}

	/// <summary>
	/// X and Z come out at the middle of the range spanned by qualifying owners, and Y at the
	/// highest owner; owners at (2,0,4) and (6,1,8) give (4,1,6).
	/// </summary>
	private Vector3 CalcCenter()
	{
		float num = 0f;
		// Seeds x and z with large values so the first position sets the minimum. The first
		// position also sets the maxima, so they hold for negative coordinates too.
		this.temp_v4.Set(999999f, 0f, 99999f, 0f);
		int num2 = 0;
		Transform transform = null;
		if (this.centerTransform)
		{
			transform = this.centerTransform;
		}
		else
		{
			transform = this.m_Transform;
		}
		foreach (KeyValuePair<int, XProjShadow.ShadowObject> current in this.m_CastShadowRenderers)
		{
			// Distance here uses the owner's position, while Update tests each renderer's own
			// position, so the two sets can differ.
			if (current.Value.level >= 2 && current.Value.target && (!this.centerTransform || Vector3.Distance(current.Value.target.position, transform.position) <= this.m_ShadowDistance))
			{
				num2++;
				Vector3 position = current.Value.target.position;
				if (position.x <= this.temp_v4.x)
				{
					this.temp_v4.x = position.x;
				}
				if (num2 == 1 || position.x >= this.temp_v4.y)
				{
					this.temp_v4.y = position.x;
				}
				if (position.z <= this.temp_v4.z)
				{
					this.temp_v4.z = position.z;
				}
				if (num2 == 1 || position.z >= this.temp_v4.w)
				{
					this.temp_v4.w = position.z;
				}
				if (num2 == 1 || position.y >= num)
				{
					num = position.y;
				}
			}
		}
		// With one owner min and max are already equal; with none the result traces to (999999, 0,
		// 0).
		if (num2 < 2)
		{
			this.temp_v4.y = this.temp_v4.x;
			this.temp_v4.z = this.temp_v4.w;
		}
		this.temp_v4.x = this.temp_v4.x + (this.temp_v4.y - this.temp_v4.x) * 0.5f;
		this.temp_v4.y = num;
		this.temp_v4.z = this.temp_v4.z + (this.temp_v4.w - this.temp_v4.z) * 0.5f;
		// The Vector4 converts to a Vector3, dropping w.
		return this.temp_v4;
	}

	public void CalcShadowBounds(Vector3 cetner)
	{
		this.m_Transform.position = cetner;
		// Moves back along forward by half the far clip, 250 with far 500, so the center sits
		// mid-depth in the view volume.
		this.m_Transform.position += -this.m_Transform.forward * this.m_Camera.farClipPlane * 0.5f;
		Vector3 extents = this.m_Bounds.extents;
		extents.y *= 0.5f;
		// Y is halved before the length is taken; extents (3,2,4) become (3,1,4), giving a size of
		// about 5.10.
		float num = extents.magnitude;
		this.m_Camera.orthographicSize = (this.m_Projector.orthographicSize = num);
	}

	private void OnDestroy()
	{
		if (this.m_RenderTexture != null)
		{
			this.ResizeRT(0, 0);
		}
		// isDestroy makes later Update and Clear calls do nothing.
		this.isDestroy = true;
	}
}
