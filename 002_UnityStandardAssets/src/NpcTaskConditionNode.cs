/*
 * Graph node under the NpcNode menu pairing a task id (default -1) with a condition kind:
 * finished, accepted or existed.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("NpcNode/NpcTaskConditionNode")]
public class NpcTaskConditionNode : Node
{
    public enum ConditionType
    {
        /// <summary>
        /// Listed first, so TaskFinished is the enum's zero value and also the field default below.
        /// </summary>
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
