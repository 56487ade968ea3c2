/*
 * Pins this object's world position and rotation to a node every LateUpdate. The node is either
 * assigned directly or looked up once by name under m_TargetObject on the first LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主要用于跟随一个节点
/// </summary>
public class XSFollowTransform : MonoBehaviour
{
    private Transform m_CacheTransform;
    public Transform m_TargetObject;
    public Transform m_TargetNodeNameObject;
    public string m_NodeName;
    private bool m_isFristFrame = false;

    public void Start()
    {
        m_CacheTransform = transform;
    }

    private void FindTargetNode()
    {
        if (m_TargetObject != null
            && !string.IsNullOrEmpty(m_NodeName))
        {
            // The search includes m_TargetObject itself and only active descendants; the first
            // name match in hierarchy order wins.
            var tranfors = m_TargetObject.GetComponentsInChildren<Transform>();
            foreach (var item in tranfors)
            {
                if (item.name == m_NodeName)
                {
                    m_TargetNodeNameObject = item;
                    break;
                }
            }
        }
    }

    private void LateUpdate()
    {
        if (!m_isFristFrame)
        {
            m_isFristFrame = true;
            // The search runs only on the first frame, and that frame copies nothing. If no node
            // is found, the object stays put unless the field is set later.
            if (m_TargetNodeNameObject == null)
            {
                FindTargetNode();
                return;
            }
        }

        if (m_TargetNodeNameObject == null)
        {
            return;
        }

        m_CacheTransform.position = m_TargetNodeNameObject.position;
        m_CacheTransform.rotation = m_TargetNodeNameObject.rotation;
    }
}
