using System;
using UnityEngine;

/// <summary>
/// One bone chain of a HeadLookController, from firstTransform down to lastTransform, with the limits of its bend.
/// </summary>
[Serializable]
public class BendingSegment
{
    public Transform firstTransform;
    public Transform lastTransform;
    public float bendingMultiplier;
    public float maxAngleDifference;
    public float maxBendingAngle;
    public float maxVerticalAngle;
    public float responsiveness;

    // The bend the segment shows now (yaw, pitch in degrees), eased toward the wanted one.
    [NonSerialized]
    public Vector2 currentAngles;
}
