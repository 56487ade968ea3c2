/*
 * Graph node under the NpcNode menu describing a move to a point, with a player distance (default
 * 3), a speed, and fields named for the out-of-range case.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("NpcNode/移动等待玩家(NpcMoveWaitPlayerNode)")]
public class NpcMoveWaitPlayerNode : Node
{
    [NodeField]
    public Vector3 point = Vector3.zero;

    [NodeField]
    public float playerDis = 3;

    [NodeField]
    public float speed;

    /// <summary>
    /// Initialized to -1, unlike the other numeric fields here, which start at 3 or zero.
    /// </summary>
    [NodeField]
    public int disOutGuideId = -1;

    [NodeField]
    // 离开玩家范围NPC对话
    public string disOutNpcBubble;

    [NodeField]
    // 离开玩家范围NPC动作播放
    public string disOutNpcAnim;

    [NodeField]
    // 离开玩家范围的引导文本
    public string disOutPlayerBubble;

    [NodeField]
    // 离开玩家范围是否朝向玩家
    public bool disOutFaceToPlayer;

    protected override void Init()
	{
		base.Init();
	}

	public override object GetValue(NodePort port)
	{
		return null;
	}
}
