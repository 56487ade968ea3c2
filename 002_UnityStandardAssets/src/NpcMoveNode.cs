/*
 * Graph node under the NpcNode menu holding a target point, a speed and a Y angle; GetValue
 * returns null.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("NpcNode/NpcMoveNode")]
public class NpcMoveNode : Node
{
    [NodeField]
    public Vector3 point = Vector3.zero;

    [NodeField]
    public float speed;

    [NodeField]
    public float angleY;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
