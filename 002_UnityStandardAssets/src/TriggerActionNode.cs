/*
 * Graph node under the TriggerNode menu holding one action name, empty by default.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("TriggerNode/TriggerActionNode")]
public class TriggerActionNode : Node
{
    [NodeField]
    public string actionName = "";

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
