/*
 * Timeline clip asset that builds an XSTransformTweenBehaviour playable from its template and
 * hands it the scene Transforms for its start and end points.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class XSTransformTweenClip : PlayableAsset, ITimelineClipAsset
{
	public XSTransformTweenBehaviour template = new XSTransformTweenBehaviour();

	/// <summary>
	/// Exposed references let an asset point at scene objects. Both are resolved against the
	/// graph's resolver when the playable is created.
	/// </summary>
	public ExposedReference<Transform> startLocation;

	public ExposedReference<Transform> endLocation;

	/// <summary>
	/// Blending lets overlapping clips cross-fade on the track.
	/// </summary>
	public ClipCaps clipCaps => ClipCaps.Blending;

	public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
	{
		ScriptPlayable<XSTransformTweenBehaviour> scriptPlayable = ScriptPlayable<XSTransformTweenBehaviour>.Create(graph, template);
		XSTransformTweenBehaviour behaviour = scriptPlayable.GetBehaviour();
		behaviour.startLocation = startLocation.Resolve(graph.GetResolver());
		behaviour.endLocation = endLocation.Resolve(graph.GetResolver());
		return scriptPlayable;
	}
}
