/*
 * Graph node under the NpcNode menu storing npc id, voice and talk content strings plus a time
 * defaulting to 2.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("NpcNode/NpcGroupTalkNode")]
public class NpcGroupTalkNode : Node
{
	/// <summary>
	/// Empty-string defaults keep these text fields non-null on new nodes.
	/// </summary>
	[NodeField]
	public string npcId = "";

	[NodeField]
	public string voice = "";

	[NodeField]
	public string talkContent = "";

	[NodeField]
	public int time = 2;

	protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
