/*
 * Graph node holding a repeat count (default 1); GetValue returns null for any port.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("LoopNode", 1001)]
public class LoopNode : Node
{
    [NodeField]
    public int times = 1;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
