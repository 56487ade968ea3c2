// Stand-in for UnityEngine (the Unity engine, not available here): 2D physics: Rigidbody2D, Collider2D (box, capsule, edge),
// PlatformEffector2D, the joints that Lua registers, Collision2D, Physics2D.Raycast and RaycastHit2D.
// Bodies are stepped by Physics2DWorld (Physics2DSimulation.cs) after each FixedUpdate, which also sends the contact
// messages. Raycast tests the enabled 2D colliders of the active scene objects with real geometry in the XY plane; a ray
// that starts inside a collider hits it at its origin, and triggers are hit, as with Unity's default settings.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    /// <summary>
    /// Only these four members exist here; Unity's Rigidbody2D also has position, mass, AddForce,
    /// MovePosition and more.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public bool simulated { get; set; } = true;

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;

        public float gravityScale { get; set; } = 1f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        public bool usedByEffector { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal virtual bool Cast(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal, out bool inside)
        {
            distance = 0f;
            normal = Vector2.zero;
            inside = false;
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Cast(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal, out bool inside)
        {
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 localOrigin = toLocal.MultiplyPoint3x4(new Vector3(origin.x, origin.y, transform.position.z)) - (Vector3)offset;
            Vector3 localDirection = toLocal.MultiplyVector(new Vector3(direction.x, direction.y, 0f));
            Vector3 extents = new Vector3(Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, float.PositiveInfinity);
            normal = Vector2.zero;
            if (!ShapeMath.RayBox(localOrigin, localDirection, extents, float.PositiveInfinity, out distance, out int axis, out inside))
            {
                return false;
            }
            normal = ((Vector2)ShapeMath.Row(toLocal, axis)).normalized * -Math.Sign(localDirection[axis]);
            return true;
        }
    }

    // Vertical, as Unity's default direction: a circle when the width is the larger side.
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Cast(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal, out bool inside)
        {
            Vector3 scale = transform.lossyScale;
            float r = Math.Abs(size.x) * Math.Abs(scale.x) * 0.5f;
            float half = Math.Max(Math.Abs(size.y) * Math.Abs(scale.y) * 0.5f, r) - r;
            Vector2 center = transform.TransformPoint(offset);
            Vector2 axis = (transform.rotation * Vector3.up) * half;
            bool hit = ShapeMath.RayCapsule(origin, direction, center - axis, center + axis, r, float.PositiveInfinity, out distance, out Vector3 n, out inside);
            normal = n;
            return hit;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override bool Cast(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal, out bool inside)
        {
            distance = float.PositiveInfinity;
            normal = Vector2.zero;
            inside = false;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 p = transform.TransformPoint(points[i] + offset);
                Vector2 e = (Vector2)transform.TransformPoint(points[i + 1] + offset) - p;
                float denominator = Cross(direction, e);
                if (Math.Abs(denominator) < 1e-12f)
                {
                    continue;
                }
                float t = Cross(p - origin, e) / denominator;
                float s = Cross(p - origin, direction) / denominator;
                if (t >= 0f && s >= 0f && s <= 1f && t < distance)
                {
                    distance = t;
                    Vector2 perpendicular = new Vector2(-e.y, e.x).normalized;
                    normal = Cross(e, direction) > 0f ? perpendicular * -1f : perpendicular;
                }
            }
            return !float.IsPositiveInfinity(distance);
        }

        private static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }
    }

    public class Effector2D : Behaviour
    {
        public bool useColliderMask { get; set; } = true;

        public int colliderMask { get; set; } = -1;
    }

    // With useColliderMask, the colliders of its object that are usedByEffector meet only the layers in colliderMask.
    public class PlatformEffector2D : Effector2D
    {
        public bool useOneWay { get; set; } = true;
    }

    public class Joint2D : Behaviour
    {
    }

    public class AnchoredJoint2D : Joint2D
    {
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public class Collision2D
    {
        // The other object's collider, and the receiving object's own.
        public Collider2D collider { get; internal set; }

        public Collider2D otherCollider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }

        public bool enabled { get; internal set; } = true;
    }

    /// <summary>
    /// Unity's RaycastHit2D also has fraction, centroid, rigidbody and transform; only these four
    /// members exist here.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }

        public Vector2 normal { get; set; }

        public float distance { get; set; }

        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default(RaycastHit2D);
            if (direction.sqrMagnitude == 0f)
            {
                return best;
            }
            direction = direction.normalized;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                bool hit = collider.Cast(origin, direction, out float t, out Vector2 normal, out bool inside);
                if (inside)
                {
                    t = 0f;
                    normal = direction * -1f;
                }
                else if (!hit || t > distance)
                {
                    continue;
                }
                if (best.collider == null || t < best.distance)
                {
                    best = new RaycastHit2D { point = origin + direction * t, normal = normal, distance = t, collider = collider };
                }
            }
            return best;
        }
    }
}
