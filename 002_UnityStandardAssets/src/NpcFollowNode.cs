using XNode;

using UnityEngine;


/// <summary>
/// NPC follow node with no fields of its own.
/// </summary>
[CreateNodeMenu("NpcNode/NpcFollowNode")]
public class NpcFollowNode : XNode.Node {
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
