/*
 * Three graph nodes under the TriggerNode menu, each holding only condition settings. The first
 * holds a hot-radius in/out choice. The second holds a task action id. The third holds a task id
 * with a finished, accepted or existed kind. Each GetValue returns null for any port.
 */
using UnityEngine;
using XNode;

/// <summary>
/// 区域半径里内
/// </summary>
[Node.CreateNodeMenu("TriggerNode/TriggerHotRadiusConditionNode")]
public class TriggerHotRadiusConditionNode : Node
{
    public enum ConditionType
    {
        /// <summary>
        /// Listed first, so HotRadiusOut is the zero value; the field below also picks it
        /// explicitly.
        /// </summary>
        HotRadiusOut,
        HotRadiusIn,
    }

    [NodeField]
    public ConditionType conditionType = ConditionType.HotRadiusOut;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}


/// <summary>
/// 任务行为检测
/// </summary>
[Node.CreateNodeMenu("TriggerNode/TriggerTaskActionConditionNode")]
public class TriggerTaskActionConditionNode : Node
{
    /// <summary>
    /// Defaults to -1, the same starting value as taskId in the task condition nodes.
    /// </summary>
    [NodeField]
    public int taskActionId = -1;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}

/// <summary>
/// 任务检测
/// </summary>
[Node.CreateNodeMenu("TriggerNode/TriggerTaskConditionNode")]
public class TriggerTaskConditionNode : Node
{
    /// <summary>
    /// Same members in the same order as NpcTaskConditionNode.ConditionType, but a separate type,
    /// so values cannot be assigned across the two without a cast.
    /// </summary>
    public enum ConditionType
    {
        TaskFinished,
        TaskAccepted,
        TaskExisted,
    }

    [NodeField]
    public int taskId = -1;

    [NodeField]
    public ConditionType conditionType = ConditionType.TaskFinished;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
