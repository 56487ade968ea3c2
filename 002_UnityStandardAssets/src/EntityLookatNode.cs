using UnityEngine;

using XNode;

/// <summary>
/// NPC node that rotates an entity on the Y axis to lookatY over time.
/// </summary>
[CreateNodeMenu("NpcNode/实体旋转Y轴(EntityLookatNode)")]
public class EntityLookatNode : XNode.Node {

    // Use this for initialization
    protected override void Init() {
		base.Init();
	}

	// Return the correct value of an output port when requested
	public override object GetValue(NodePort port) 
	{
		return null;
	}

	[NodeField]
	public int time =1 ;
	[NodeField]
	public float lookatY = 1;
}
