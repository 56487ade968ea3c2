// Stand-in for UnityEngine (the Unity engine, not available here): CharacterController, ControllerColliderHit, CollisionFlags.
// Plain: Move translates the transform by the motion with no collision (collisionFlags stays None); the capsule is
// still seen by the Physics queries.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public float slopeLimit { get; set; } = 45f;

        public float stepOffset { get; set; } = 0.3f;

        public float minMoveDistance { get; set; } = 0.001f;

        public CollisionFlags collisionFlags { get; private set; }

        // Motions shorter than minMoveDistance are dropped, as in Unity.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            if (motion.magnitude >= minMoveDistance)
            {
                transform.position += motion;
            }
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }

        internal override bool hasShape
        {
            get { return true; }
        }

        internal override Bounds WorldBounds()
        {
            ShapeMath.WorldCapsule(transform, center, radius, height, 1, out Vector3 a, out Vector3 b, out float r);
            return ShapeMath.CapsuleBounds(a, b, r);
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, float radius, out float distance, out Vector3 normal, out bool inside)
        {
            ShapeMath.WorldCapsule(transform, center, this.radius, height, 1, out Vector3 a, out Vector3 b, out float r);
            return ShapeMath.RayCapsule(origin, direction, a, b, r + radius, maxDistance, out distance, out normal, out inside);
        }
    }

    public class ControllerColliderHit
    {
    }
}
