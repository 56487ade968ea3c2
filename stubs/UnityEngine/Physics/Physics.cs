// Stand-in for UnityEngine (the Unity engine, not available here): Physics queries and RaycastHit.
// The queries test the enabled colliders of the active scene objects (BoxCollider, CapsuleCollider, CharacterController)
// with real geometry; with no colliders they hit nothing. A sphere cast is exact for capsules and grows boxes by the
// radius along their axes; a box cast grows each collider's world bounds by the cast box's. Triggers are hit, as with
// Unity's default settings; nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        public Transform transform
        {
            // Always the collider's own transform here; Unity gives the transform of the attached
            // Rigidbody when the collider has one, which can belong to a parent object.
            get { return collider != null ? collider.transform : null; }
        }
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static readonly HashSet<long> s_IgnoredLayerPairs = new HashSet<long>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Closest(Cast(origin, direction, maxDistance, 0f, null, Quaternion.identity, layerMask, false), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(ray.origin, ray.direction, maxDistance, 0f, null, Quaternion.identity, layerMask, false), results);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Closest(Cast(origin, direction, maxDistance, radius, null, Quaternion.identity, layerMask, false), out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // As in Unity, colliders the sphere already overlaps at the start come back with distance 0 and point zero.
        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(Cast(ray.origin, ray.direction, maxDistance, radius, null, Quaternion.identity, layerMask, true), results);
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Closest(Cast(center, direction, maxDistance, 0f, halfExtents, orientation, layerMask, false), out hitInfo);
        }

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(center, direction, maxDistance, 0f, halfExtents, orientation, layerMask, true).ToArray();
        }

        // The queries do not filter by it; a CharacterController's trigger contacts do.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                s_IgnoredLayerPairs.Add(LayerPair(layer1, layer2));
            }
            else
            {
                s_IgnoredLayerPairs.Remove(LayerPair(layer1, layer2));
            }
        }

        internal static bool IgnoresLayers(int layer1, int layer2)
        {
            return s_IgnoredLayerPairs.Contains(LayerPair(layer1, layer2));
        }

        private static long LayerPair(int layer1, int layer2)
        {
            return ((long)Math.Min(layer1, layer2) << 32) | (uint)Math.Max(layer1, layer2);
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, float radius, Vector3? boxHalfExtents, Quaternion orientation, int layerMask, bool keepOverlaps)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f)
            {
                return hits;
            }
            direction = direction.normalized;
            Bounds box = boxHalfExtents.HasValue ? ShapeMath.TransformBounds(Matrix4x4.Rotate(orientation), Vector3.zero, boxHalfExtents.Value) : default(Bounds);
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || !collider.hasShape || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float distance;
                Vector3 normal;
                bool inside;
                bool hit;
                if (boxHalfExtents.HasValue)
                {
                    Bounds grown = collider.WorldBounds();
                    grown.extents += box.extents;
                    hit = ShapeMath.RayBox(origin - grown.center, direction, grown.extents, maxDistance, out distance, out int axis, out inside);
                    normal = Vector3.zero;
                    // The normal is a world axis of the grown bounds, and the point below is the
                    // cast box's centre at the hit, shifted by the box's extent along that axis
                    // toward the collider; Unity reports the real contact normal and point on the
                    // collider's surface, which differ for rotated or rounded shapes.
                    normal[axis] = -Math.Sign(direction[axis]);
                }
                else
                {
                    hit = collider.Cast(origin, direction, maxDistance, radius, out distance, out normal, out inside);
                }
                if (hit)
                {
                    Vector3 reach = boxHalfExtents.HasValue ? Vector3.Scale(normal, box.extents) : normal * radius;
                    hits.Add(new RaycastHit { point = origin + direction * distance - reach, normal = normal, distance = distance, collider = collider });
                }
                else if (inside && keepOverlaps && (radius > 0f || boxHalfExtents.HasValue))
                {
                    hits.Add(new RaycastHit { point = Vector3.zero, normal = -direction, distance = 0f, collider = collider });
                }
            }
            return hits;
        }

        private static bool Closest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            foreach (RaycastHit hit in hits)
            {
                if (hitInfo.collider == null || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                }
            }
            return hitInfo.collider != null;
        }

        private static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int count = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }
    }
}
