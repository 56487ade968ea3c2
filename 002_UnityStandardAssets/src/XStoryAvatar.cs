/*
 * Keeps a set of avatar parts on one GameObject, one XStoryAvatarPart component per integer type,
 * and relays change notifications between them. AddPart creates the component the first time a
 * type is used, then either hands it spawned skeleton and mesh objects or stores asset names on
 * it. Parts report skeleton changes through OnPreSkeletionChange and OnSkeletionChange. These
 * forward each change to every other part whose attachPartType equals the changed part's type,
 * then raise the public callbacks. Shadow settings fan out to all parts, and Clear, which
 * OnDestroy also runs, clears each part and empties the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class XStoryAvatar : MonoBehaviour
{
	#region 供外部调用接口
	public System.Action<XStoryAvatarPart> onSkeletonChange{get; set;}
	public System.Action<XStoryAvatarPart> onMeshChange{get; set;}
	public System.Action<XStoryAvatarPart> onPreSkeletionChange{get; set;}
	public Transform CacheTransform { get { if (m_Transform == null) { m_Transform = transform; } return m_Transform; } }
	public bool isUI { get { return m_IsUI; } set { m_IsUI = value; } }

	/// <summary>
	/// SetPartData runs only when the type is new, so attachPartType and attachBoneName passed on
	/// later calls for the same type are ignored.
	/// </summary>
	public XStoryAvatarPart AddPart(int type, GameObject skeleton, GameObject mesh = null, int attachPartType = -1, string attachBoneName = null)
	{
		if (m_AllParts == null)
		{
			m_AllParts = new Dictionary<int, XStoryAvatarPart>();
		}
		XStoryAvatarPart part;
		if (!m_AllParts.TryGetValue(type, out part))
		{
			part = gameObject.AddComponent<XStoryAvatarPart>();
			part.xStoryAvatar = this;
			m_AllParts.Add(type, part);

			part.SetPartData(type, attachPartType, attachBoneName);
		}
		if (skeleton != null)
		{
			// The key is the object's name with "Clone" replaced by ".prefab". Dictionary.Add
			// throws if that key is already in the part's table, so adding the same object twice
			// to one part fails.
			var key = skeleton.name.Replace("Clone", ".prefab");
			part.m_SkeletonGameObjectDic.Add(key, skeleton);
			part.InitSkeleton(skeleton);
		}
		if (mesh != null)
		{
			var key = mesh.name.Replace("Clone", ".prefab");
			part.m_MeshGameObjectDic.Add(key, mesh);
			part.InitMesh(mesh);
		}
		return part;
	}
	public XStoryAvatarPart AddPart(int type, string skeleton, string mesh = null, int attachPartType = -1, string attachBoneName = null)
	{
		if(m_AllParts == null)
		{
			m_AllParts = new Dictionary<int, XStoryAvatarPart>();
		}
		XStoryAvatarPart part;
		if(!m_AllParts.TryGetValue(type, out part))
		{
			part = gameObject.AddComponent<XStoryAvatarPart>();
			part.xStoryAvatar = this;
			m_AllParts.Add(type, part);

			part.SetPartData(type, attachPartType, attachBoneName);
		}
		// Both names are overwritten on every call, including with null, and nothing is loaded
		// here.
		part.meshAsset = mesh;
		part.skeletonAsset = skeleton;
		return part;
	}

	public XStoryAvatarPart GetPart(int type)
	{
		if(m_AllParts == null || !m_AllParts.ContainsKey(type))
		{
			return null;
		}
		return m_AllParts[type];
	}

	public void OnPreSkeletionChange(XStoryAvatarPart targetPart)
	{
		if (m_AllParts != null)
		{
			foreach (var item in m_AllParts)
			{
				// Dependent parts are notified before the public callback. The changed part itself
				// is skipped even if it names its own type as its attach target.
				if (item.Value != targetPart && item.Value.attachPartType == targetPart.partType)
				{
					item.Value.OnAttachPreSkeletionChange(targetPart);
				}
			}
		}
		if (onPreSkeletionChange != null)
		{
			onPreSkeletionChange(targetPart);
		}
	}

	public void OnSkeletionChange(XStoryAvatarPart targetPart)
	{
		if(m_AllParts != null)
		{
			foreach(var item in m_AllParts)
			{
				if(item.Value != targetPart && item.Value.attachPartType == targetPart.partType)
				{
					item.Value.OnAttachSkeletionChange(targetPart);
				}
			}
		}
		if (onSkeletonChange != null)
		{
			onSkeletonChange(targetPart);
		}
	}

	public void OnMeshChange(XStoryAvatarPart targetPart)
	{
		if (onMeshChange != null)
		{
			onMeshChange(targetPart);
		}
	}

	public bool isCastShadow {
		set {
			// Parts are updated only on a real change, so setting the serialized starting value
			// again does nothing. Each part receives the negated flag.
			if(m_IsCastShadow == value)
			{
				return;
			}
			m_IsCastShadow = value;
			if(m_AllParts != null)
			{
				foreach (var item in m_AllParts)
				{
					item.Value.UpdateShadow(!m_IsCastShadow);
				}
			}
		}
		get { return m_IsCastShadow; }
	}

	public void Clear()
	{
		if(m_AllParts != null)
		{
			foreach(var item in m_AllParts)
			{
				item.Value.Clear();
			}
			m_AllParts.Clear();
		}
	}

	#endregion



	#region 私有方法
	[SerializeField]
	private bool m_IsCastShadow;
	private Transform m_Transform;
	private Dictionary<int, XStoryAvatarPart> m_AllParts;

	void OnDestroy()
	{
		Clear();
	}

	[SerializeField]
	private bool m_IsUI;

	#endregion
}
