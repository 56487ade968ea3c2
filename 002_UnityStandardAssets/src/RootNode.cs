/*
 * Field-less graph node; DisallowMultipleNodes(1) limits a graph to one such node.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("RootNode", 1000), Node.DisallowMultipleNodes(1)]
public class RootNode : Node
{
	
	protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
