/*
 * Holds the parts of one avatar in a dictionary keyed by an int part type and passes change events
 * between them. AddPart creates a part the first time its type is asked for, links the part back
 * to this object and sets its attach data, then gives it any skeleton or mesh passed in. Later
 * calls with the same type reuse that part and only load the new assets. When a part reports a
 * skeleton change, every other part whose attachPartType equals that part's type is told first,
 * and then the public callback runs. The isCastShadow setter sends the inverse of the new value to
 * every part.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// 角色部件信息
/// </summary>
public class XStoryAvatarPlayable
{
    [SerializeField] private bool m_IsCastShadow = false;

    public Transform m_Transform = null;

    /// <summary>
    /// 角色部件
    /// </summary>
    public Dictionary<int, XStoryAvatarPartPlayable> m_AllParts = null;

    [SerializeField] private bool m_IsUI = false;

    /// <summary>
    /// 骨骼改变监听
    /// </summary>
    public System.Action<XStoryAvatarPartPlayable> onSkeletonChange { get; set; }

    public System.Action<XStoryAvatarPartPlayable> onMeshChange { get; set; }

    /// <summary>
    /// 骨骼改变监听
    /// </summary>
    public System.Action<XStoryAvatarPartPlayable> onPreSkeletionChange { get; set; }

    public Transform CacheTransform { get { return m_Transform; } }

    /// <summary>
    /// 是近景模式(即Timeline中UI的模式)
    /// </summary>
    public bool isUI { get { return m_IsUI; } set { m_IsUI = value; } }

    public PlayableDirector director;
    public GameObject parent;

    public XStoryAvatarPartPlayable AddPart(int type, GameObject skeleton, GameObject mesh = null, int attachPartType = -1, string attachBoneName = null)
    {
        if (m_AllParts == null) m_AllParts = new Dictionary<int, XStoryAvatarPartPlayable>();

        XStoryAvatarPartPlayable part;
        // Attach data is set only when the part is created, so a repeat call with a different
        // attachPartType or attachBoneName keeps the first values.
        if (!m_AllParts.TryGetValue(type, out part))
        {
            part = new XStoryAvatarPartPlayable();
            part.xStoryAvatar = this;

            m_AllParts.Add(type, part);
            part.SetPartData(type, attachPartType, attachBoneName);


        }
        // A null skeleton or mesh leaves the current one in place, so AddPart(type, null, mesh)
        // swaps only the mesh.
        if (skeleton != null)
        {
            part.InitSkeleton(skeleton);
        }
        if (mesh != null)
        {
            part.InitMesh(mesh);
        }

        return part;

    }
    public XStoryAvatarPartPlayable GetPart(int type)
    {
        // Returns null both when no part was ever added and when the type is missing.
        if (m_AllParts == null || !m_AllParts.ContainsKey(type))
            return null;

        return m_AllParts[type];
    }

    public void OnPreSkeletionChange(XStoryAvatarPartPlayable targetPart)
    {
        if (m_AllParts != null)
        {
            foreach (KeyValuePair<int, XStoryAvatarPartPlayable> pair in m_AllParts)
            {
                XStoryAvatarPartPlayable part = pair.Value;
                // The changing part is skipped so it is not told about its own change. Only parts
                // attached to its type are notified.
                if (part != targetPart)
                {
                    if (part.attachPartType == targetPart.partType)
                    {
                        part.OnAttachPreSkeletionChange(targetPart);
                    }
                }
            }
        }
        if (onPreSkeletionChange != null)
        {
            onPreSkeletionChange(targetPart);
        }
    }

    public void OnSkeletionChange(XStoryAvatarPartPlayable targetPart)
    {

        if (m_AllParts != null)
        {
            foreach (KeyValuePair<int, XStoryAvatarPartPlayable> pair in m_AllParts)
            {
                XStoryAvatarPartPlayable part = pair.Value;
                if (part != targetPart)
                {
                    if (part.attachPartType == targetPart.partType)
                    {
                        part.OnAttachSkeletionChange(targetPart);
                    }
                }
            }
        }
        if (onSkeletonChange != null)
        {
            onSkeletonChange(targetPart);
        }
    }

    /// <summary>
    /// Unlike skeleton changes, mesh changes go only to the callback and not to attached parts.
    /// </summary>
    public void OnMeshChange(XStoryAvatarPartPlayable targetPart)
    {
        if (onMeshChange != null)
        {
            onMeshChange(targetPart);
        }
    }

    public bool isCastShadow
    {
        get
        {
            return m_IsCastShadow;
        }

        set
        {
            // Setting the same value returns early, so parts are touched only on a real change.
            // UpdateShadow gets the negation: setting true passes false to each part.
            if (m_IsCastShadow == value)
                return;
            m_IsCastShadow = value;
            if (m_AllParts != null)
            {
                foreach (KeyValuePair<int, XStoryAvatarPartPlayable> pair in m_AllParts)
                {
                    pair.Value.UpdateShadow(!m_IsCastShadow);
                }
            }
        }
    }
}
