/*
 * Shows or hides tiers of child nodes by a quality level. A hidden node has its parent and local
 * pose saved in its VSTransform, then is moved under an inactive container child and deactivated;
 * showing it restores parent and pose before activating. UpdateQaulity and UpdateAvatarQaulity
 * both feed VisibleNodes, the avatar one with thresholds one step lower and without skipping an
 * unchanged level.
 */
using UnityEngine;

using System;

[Serializable]
public class VSTransform
{
    public Transform transform;
    public bool hideScene;
    public Transform parent;
    public Vector3 localPosition;
    public Vector3 localScale;
    public Quaternion localRotation;
    /// <summary>
    /// Quality level at which the node was last hidden; -1 until then.
    /// </summary>
    public int iHideLv = -1;
}

[Serializable]
public class XEffectVisible : MonoBehaviour
{
    public int entityType = -1;

    [Tooltip("超高配显示")]
    public VSTransform[] Shigh_nodes;
    [Tooltip("高配显示")]
    public VSTransform[] High_nodes;
    [Tooltip("中配显示")]
    public VSTransform[] Middle_nodes;
    [Tooltip("低配显示")]
    public VSTransform[] Low_nodes;
    [Tooltip("超低配显示")]
    public VSTransform[] Slow_nodes;

    public int curQuaLevel = -1;

    Transform disableNods;
    public void UpdateQaulity(int curQulv)
    {
        if (curQuaLevel == curQulv)
            return;
        curQuaLevel = curQulv;

        // Example: level 3 hides the Shigh and High tiers and shows Middle, Low and Slow; Slow is
        // shown at every level.
        VisibleNodes(Shigh_nodes, curQulv >= 5, curQulv);
        VisibleNodes(High_nodes, curQulv >= 4, curQulv);
        VisibleNodes(Middle_nodes, curQulv >= 3, curQulv);
        VisibleNodes(Low_nodes, curQulv >= 2, curQulv);
        VisibleNodes(Slow_nodes, true, curQulv);
    }

    public void UpdateAvatarQaulity(int curQulv)
    {
        curQuaLevel = curQulv;
        // Example: level 3 here hides only the Shigh tier.
        VisibleNodes(Shigh_nodes, curQulv >= 4, curQulv);
        VisibleNodes(High_nodes, curQulv >= 3, curQulv);
        VisibleNodes(Middle_nodes, curQulv >= 2, curQulv);
        VisibleNodes(Low_nodes, curQulv >= 1, curQulv);
        VisibleNodes(Slow_nodes, true, curQulv);
    }

    public void VisibleNodes(VSTransform[] nodes, bool bvisible, int cuQulv)
    {
        if (nodes == null)
            return;
        foreach (var node in nodes)
        {
            if (node.transform == null)
                continue;

            bool show = bvisible;
            // entityType -1 shows every node whatever the tier; otherwise a hideScene node stays
            // hidden at any level.
            if (entityType == -1)
                show = true;
            else if (node.hideScene)
                show = false;

            if (!show)
            {
                //没有启动，如果有父节点，断开父节点
                if (node.parent == null)
                {
                    // Parent and pose are saved only on the first hide, so later hides do not
                    // record the container as the parent.
                    node.parent = node.transform.parent;
                    node.localPosition = node.transform.localPosition;
                    node.localRotation = node.transform.localRotation;
                    node.localScale = node.transform.localScale;
                }
                if (disableNods == null)
                {
                    GameObject g = new GameObject("disable_temp");
                    disableNods = g.GetComponent<Transform>();
                    // An inactive container keeps every child inactive in the hierarchy.
                    g.SetActive(false);
                    disableNods.SetParent(transform);
                }
                node.iHideLv = cuQulv;
                node.transform.SetParent(disableNods);
                node.transform.gameObject.SetActive(false);
            }
            else
            {
                if (node.iHideLv > cuQulv)
                {
                    Debug.Log(node.transform.name + " 挂件重复 !");
                    return;
                }

                //已经禁止显示，重新添加父节点
                if (node.parent != null)
                {
                    // Local scale, rotation and position are reapplied after reparenting so the
                    // node returns to its saved place under its old parent.
                    node.transform.SetParent(node.parent);
                    node.transform.localScale = node.localScale;
                    node.transform.localRotation = node.localRotation;
                    node.transform.localPosition = node.localPosition;
                }
                node.transform.gameObject.SetActive(true);
            }
        }
    }
}
