using UnityEngine;

using XNode;

/// <summary>
/// NPC node with an action name and a voice, both defaulting to empty.
/// </summary>
[CreateNodeMenu("NpcNode/NpcActionNode")]
public class NpcActionNode : XNode.Node {
	[NodeField]
	public string actionName="";
	[NodeField]
	public string voice="";
	// Use this for initialization
	protected override void Init() {
		base.Init();
	}

	// Return the correct value of an output port when requested
	public override object GetValue(NodePort port) 
	{
		return null;
	}
}
