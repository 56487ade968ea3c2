/*
 * Graph node holding a float time (default 1); GetValue returns null for any port.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("SleepNode", 1002)]
public class SleepNode : Node
{
    [NodeField]
    public float time = 1;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
