/*
 * Graph node under the TriggerNode menu holding one visibility flag, false by default.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("TriggerNode/TriggerVisibleNode")]
public class TriggerVisibleNode : Node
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
