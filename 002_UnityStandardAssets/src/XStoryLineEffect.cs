/*
 * Each frame, attaches every listed effect node to a bone and draws its lines. For each node it
 * looks up the bone through control and points the ParentConstraint on the node's target child at
 * that bone. It then runs each LineRenderer under the node from the constraint object's local
 * position to the origin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;

public class XStoryLineEffect : MonoBehaviour
{
	[Serializable]
	public class EffecstNode
	{
		public Transform end;

		public string boneName;

		[NonSerialized]
		public ParentConstraint cons;

		public Transform tran;

		[NonSerialized]
		public LineRenderer[] lineRenders;
	}

	public List<EffecstNode> listNode = new List<EffecstNode>();

	public XStoryAvatarChangeControl control;

	private void Update()
	{
		foreach (EffecstNode item in listNode)
		{
			HandEffect(item);
		}
	}

	public void HandEffect(EffecstNode node)
	{
		// The bone lookup repeats every frame until control returns one, and the node draws
		// nothing until then.
		if (node.end == null && (bool)control)
		{
			node.end = control.GetSklPart("player", node.boneName);
		}
		if (node.end == null)
		{
			return;
		}
		if (node.cons == null)
		{
			// tran must have a child named target. The constraint and the renderers are cached
			// after their first lookup.
			node.cons = node.tran.Find("target").GetComponent<ParentConstraint>();
		}
		// A source is added only while the constraint has none, so this runs once per node.
		if (node.cons != null && node.cons.sourceCount == 0)
		{
			node.cons.AddSource(new ConstraintSource
			{
				sourceTransform = node.end,
				weight = 1f
			});
			node.cons.constraintActive = true;
		}
		if (node.lineRenders == null)
		{
			node.lineRenders = node.tran.GetComponentsInChildren<LineRenderer>(includeInactive: true);
		}
		if (node.lineRenders == null || node.lineRenders.Length == 0)
		{
			return;
		}
		LineRenderer[] lineRenders = node.lineRenders;
		foreach (LineRenderer lineRenderer in lineRenders)
		{
			lineRenderer.positionCount = 2;
			lineRenderer.SetPosition(0, node.cons.transform.localPosition);
			lineRenderer.SetPosition(1, Vector3.zero);
		}
	}
}
