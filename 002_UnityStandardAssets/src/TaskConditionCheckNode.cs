/*
 * Graph node under the NpcNode menu storing a task id, a position and an integer target, all
 * defaulting to zero.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("NpcNode/TaskConditionCheckNode")]
public class TaskConditionCheckNode : Node
{
    [NodeField]
    public int taskId;

    [NodeField]
    public Vector3 pos;

    [NodeField]
    public int target;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
