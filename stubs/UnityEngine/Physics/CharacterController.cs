// Stand-in for UnityEngine (the Unity engine, not available here): CharacterController, ControllerColliderHit, CollisionFlags.
// Plain: Move translates the transform by the motion with no collision (collisionFlags stays None); the capsule is
// still seen by the Physics queries. After a move, the trigger colliders the capsule comes to overlap and those it leaves
// get OnTriggerEnter / OnTriggerExit, on both objects with the other collider, as Unity sends them; a trigger that is
// turned off, deactivated or destroyed is dropped without a message, and layers that Physics ignores do not meet.
using System;
using System.Collections.Generic;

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

        private HashSet<Collider> m_Triggers = new HashSet<Collider>();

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
                UpdateTriggers();
            }
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }

        private void UpdateTriggers()
        {
            ShapeMath.WorldCapsule(transform, center, radius, height, 1, out Vector3 a, out Vector3 b, out float r);
            HashSet<Collider> touching = new HashSet<Collider>();
            foreach (Collider other in Object.FindObjectsOfType<Collider>())
            {
                if (other != this && other.isTrigger && other.enabled && other.hasShape
                    && !Physics.IgnoresLayers(gameObject.layer, other.gameObject.layer)
                    && ShapeMath.SegmentDistance(a, b, other.ClosestPoint) <= r)
                {
                    touching.Add(other);
                }
            }
            HashSet<Collider> previous = m_Triggers;
            m_Triggers = touching;
            foreach (Collider other in previous)
            {
                if (!touching.Contains(other) && other != null && other.enabled && other.gameObject.activeInHierarchy)
                {
                    SendTrigger(other, "OnTriggerExit");
                }
            }
            foreach (Collider other in touching)
            {
                if (!previous.Contains(other))
                {
                    SendTrigger(other, "OnTriggerEnter");
                }
            }
        }

        private void SendTrigger(Collider other, string message)
        {
            gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            other.gameObject.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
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

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            ShapeMath.WorldCapsule(transform, center, radius, height, 1, out Vector3 a, out Vector3 b, out float r);
            return ShapeMath.ClosestOnCapsule(point, a, b, r);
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
