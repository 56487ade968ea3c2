/*
 * Graph node holding one log string; GetValue yields null for every port.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("LogNode", 1003)]
public class LogNode : Node
{
	[NodeField]
	public string log;

	protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
