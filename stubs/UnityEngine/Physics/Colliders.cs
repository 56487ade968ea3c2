// Stand-in for UnityEngine (the Unity engine, not available here): Collider, BoxCollider, CapsuleCollider, MeshCollider, Rigidbody.
// Plain: nothing is simulated; the shapes are used by the Physics queries, Collider.bounds and a CharacterController's
// trigger contacts, in world space.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // The world-space box around the shape; empty while the collider is off, as in Unity.
        public Bounds bounds
        {
            get { return enabled && gameObject.activeInHierarchy ? WorldBounds() : new Bounds(); }
        }

        internal virtual bool hasShape
        {
            get { return false; }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // The point of the shape nearest to the given one (the point itself when inside).
        internal virtual Vector3 ClosestPoint(Vector3 point)
        {
            // Unity's Collider.ClosestPoint is public, but this one is internal, so code outside
            // this assembly cannot call it; a collider with no shape here, such as a MeshCollider,
            // gives its own transform position.
            return transform.position;
        }

        // Casts a ray (direction of length 1) against the shape grown by radius; false when it misses within maxDistance.
        // A ray that starts inside reports inside and no hit.
        internal virtual bool Cast(Vector3 origin, Vector3 direction, float maxDistance, float radius, out float distance, out Vector3 normal, out bool inside)
        {
            distance = 0f;
            normal = Vector3.zero;
            inside = false;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool hasShape
        {
            get { return true; }
        }

        internal override Bounds WorldBounds()
        {
            return ShapeMath.TransformBounds(transform.localToWorldMatrix, center, size * 0.5f);
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 local = transform.worldToLocalMatrix.MultiplyPoint3x4(point) - center;
            Vector3 extents = size * 0.5f;
            for (int i = 0; i < 3; i++)
            {
                local[i] = Mathf.Clamp(local[i], -Math.Abs(extents[i]), Math.Abs(extents[i]));
            }
            return transform.localToWorldMatrix.MultiplyPoint3x4(local + center);
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, float radius, out float distance, out Vector3 normal, out bool inside)
        {
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 scale = transform.lossyScale;
            Vector3 extents = size * 0.5f;
            extents = new Vector3(
                Math.Abs(extents.x) + ShapeMath.SafeDivide(radius, scale.x),
                Math.Abs(extents.y) + ShapeMath.SafeDivide(radius, scale.y),
                Math.Abs(extents.z) + ShapeMath.SafeDivide(radius, scale.z));
            Vector3 localOrigin = toLocal.MultiplyPoint3x4(origin) - center;
            Vector3 localDirection = toLocal.MultiplyVector(direction);
            if (!ShapeMath.RayBox(localOrigin, localDirection, extents, maxDistance, out distance, out int axis, out inside))
            {
                normal = Vector3.zero;
                return false;
            }
            // A face normal goes to world space through the inverse transpose of the local-to-world matrix.
            float sign = -Math.Sign(localDirection[axis]);
            normal = ShapeMath.Row(toLocal, axis).normalized * sign;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        // 0, 1, 2 for the local X, Y, Z axis.
        public int direction { get; set; } = 1;

        internal override bool hasShape
        {
            get { return true; }
        }

        internal override Bounds WorldBounds()
        {
            ShapeMath.WorldCapsule(transform, center, radius, height, direction, out Vector3 a, out Vector3 b, out float r);
            return ShapeMath.CapsuleBounds(a, b, r);
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            ShapeMath.WorldCapsule(transform, center, radius, height, direction, out Vector3 a, out Vector3 b, out float r);
            return ShapeMath.ClosestOnCapsule(point, a, b, r);
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, float radius, out float distance, out Vector3 normal, out bool inside)
        {
            ShapeMath.WorldCapsule(transform, center, this.radius, height, this.direction, out Vector3 a, out Vector3 b, out float r);
            return ShapeMath.RayCapsule(origin, direction, a, b, r + radius, maxDistance, out distance, out normal, out inside);
        }
    }

    // No mesh data (Mesh belongs to the rendering stand-in), so queries never hit it.
    public class MeshCollider : Collider
    {
    }

    /// <summary>
    /// Empty here, unlike Unity's Rigidbody: there is no velocity, mass, isKinematic, useGravity or
    /// AddForce, and nothing moves the body; it serves only as what attachedRigidbody finds.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    internal static class ShapeMath
    {
        public static float SafeDivide(float a, float b)
        {
            return b == 0f ? a : a / Math.Abs(b);
        }

        public static Vector3 Row(Matrix4x4 m, int row)
        {
            return row == 0 ? new Vector3(m.m00, m.m01, m.m02) : row == 1 ? new Vector3(m.m10, m.m11, m.m12) : new Vector3(m.m20, m.m21, m.m22);
        }

        public static Bounds TransformBounds(Matrix4x4 m, Vector3 center, Vector3 extents)
        {
            Vector3 c = m.MultiplyPoint3x4(center);
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 row = Row(m, i);
                e[i] = Math.Abs(row.x * extents.x) + Math.Abs(row.y * extents.y) + Math.Abs(row.z * extents.z);
            }
            return new Bounds(c, e * 2f);
        }

        public static Bounds CapsuleBounds(Vector3 a, Vector3 b, float r)
        {
            Bounds bounds = new Bounds(a, Vector3.one * (2f * r));
            bounds.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
            return bounds;
        }

        // The segment and radius of a capsule in world space; the radius scales with the larger of the other two axes.
        public static void WorldCapsule(Transform t, Vector3 center, float radius, float height, int axis, out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 scale = t.lossyScale;
            float axisScale = Math.Abs(scale[axis]);
            float otherScale = Math.Max(Math.Abs(scale[(axis + 1) % 3]), Math.Abs(scale[(axis + 2) % 3]));
            r = Math.Abs(radius) * otherScale;
            float half = Math.Max(Math.Abs(height) * axisScale * 0.5f, r) - r;
            Vector3 localAxis = Vector3.zero;
            localAxis[axis] = 1f;
            Vector3 worldAxis = t.rotation * localAxis;
            Vector3 c = t.TransformPoint(center);
            a = c - worldAxis * half;
            b = c + worldAxis * half;
        }

        // Slab test against a box centred at the origin; t is measured along the given direction vector.
        public static bool RayBox(Vector3 origin, Vector3 direction, Vector3 extents, float maxDistance, out float distance, out int axis, out bool inside)
        {
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            axis = 0;
            distance = 0f;
            inside = false;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-12f)
                {
                    if (origin[i] < -extents[i] || origin[i] > extents[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-extents[i] - origin[i]) / direction[i];
                float t2 = (extents[i] - origin[i]) / direction[i];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                }
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar || tFar < 0f)
                {
                    return false;
                }
            }
            if (tNear < 0f)
            {
                inside = true;
                return false;
            }
            distance = tNear;
            return tNear <= maxDistance;
        }

        public static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float r, out float distance, out bool inside)
        {
            Vector3 oc = origin - center;
            float b = Vector3.Dot(oc, direction);
            float c = Vector3.Dot(oc, oc) - r * r;
            distance = 0f;
            inside = c <= 0f;
            float h = b * b - c;
            if (inside || h < 0f)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(h);
            return distance >= 0f;
        }

        public static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            float t = len2 > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2) : 0f;
            return a + ab * t;
        }

        public static Vector3 ClosestOnCapsule(Vector3 p, Vector3 a, Vector3 b, float r)
        {
            Vector3 axis = ClosestOnSegment(p, a, b);
            Vector3 away = p - axis;
            return away.sqrMagnitude <= r * r ? p : axis + away.normalized * r;
        }

        // The least distance from the segment a-b to a convex shape given by its closest-point function. The distance is
        // convex along the segment, so a ternary search finds it.
        public static float SegmentDistance(Vector3 a, Vector3 b, Func<Vector3, Vector3> closest)
        {
            float lo = 0f;
            float hi = 1f;
            Func<float, float> distance = t =>
            {
                Vector3 p = Vector3.Lerp(a, b, t);
                return (p - closest(p)).magnitude;
            };
            for (int i = 0; i < 40 && hi - lo > 1e-6f; i++)
            {
                float m1 = lo + (hi - lo) / 3f;
                float m2 = hi - (hi - lo) / 3f;
                if (distance(m1) <= distance(m2))
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            return distance((lo + hi) * 0.5f);
        }

        // The ray against the two end spheres and the side of the cylinder between them.
        public static bool RayCapsule(Vector3 origin, Vector3 direction, Vector3 a, Vector3 b, float r, float maxDistance, out float distance, out Vector3 normal, out bool inside)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            inside = (origin - ClosestOnSegment(origin, a, b)).sqrMagnitude <= r * r;
            if (inside)
            {
                return false;
            }
            if (RaySphere(origin, direction, a, r, out float t, out bool _))
            {
                distance = t;
            }
            if (RaySphere(origin, direction, b, r, out t, out bool _) && t < distance)
            {
                distance = t;
            }
            Vector3 ab = b - a;
            float length = ab.magnitude;
            if (length > 0f)
            {
                Vector3 u = ab / length;
                Vector3 oa = origin - a;
                Vector3 dp = direction - u * Vector3.Dot(direction, u);
                Vector3 op = oa - u * Vector3.Dot(oa, u);
                float qa = Vector3.Dot(dp, dp);
                float qb = Vector3.Dot(op, dp);
                float qc = Vector3.Dot(op, op) - r * r;
                float h = qb * qb - qa * qc;
                if (qa > 1e-12f && h >= 0f)
                {
                    t = (-qb - (float)Math.Sqrt(h)) / qa;
                    float y = Vector3.Dot(oa + direction * t, u);
                    if (t >= 0f && y >= 0f && y <= length && t < distance)
                    {
                        distance = t;
                    }
                }
            }
            if (float.IsPositiveInfinity(distance) || distance > maxDistance)
            {
                return false;
            }
            Vector3 point = origin + direction * distance;
            normal = (point - ClosestOnSegment(point, a, b)).normalized;
            return true;
        }
    }
}
