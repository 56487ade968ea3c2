using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns bone chains (a neck and head) toward a look target after the animation has posed them. Without a target, or
/// with one out of range, the chains ease back toward the default look point (defaultPos, in rootNode's space).
/// </summary>
public class HeadLookController : MonoBehaviour
{
    public Transform rootNode;
    public BendingSegment[] segments;
    public NonAffectedJoints[] nonAffectedJoints;
    public Vector3 defaultPos;
    public Vector3 offset;
    public Transform lookTarget;
    public float angleRange;
    public float distanceRange;
    public bool overrideAnimation;

    private readonly Dictionary<Transform, Quaternion> m_RestRotations = new Dictionary<Transform, Quaternion>();

    // The point looked at in the last frame, in world space.
    public Vector3 lookPoint { get; private set; }

    void LateUpdate()
    {
        if (segments == null || segments.Length == 0)
        {
            return;
        }
        Transform root = rootNode != null ? rootNode : transform;
        lookPoint = GetLookPoint(root);

        Quaternion[] kept = null;
        if (nonAffectedJoints != null)
        {
            kept = new Quaternion[nonAffectedJoints.Length];
            for (int i = 0; i < nonAffectedJoints.Length; i++)
            {
                if (nonAffectedJoints[i] != null && nonAffectedJoints[i].joint != null)
                {
                    kept[i] = nonAffectedJoints[i].joint.rotation;
                }
            }
        }

        foreach (BendingSegment segment in segments)
        {
            if (segment != null && segment.firstTransform != null && segment.lastTransform != null)
            {
                Bend(root, segment);
            }
        }

        if (kept != null)
        {
            for (int i = 0; i < nonAffectedJoints.Length; i++)
            {
                NonAffectedJoints joint = nonAffectedJoints[i];
                if (joint != null && joint.joint != null)
                {
                    // effect 0 keeps the joint as the animation left it; 1 lets it follow the bend of its parents.
                    joint.joint.rotation = Quaternion.Slerp(kept[i], joint.joint.rotation, joint.effect);
                }
            }
        }
    }

    private Vector3 GetLookPoint(Transform root)
    {
        Vector3 fallback = root.TransformPoint(defaultPos);
        if (lookTarget == null)
        {
            return fallback;
        }
        Vector3 point = lookTarget.position + offset;
        Vector3 local = root.InverseTransformPoint(point);
        if (distanceRange > 0f && local.magnitude > distanceRange)
        {
            return fallback;
        }
        float yaw = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        if (angleRange != 0f && Mathf.Abs(yaw) > Mathf.Abs(angleRange))
        {
            return fallback;
        }
        return point;
    }

    private void Bend(Transform root, BendingSegment segment)
    {
        List<Transform> chain = new List<Transform>();
        for (Transform t = segment.lastTransform; t != null; t = t.parent)
        {
            chain.Insert(0, t);
            if (t == segment.firstTransform)
            {
                break;
            }
        }
        if (chain[0] != segment.firstTransform)
        {
            return;
        }
        foreach (Transform bone in chain)
        {
            if (!m_RestRotations.ContainsKey(bone))
            {
                m_RestRotations.Add(bone, bone.localRotation);
            }
            else if (overrideAnimation)
            {
                bone.localRotation = m_RestRotations[bone];
            }
        }

        // The wanted yaw and pitch of the look direction, in the root's space, from the end of the chain.
        Vector3 dir = root.InverseTransformDirection(lookPoint - segment.lastTransform.position);
        float yaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
        float pitch = Mathf.Atan2(dir.y, new Vector2(dir.x, dir.z).magnitude) * Mathf.Rad2Deg;
        float maxVertical = segment.maxVerticalAngle > 0f ? segment.maxVerticalAngle : segment.maxBendingAngle;
        Vector2 wanted = new Vector2(Mathf.Clamp(yaw, -segment.maxBendingAngle, segment.maxBendingAngle),
            Mathf.Clamp(pitch, -maxVertical, maxVertical));

        Vector2 current = segment.currentAngles;
        float rate = segment.responsiveness > 0f ? Mathf.Clamp01(segment.responsiveness * Time.deltaTime) : 1f;
        current = current + (wanted - current) * rate;
        if (segment.maxAngleDifference > 0f)
        {
            Vector2 lag = wanted - current;
            if (lag.magnitude > segment.maxAngleDifference)
            {
                current = wanted - lag.normalized * segment.maxAngleDifference;
            }
        }
        segment.currentAngles = current;

        // The whole turn, in world space, shared out evenly over the chain's bones from the first down.
        Quaternion turn = Quaternion.AngleAxis(current.x, root.up) * Quaternion.AngleAxis(-current.y, root.right);
        Quaternion share = Quaternion.Slerp(Quaternion.identity, turn, 1f / chain.Count);
        foreach (Transform bone in chain)
        {
            bone.rotation = share * bone.rotation;
        }
    }
}
