using UnityEngine;
using XNode;

/// <summary>
/// Bubble node with text content and a time, shown in the NPC graph.
/// </summary>
[CreateNodeMenu("NpcNode/气泡(EntityBubbleNode)")]
public class EntityBubbleNode : XNode.Node {
	[NodeField]
	public string content;

	[NodeField]
	public float time ;
	protected override void Init() {
		base.Init();
	}

	// Return the correct value of an output port when requested
	public override object GetValue(NodePort port) 
	{
		return null;
	}
}
