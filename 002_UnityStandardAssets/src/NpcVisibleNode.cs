/*
 * Graph node under the NpcNode menu holding one visibility flag, false by default.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("NpcNode/NpcVisibleNode")]
public class NpcVisibleNode : Node
{
    [NodeField]
    public bool visible = false;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
