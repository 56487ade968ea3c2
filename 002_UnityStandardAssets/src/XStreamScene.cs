/*
 * Streams scene pieces in and out by distance from the camera. Start builds a CullingGroup with
 * one bounding sphere per streamObjects entry. Its state callback and OnLoadLevelChange queue
 * indices in m_WaitLoadQueue. At most one LoadCoroutine runs at a time, loading the queue head
 * through the game interface and instantiating it under a child transform. Update keeps the
 * culling camera and distance bands current, and OnDestroy destroys loaded instances and disposes
 * the group.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;


public class XStreamScene : MonoBehaviour
{
	public enum LoadLevel
	{
		None = 0,
		Low = 1,
		/// <summary>
		/// Lowest has the same value as Low, so the two names mean the same level.
		/// </summary>
		Lowest = Low,
		High = 2,
	}

	/// <summary>
	/// This field is static, so one bias scales the distance bands of every XStreamScene, and
	/// Update applies any change.
	/// </summary>
	public static float streamLoadBias = 1.0f;      //全局streaming加载距离偏移量

	[SerializeField]
	private float[] m_CullingDistances = new float[]{ 0, 10, 20, 50 };    //包围盒加载范围距离


	[Serializable]
	public class XStreamObject
	{
		public string assetName;                    //资源名称 配合GetGameObject
		public LoadLevel loadLevel;                 //包围盒加载模式
		public Bounds bounds;                       //包围盒
		[NonSerialized]
		public XStreamSceneObject ssObject;         //XStreamSceneObject
		/// <summary>
		/// Child index of this transform; -1 or any out-of-range value uses this transform itself.
		/// </summary>
		public int parentNodeIdx = -1;					//挂载父节点
	}

	[SerializeField]
	[HideInInspector]
	private LoadLevel m_CurrentLoadLevel = LoadLevel.High;    //当前模式
	public LoadLevel currentLoadLevel
	{
		get { return m_CurrentLoadLevel; }
		set
		{
			if (m_CurrentLoadLevel == value)
				return;
			m_CurrentLoadLevel = value;
			OnLoadLevelChange();
		}

	}

	public UnityEngine.ShaderVariantCollection svc;		//使用的shader集合
	public string assetPath;  //资源目录
	public bool drawGizom = false;								//编辑器模式下是否显示包围盒

	private float[] m_CurrentDistances;

	public XStreamObject[] streamObjects;

	private Transform m_Transform;

	private CullingGroup m_CullingGroup;
	public CullingGroup cullingGroup
	{
		get { return m_CullingGroup; }
	}

	private BoundingSphere[] m_BoundingSpheres;                              //包围盒
	private Coroutine m_LoadCoroutine;										 //加载
	private Transform m_ReferenceTarget;										 //挂载对象
	/// <summary>
	/// Indices into streamObjects, and the entry at position 0 is the one being loaded.
	/// </summary>
	private List<int> m_WaitLoadQueue = new List<int>();					 //待加载队列


	private float m_LastStreamLoadBias = 1.0f;
	private bool isDestory = false;

	private void Awake()
	{
		m_Transform = transform;
	}

	private void Start()
	{
		InitCullingGroup();
	}

	/// <summary>
	/// 初始化包围盒检测
	/// </summary>
	private void InitCullingGroup()
	{
		//有了就不必再次创建
		if (m_CullingGroup != null)
			return;

		if (streamObjects == null || streamObjects.Length < 1)
			return;

		m_CullingGroup = new CullingGroup();

		m_CullingGroup.onStateChanged += OnStateCullingGroupChagned;

		m_BoundingSpheres = new BoundingSphere[streamObjects.Length];

		for (int i = 0; i < m_BoundingSpheres.Length; i++)
		{
			m_BoundingSpheres[i].position = streamObjects[i].bounds.center;

			// The extents magnitude is half the box diagonal, so the sphere encloses the whole
			// box.
			m_BoundingSpheres[i].radius = streamObjects[i].bounds.extents.magnitude;
		}

		m_CullingGroup.SetBoundingSpheres(m_BoundingSpheres);

		m_CullingGroup.SetBoundingSphereCount(streamObjects.Length);

		m_CullingGroup.SetBoundingDistances(m_CullingDistances);
	}

	/// <summary>
	/// 配置相机包围盒
	/// </summary>
	/// <param name="cam"></param>
	public void SetCullingGroupCamera(Camera cam)
	{
		if (m_CullingGroup != null)
			m_CullingGroup.targetCamera = cam;
	}

	/// <summary>
	/// 检测回调
	/// </summary>
	/// <param name="e"></param>
	private void OnStateCullingGroupChagned(CullingGroupEvent e)
	{
		var sobject = streamObjects[e.index];

		if (e.hasBecomeVisible)
		{

			if (sobject.ssObject)
				return;

			// An object whose loadLevel equals the current level is skipped unless that level is
			// High.
			if (currentLoadLevel == sobject.loadLevel && sobject.loadLevel != LoadLevel.High)
				return;

			if (m_WaitLoadQueue.Contains(e.index))
				return;

			m_WaitLoadQueue.Add(e.index);

			StartLoadCoroutine();
		}
		else if (e.hasBecomeInvisible)
		{
			// This only removes the index from the queue; an instance that is already loaded
			// stays.
			if (m_WaitLoadQueue.Contains(e.index))
				m_WaitLoadQueue.Remove(e.index);
		}
	}

	/// <summary>
	/// 级别修改处理
	/// </summary>
	public void OnLoadLevelChange()
	{
		if (m_CullingGroup == null)
			return;
		if (streamObjects == null || streamObjects.Length < 1)
			return;
		XStreamObject obj = null;
		for (int i = 0; i < streamObjects.Length; i++)
		{
			obj = streamObjects[i];
			// This uses the same rule as the visibility callback: matching non-High objects are
			// destroyed and removed from the queue, and the rest are queued if they are visible
			// and not yet loaded.
			if (obj.loadLevel == currentLoadLevel && obj.loadLevel != LoadLevel.High)
			{
				if (obj.ssObject)
				{
					//资源卸载
					if (null != XSInterface.gameInterface)
					{
						XSInterface.gameInterface.DestroyAsset(obj.ssObject.gameObject, 0f);
					}

					obj.ssObject = null;
				}
				if (m_WaitLoadQueue.Contains(i))
					m_WaitLoadQueue.Remove(i);
			}
			else
			{
				if (!obj.ssObject && m_CullingGroup.IsVisible(i) && !m_WaitLoadQueue.Contains(i))
				{
					m_WaitLoadQueue.Add(i);
					StartLoadCoroutine();
				}
			}
		}
	}

	private void Update()
	{
		if (m_CullingGroup == null)
			return;

		// Restarts loading after OnDisable cleared the handle, since StartLoadCoroutine does
		// nothing while the component is inactive.
		if (m_WaitLoadQueue.Count > 0 && m_LoadCoroutine == null)
			StartLoadCoroutine();

		// Example: a bias of 1.5 turns the bands 0, 10, 20, 50 into 0, 15, 30, 75. The last bias
		// starts at 1, so with a bias of 1 the bands set in InitCullingGroup stay.
		if (m_LastStreamLoadBias != streamLoadBias)
		{
			if (m_CurrentDistances == null || m_CurrentDistances.Length != m_CullingDistances.Length)
				m_CurrentDistances = new float[m_CullingDistances.Length];
			for (int i = 0; i < m_CullingDistances.Length; i++)
			{
				m_CurrentDistances[i] = m_CullingDistances[i] * streamLoadBias;
			}
			m_CullingGroup.SetBoundingDistances(m_CurrentDistances);
			m_LastStreamLoadBias = streamLoadBias;
		}

		Camera cam = null;

		if (null != XSInterface.gameInterface)
		{
			cam = XSInterface.gameInterface.GetMainCamera();
		}

		if (!cam)
		{
			cam = Camera.main;
		}

		if (!cam)
		{
			cam = Camera.current;
		}

		// Only a game camera is accepted, and the reference point for the distance bands follows
		// its transform.
		if (cam && cam.cameraType == CameraType.Game && cullingGroup.targetCamera != cam)
		{
			m_CullingGroup.targetCamera = cam;
            m_ReferenceTarget = cam.transform;
			m_CullingGroup.SetDistanceReferencePoint(m_ReferenceTarget);
		}
	}

	private Transform GetParentNode(int idx)
	{
		if (idx < 0 || idx >= m_Transform.childCount)
			return m_Transform;
		var tar = m_Transform.GetChild(idx);
		if (tar == null)
			return m_Transform;
		return tar;
	}

	private void StartLoadCoroutine()
	{
		if (!isActiveAndEnabled)
			return;
		if (m_LoadCoroutine != null)
			return;
		m_LoadCoroutine = StartCoroutine(LoadCoroutine());
	}

	private IEnumerator LoadCoroutine()
	{
		while (m_WaitLoadQueue.Count > 0)
		{
			var sobject = streamObjects[m_WaitLoadQueue[0]];

			yield return Load(sobject);

			// The head is removed only if it is still the object just loaded; if it was dropped
			// during the load, the new head is loaded next instead of being removed.
			if (m_WaitLoadQueue.Count > 0 && streamObjects[m_WaitLoadQueue[0]] == sobject )
			{
               m_WaitLoadQueue.RemoveAt(0);
            }
        }

		m_LoadCoroutine = null;
	}

	private IEnumerator Load(XStreamObject sobject)
	{
		// Without a game interface nothing is loaded, and LoadCoroutine then drops the entry.
		if (XSInterface.gameInterface != null)
		{
			yield return XSInterface.gameInterface.LoadAssetCoroutine(sobject.assetName);

			// The object is instantiated only if it is still at the queue head after the
			// asynchronous load, so one that became invisible or was unloaded meanwhile is not
			// placed.
			if (m_WaitLoadQueue.Count > 0 && streamObjects[m_WaitLoadQueue[0]] == sobject)
			{
				var prefInstGo = XSInterface.gameInterface.CacheInstantiateRawObject<UnityEngine.GameObject>(sobject.assetName, GetParentNode(sobject.parentNodeIdx));
				if (prefInstGo)
				{
					sobject.ssObject = prefInstGo.GetComponent<XStreamSceneObject>();
				}
			}
		}
		yield break;
	}

	private void OnDrawGizmos()
	{
		if (!drawGizom || streamObjects == null || streamObjects.Length < 1)
			return;

		var oldColor = Gizmos.color;
		var dColor = Color.white;
		var lColor = Color.green;

		dColor.a = 0.3f;
		lColor.a = 0.2f;

		foreach (var obj in streamObjects)
		{
			Gizmos.color = dColor;
			// Green marks a loaded object and translucent white one that is not loaded.
			if (obj.ssObject)
				Gizmos.color = lColor;
			Gizmos.DrawWireSphere(obj.bounds.center, obj.bounds.extents.magnitude);
		}

		Gizmos.color = oldColor;
	}

	private void OnDisable()
	{
		// Clearing the handle lets Update start a fresh loader once the component is enabled
		// again.
		m_LoadCoroutine = null;
	}

	public void OnDestroy()
	{
		isDestory = true;
		if (streamObjects != null && streamObjects.Length > 0)
		{
			foreach (var obj in streamObjects)
			{
				if (obj.ssObject)
				{
					if (XSInterface.gameInterface != null)
					{
						XSInterface.gameInterface.DestroyAsset(obj.ssObject.gameObject, 0f);
					}
				}
			}
		}

		if (m_CullingGroup != null)
		{
			m_CullingGroup.Dispose();
			m_CullingGroup = null;
		}
	}
}
