/*
 * Wraps a Unity CullingGroup of fixed capacity and maps each ICulling object to one
 * bounding-sphere slot. Awake builds the group, the sphere array and the slot tables.
 * AddCullingObject assigns a slot, UpdateBoundingSphere moves that slot's sphere, and
 * RemoveCullingObject parks the sphere far below the scene and frees the slot. The engine reports
 * visibility and distance-band changes through OnStateChanged, which forwards them to the object
 * in the slot and to onVisibleEvent and onDistanceEvent. Update refreshes the distance reference
 * point each frame, and Dispose, called from OnDestroy, releases the group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class XCullingGroup : MonoBehaviour, System.IDisposable
{
	/// <summary>
	/// Implemented by managed objects; AddCullingObject and RemoveCullingObject set and clear
	/// cullingGroup.
	/// </summary>
	public interface ICulling
	{
		XCullingGroup cullingGroup { get; set; }
		void OnXCullingVisible(bool visible);
		/// <summary>
		/// lod is the distance band index and lodMax the number of distances; with distances {2, 5,
		/// 10}, an object 4 units away is in band 1.
		/// </summary>
		void OnXCullingDistance(int lod, int lodMax);
	}
	/// <summary>
	/// Editor调试用的Gizmo显示
	/// </summary>
	public bool gizmoDraw = true;

	/// <summary>
	/// 序列化的最大容量（管理物体数量
	/// </summary>
	[SerializeField]
	private int m_CapacitySize = 512;
	/// <summary>
	/// 内部用于管理的写视距离（未序列化会导致OnEnable的时候丢失
	/// </summary>
	[SerializeField]
	private float[] m_Distances = new float[] { 2, 5, 10 };

	/// <summary>
	/// 当前写入位置
	/// </summary>
	private int m_CullinWpos = 0;

	/// <summary>
	/// 引擎级性能优化的裁剪器（C++端10x10官方实验测试3倍性能）
	/// </summary>
	private CullingGroup m_CullingGroup;
	/// <summary>
	/// 位置信息结构体数组
	/// </summary>
	private BoundingSphere[] m_BoundingSpheres;
	/// <summary>
	/// 回调接口
	/// </summary>
	private ICulling[] m_ICullings;
	/// <summary>
	/// 索引数据缓冲区（可展示给逻辑层）
	/// </summary>
	private int[] m_QueryResult;

	[SerializeField]
	private UnityEngine.Camera m_TargetCamera;
	[SerializeField]
	private UnityEngine.Transform m_ReferenceTransform;
	//直接获取影响效率！！
	public CullingGroup cullingGroup {
		get { return m_CullingGroup; }
	}
	/// <summary>
	/// 写视距离
	/// </summary>
	public float[] distances {
		get { return m_Distances; }
		// Valid only between Awake and Dispose, since it writes straight to the group.
		set
		{
			m_Distances = value;
			m_CullingGroup.SetBoundingDistances(value);
		}
	}
	/// <summary>
	/// 就算OnVisibleEvent和ICulling接口方法一样，这个仍然不会被替换，多一个回调用以和其他逻辑兼容
	/// </summary>
	public UnityAction<ICulling,bool> onVisibleEvent { get; set; }

	public UnityAction<ICulling, int, int> onDistanceEvent { get; set; }

	/// <summary>
	/// 相机
	/// </summary>
	public UnityEngine.Camera targetCamera
	{
		get { return m_TargetCamera; }
		set
		{
			m_TargetCamera = value;
			m_CullingGroup.targetCamera = value;
			// The reference point follows the camera only when none was set; the group is not told
			// here and picks it up on the next Update.
			if (m_TargetCamera && !m_ReferenceTransform)
			{
				m_ReferenceTransform = m_TargetCamera.transform;
			}
		}
	}
	/// <summary>
	/// 计算距离的参考点，默认是相机
	/// 设定参考点会自动重新计算
	/// </summary>
	public UnityEngine.Transform referenceTransform
	{
		get { return m_ReferenceTransform; }
		set
		{
			m_ReferenceTransform = value;
			m_CullingGroup.SetDistanceReferencePoint(m_ReferenceTransform);
		}
	}
	//初始化操作
	void Awake()
	{
		m_CullingGroup = new CullingGroup();
		m_CullingGroup.enabled = true;
		m_CullingGroup.onStateChanged += OnStateChanged;
		m_ObjectToIndexDic = new Dictionary<ICulling, int>();

		// Every slot starts parked at y = -999999 with radius 0, and the count is the full
		// capacity, so all slots are evaluated whether used or not.
		m_BoundingSpheres = new BoundingSphere[m_CapacitySize];
		var wpos = new Vector3(0, -999999f, 0);
		for (int idx = 0; idx < m_BoundingSpheres.Length; ++idx)
		{
			m_BoundingSpheres[idx].position = wpos;
		}
		m_ICullings = new ICulling[m_CapacitySize];
		m_QueryResult = new int[m_CapacitySize];

		// UpdateBoundingSphere and RemoveCullingObject later write into this same array instead of
		// passing it again.
		m_CullingGroup.SetBoundingSpheres(m_BoundingSpheres);
		m_CullingGroup.SetBoundingSphereCount(m_BoundingSpheres.Length);
		m_CullingGroup.SetBoundingDistances(m_Distances);

		m_CullingGroup.targetCamera = m_TargetCamera;
		if (m_TargetCamera && !m_ReferenceTransform)
		{
			m_ReferenceTransform = m_TargetCamera.transform;
		}
		m_CullingGroup.SetDistanceReferencePoint(m_ReferenceTransform);
	}
	//运行时
	void Update()
	{
		//这是必要的！测试总结：因为运动中的物体距离不会动态刷新，导致物体越远，不再运动状态的误差越大
		//打上View调试会更加明显
		m_CullingGroup.SetDistanceReferencePoint(m_ReferenceTransform);
	}

	/// <summary>
	/// 变化事件（视距＆看得到
	/// </summary>
	/// <param name="sphere"></param>
	void OnStateChanged(CullingGroupEvent sphere)
	{
		// Becoming visible needs both flags; events for empty slots are ignored.
		if (sphere.isVisible && sphere.hasBecomeVisible)
		{
			if (m_ICullings[sphere.index] != null)
			{
				m_ICullings[sphere.index].OnXCullingVisible(true);
				if (onVisibleEvent != null)
				{
					onVisibleEvent(m_ICullings[sphere.index], true);
				}
			}
		}
		else if (sphere.hasBecomeInvisible)
		{
			if (m_ICullings[sphere.index] != null)
			{
				m_ICullings[sphere.index].OnXCullingVisible(false);
				if (onVisibleEvent != null)
				{
					onVisibleEvent(m_ICullings[sphere.index], false);
				}
			}
		}
		// Runs apart from the visibility branch, so one event can give both callbacks; e.g. moving
		// from 4 to 6 units with {2, 5, 10} reports band 2 of 3.
		if (sphere.previousDistance != sphere.currentDistance
			&& m_Distances != null && m_Distances.Length > 0
			&& m_ICullings[sphere.index] != null)
		{
			m_ICullings[sphere.index].OnXCullingDistance(sphere.currentDistance, m_Distances.Length);
			if (onDistanceEvent != null)
			{
				onDistanceEvent(m_ICullings[sphere.index], sphere.currentDistance, m_Distances.Length);
			}
		}
	}

	private Dictionary<ICulling, int> m_ObjectToIndexDic;
	/// <summary>
	/// 添加一个被管理的物体。
	/// 会在cullingObject.OnCullingVisible进行第一次回调
	/// </summary>
	/// <param name="cullingObject">物体对象，实现接口ICulling</param>
	public void AddCullingObject(ICulling cullingObject)
	{
		// The slot after m_CullinWpos is tried, wrapping to 0 from the last slot: on a fresh group
		// with capacity 512 the first object gets slot 1, and slot 0 is reached only after
		// m_CullinWpos hits 511.
		int index = 0;
		if (m_CullinWpos >= m_BoundingSpheres.Length - 1)
		{
			m_CullinWpos = 0;
			index = m_CullinWpos;
		}
		else
		{
			index = m_CullinWpos + 1;
		}
		// A duplicate is rejected before anything changes.
		if (m_ObjectToIndexDic.ContainsKey(cullingObject))
		{
			Debug.LogErrorFormat("XCullingGroup::AddCullingObject m_ObjectToIndexDic exist. {0}", cullingObject);
			return;
		}

		// If the chosen slot is taken, the first free slot from 0 is used; if none is free, the
		// add is logged and dropped.
		if (m_ICullings[index] != null)//回滚时发现循环队列追尾
		{
			//使用新的最大
			for (int idx = 0; idx < m_ICullings.Length; ++idx)
			{
				if (m_ICullings[idx] == null)
				{
					index = idx;
					break;
				}
			}
			if (m_ICullings[index] != null)
			{
				Debug.LogErrorFormat("XCullingGroup::AddCullingObject Sapce() failed. {0}", m_CullinWpos);
				return;
			}
		}
		m_CullinWpos = index;

		m_ICullings[index] = cullingObject;
		m_ObjectToIndexDic.Add(cullingObject, index);
		cullingObject.cullingGroup = this;
	}
	/// <summary>
	/// 移除一个被管理的物体
	/// </summary>
	/// <param name="cullingObject"></param>
	public void RemoveCullingObject(ICulling cullingObject)
	{
		int index = this.GetCullingObjectIndex(cullingObject);
		if (index < 0 || index >= m_BoundingSpheres.Length)
		{
			Debug.LogErrorFormat("XCullingGroup::RemoveCullingObject idx range invalid. {0}:{1}  {2}", index, m_CullinWpos, cullingObject);
			return;
		}
		// Parking the sphere moves it out of view; the radius is left as it was, and the slot can
		// be reused by the next add.
		m_BoundingSpheres[index].position = new Vector3(0, -999999f, 0);
		m_ICullings[index] = null;
		m_ObjectToIndexDic.Remove(cullingObject);
		cullingObject.cullingGroup = null;
	}

	/// <summary>
	/// 变化剔除数组容器里面的数据并等待更新
	/// </summary>
	/// <param name="cullingObject"></param>
	/// <param name="pos"></param>
	/// <param name="radius"></param>
	public void UpdateBoundingSphere(ICulling cullingObject, Vector3 pos, float radius)
	{
		int idx = this.GetCullingObjectIndex(cullingObject);
		if (idx < 0 || idx >= m_BoundingSpheres.Length)
		{
			Debug.LogErrorFormat("XCullingGroup::UpdateBoundingSphere idx range invalid. {0}:{1}  {2}", idx, m_CullinWpos, cullingObject);
			return;
		}
		// Takes effect when the group next evaluates; unregistered objects are logged and ignored.
		m_BoundingSpheres[idx].position = pos;
		m_BoundingSpheres[idx].radius = radius;
	}

	/// <summary>
	/// 掩码的可见性获取
	/// </summary>
	/// <param name="cullingObject"></param>
	/// <returns></returns>
	public bool IsVisible(ICulling cullingObject)
	{
		int idx = GetCullingObjectIndex(cullingObject);
		if (idx < 0 || idx >= m_BoundingSpheres.Length)
		{
			Debug.LogErrorFormat("XCullingGroup::IsVisible idx range invalid. {0}:{1}  {2}", idx, m_CullinWpos, cullingObject);
			return false;
		}
		// Unregistered objects give false here and -1 from GetDistance, after logging.
		return m_CullingGroup.IsVisible(idx);
	}

	/// <summary>
	/// 掩码的的视距获取
	/// </summary>
	/// <param name="cullingObject"></param>
	/// <returns></returns>
	public int GetDistance(ICulling cullingObject)
	{
		int idx = GetCullingObjectIndex(cullingObject);
		if (idx < 0 || idx >= m_BoundingSpheres.Length)
		{
			Debug.LogErrorFormat("XCullingGroup::GetDistance idx range invalid. {0}:{1}  {2}", idx, m_CullinWpos, cullingObject);
			return -1;
		}
		return m_CullingGroup.GetDistance(idx);
	}

	/// <summary>
	/// 索引获取物体对象
	/// </summary>
	/// <param name="idx"></param>
	/// <returns></returns>
	public ICulling GetCullingObjectByIndex(int idx)
	{
		if (idx < 0 || idx >= m_BoundingSpheres.Length)
		{
			Debug.LogErrorFormat("XCullingGroup::GetCullingObjectByIndex idx range invalid. {0}:{1} ", idx, m_CullinWpos);
			return null;
		}
		return m_ICullings[idx];
	}

	private int GetCullingObjectIndex(ICulling cullingObject)
	{
		int index = -1;
		// Returns -1 for any object not registered.
		if (!m_ObjectToIndexDic.TryGetValue(cullingObject, out index)) index = -1;
		return index;
	}

	/// <summary>
	/// 查询数列
	/// </summary>
	/// <param name="result"></param>
	/// <param name="firstIndex"></param>
	/// <returns>非容量长度，索引范围可能只有前10个</returns>
	public int QueryIndices(bool visible, out int[] result, int firstIndex)
	{
		// result always points at the one shared buffer, which the next query overwrites; only the
		// first returned-count entries are meaningful.
		result = m_QueryResult;
		return m_CullingGroup.QueryIndices(visible, m_QueryResult, firstIndex);
	}

	/// <summary>
	/// 清空容器数据，(但是会保留序列化设定的距离与大小
	/// </summary>
	public void Clear()
	{
		// Empties the slot tables and write position, but leaves sphere positions and the objects'
		// cullingGroup references as they were.
		m_CullinWpos = 0;
		m_ObjectToIndexDic.Clear();
		for (int idx = 0; idx < m_ICullings.Length; ++idx)
		{
			m_ICullings[idx] = null;
		}
	}

	public void Dispose()
	{
		if (cullingGroup != null)
		{
			// Unsubscribes before disposing; clearing the field makes a second call do nothing.
			m_CullingGroup.onStateChanged -= OnStateChanged;
			m_CullingGroup.Dispose();
			m_CullingGroup = null;
		}
	}

	void OnDestroy()
	{
		Dispose();
	}
}
