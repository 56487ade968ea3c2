using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// One tween clip: moves and turns the bound transform from startLocation to endLocation over the clip, linearly.
/// An unset start is the pose the transform had when the track began; an unset end keeps the start.
/// </summary>
[Serializable]
public class XSTransformTweenBehaviour : PlayableBehaviour
{
    public Transform startLocation;
    public Transform endLocation;

    public void Evaluate(float progress, Vector3 defaultPosition, Quaternion defaultRotation, out Vector3 position, out Quaternion rotation)
    {
        Vector3 startPosition = startLocation ? startLocation.position : defaultPosition;
        Quaternion startRotation = startLocation ? startLocation.rotation : defaultRotation;
        Vector3 endPosition = endLocation ? endLocation.position : startPosition;
        Quaternion endRotation = endLocation ? endLocation.rotation : startRotation;
        position = Vector3.Lerp(startPosition, endPosition, progress);
        rotation = Quaternion.Slerp(startRotation, endRotation, progress);
    }
}
