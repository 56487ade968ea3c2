// Stand-in only, no Unity counterpart: the 2D physics step that Unity runs after the FixedUpdate messages of each fixed
// step. Simulated bodies move: a dynamic one takes Physics2D.gravity times its gravityScale into its velocity, then moves
// by its velocity; a kinematic one moves by its velocity. No rotation, drag or mass: a dynamic body's non-trigger
// colliders are pushed out of the non-trigger colliders they overlap (box, capsule, each edge segment; separating axes),
// and the velocity into the surface is dropped. Then the contacts are listed and the messages sent, as Unity sends them
// to the collider's object and its body's object: OnCollisionEnter2D/Exit2D (two non-trigger colliders, one of them on a
// dynamic body, within the contact offset) and OnTriggerEnter2D/Exit2D (a trigger and any collider, one of them on a
// body, overlapping). A platform effector's collider mask limits the layers its colliders meet. A contact whose collider
// is destroyed, disabled or taken out of the simulation is dropped without a message.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Simulate gathers the live colliders, moves non-static bodies, pushes dynamic bodies out of
    /// what they overlap in at most four passes, then builds this step's contact pairs. It compares
    /// them with the previous step's set held in s_Contacts, which is replaced before any message
    /// goes out. Only that comparison drives messages, so a pair sends Enter once and Exit once and
    /// nothing while it lasts, where Unity also sends OnCollisionStay2D and OnTriggerStay2D each
    /// step while the contact lasts.
    /// </summary>
    internal static class Physics2DWorld
    {
        private const float ContactOffset = 0.01f;
        private const int ResolveIterations = 4;

        private struct Shape
        {
            public Vector2[] points;
            public float radius;
        }

        private struct Pair : IEquatable<Pair>
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;

            public bool Equals(Pair other)
            {
                return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b) && trigger == other.trigger;
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) * 31 + RuntimeHelpers.GetHashCode(b) * 7 + (trigger ? 1 : 0);
            }
        }

        private static HashSet<Pair> s_Contacts = new HashSet<Pair>();

        internal static void Simulate(float deltaTime)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                Rigidbody2D body = collider.attachedRigidbody;
                if (!collider.enabled || (body != null && !body.simulated))
                {
                    continue;
                }
                colliders.Add(collider);
                bodyOf[collider] = body;
            }

            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body.simulated || body.bodyType == RigidbodyType2D.Static)
                {
                    continue;
                }
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.velocity += Physics2D.gravity * (body.gravityScale * deltaTime);
                }
                // Rigidbody2D.constraints are not read, so a body with a frozen X or Y position
                // still moves on that axis here, unlike Unity.
                body.transform.position += (Vector3)(body.velocity * deltaTime);
            }

            for (int iteration = 0; iteration < ResolveIterations; iteration++)
            {
                bool moved = false;
                foreach (Collider2D a in colliders)
                {
                    Rigidbody2D bodyA = bodyOf[a];
                    if (bodyA == null || bodyA.bodyType != RigidbodyType2D.Dynamic || a.isTrigger)
                    {
                        continue;
                    }
                    foreach (Collider2D b in colliders)
                    {
                        Rigidbody2D bodyB = bodyOf[b];
                        if (b.isTrigger || ReferenceEquals(bodyA, bodyB) || !Meet(a, b))
                        {
                            continue;
                        }
                        if (!Overlap(a, b, out Vector2 normal, out float depth) || depth <= 0f)
                        {
                            continue;
                        }
                        bool shared = bodyB != null && bodyB.bodyType == RigidbodyType2D.Dynamic;
                        float share = shared ? 0.5f : 1f;
                        Push(bodyA, normal, depth * share);
                        if (shared)
                        {
                            Push(bodyB, normal * -1f, depth * share);
                        }
                        moved = true;
                    }
                }
                if (!moved)
                {
                    break;
                }
            }

            HashSet<Pair> contacts = new HashSet<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyA = bodyOf[a];
                    Rigidbody2D bodyB = bodyOf[b];
                    if ((bodyA == null && bodyB == null) || ReferenceEquals(bodyA, bodyB) || !Meet(a, b))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(bodyA) && !IsDynamic(bodyB))
                    {
                        continue;
                    }
                    if (!Overlap(a, b, out Vector2 _, out float depth) || (trigger ? depth <= 0f : depth < -ContactOffset))
                    {
                        continue;
                    }
                    contacts.Add(new Pair { a = a, b = b, trigger = trigger });
                }
            }

            HashSet<Pair> previous = s_Contacts;
            s_Contacts = contacts;
            HashSet<Collider2D> live = new HashSet<Collider2D>(colliders);
            foreach (Pair pair in previous)
            {
                if (!contacts.Contains(pair) && live.Contains(pair.a) && live.Contains(pair.b))
                {
                    Send(pair, pair.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
                }
            }
            foreach (Pair pair in contacts)
            {
                if (!previous.Contains(pair))
                {
                    Send(pair, pair.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                }
            }
        }

        private static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        private static bool IsDynamic(Rigidbody2D body)
        {
            return body != null && body.bodyType == RigidbodyType2D.Dynamic;
        }

        private static void Push(Rigidbody2D body, Vector2 normal, float distance)
        {
            body.transform.position += (Vector3)(normal * distance);
            float into = Dot(body.velocity, normal);
            if (into < 0f)
            {
                body.velocity -= normal * into;
            }
        }

        // Both colliders must let the other's layer in, where a platform effector with a collider mask governs them.
        private static bool Meet(Collider2D a, Collider2D b)
        {
            // Unlike Unity, neither the layer collision matrix nor Physics2D.IgnoreCollision is
            // consulted, so only an effector's mask keeps layers apart, and a one-way platform
            // effector still blocks from every side.
            return Admits(a, b.gameObject.layer) && Admits(b, a.gameObject.layer);
        }

        private static bool Admits(Collider2D collider, int layer)
        {
            if (!collider.usedByEffector)
            {
                return true;
            }
            PlatformEffector2D effector = collider.GetComponent<PlatformEffector2D>();
            if (effector == null || !effector.enabled || !effector.useColliderMask)
            {
                return true;
            }
            return (effector.colliderMask & (1 << layer)) != 0;
        }

        private static void Send(Pair pair, string message)
        {
            bool collision = !pair.trigger;
            SendTo(pair.a, message, collision ? (object)new Collision2D { collider = pair.b, otherCollider = pair.a } : pair.b);
            SendTo(pair.b, message, collision ? (object)new Collision2D { collider = pair.a, otherCollider = pair.b } : pair.a);
        }

        private static void SendTo(Collider2D self, string message, object argument)
        {
            if (self == null)
            {
                return;
            }
            GameObject go = self.gameObject;
            SendToObject(go, message, argument);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != go)
            {
                SendToObject(body.gameObject, message, argument);
            }
        }

        private static void SendToObject(GameObject go, string message, object argument)
        {
            if (go != null)
            {
                go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- shapes ----

        private static List<Shape> Shapes(Collider2D collider)
        {
            List<Shape> shapes = new List<Shape>();
            Transform t = collider.transform;
            if (collider is BoxCollider2D box)
            {
                Vector3 scale = t.lossyScale;
                Vector2 center = t.TransformPoint(box.offset);
                Vector2 x = (Vector2)(t.rotation * Vector3.right) * (Math.Abs(box.size.x * scale.x) * 0.5f);
                Vector2 y = (Vector2)(t.rotation * Vector3.up) * (Math.Abs(box.size.y * scale.y) * 0.5f);
                // The box's edgeRadius is not added (radius stays 0), unlike Unity, which rounds
                // the box by it.
                shapes.Add(new Shape { points = new[] { center - x - y, center + x - y, center + x + y, center - x + y }, radius = 0f });
            }
            else if (collider is CapsuleCollider2D capsule)
            {
                Vector3 scale = t.lossyScale;
                // CapsuleCollider2D.direction is not read, so the capsule is always treated as
                // vertical, with its radius from size.x, unlike Unity, where a Horizontal capsule
                // lies along x.
                float r = Math.Abs(capsule.size.x * scale.x) * 0.5f;
                float half = Math.Max(Math.Abs(capsule.size.y * scale.y) * 0.5f, r) - r;
                Vector2 center = t.TransformPoint(capsule.offset);
                Vector2 axis = (Vector2)(t.rotation * Vector3.up) * half;
                shapes.Add(new Shape { points = new[] { center - axis, center + axis }, radius = r });
            }
            else if (collider is EdgeCollider2D edge)
            {
                Vector2[] points = edge.points;
                for (int i = 0; i + 1 < points.Length; i++)
                {
                    // EdgeCollider2D.edgeRadius is ignored, so each segment has no thickness,
                    // unlike Unity, which grows it by that radius.
                    shapes.Add(new Shape
                    {
                        points = new Vector2[] { t.TransformPoint(points[i] + edge.offset), t.TransformPoint(points[i + 1] + edge.offset) },
                        radius = 0f
                    });
                }
            }
            // A CircleCollider2D, PolygonCollider2D or any other collider type gives no shape, so
            // Overlap returns false and it never collides or triggers, unlike Unity.
            return shapes;
        }

        // The deepest overlap of the two colliders' shapes (negative: the gap), and the normal that moves a out of b.
        private static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = float.NegativeInfinity;
            bool any = false;
            foreach (Shape sa in Shapes(a))
            {
                foreach (Shape sb in Shapes(b))
                {
                    Separate(sa, sb, out Vector2 n, out float d);
                    if (d > depth)
                    {
                        depth = d;
                        normal = n;
                    }
                    any = true;
                }
            }
            return any;
        }

        // Separating axis test of two convex shapes grown by their radius: the smallest overlap over the candidate axes.
        private static void Separate(Shape a, Shape b, out Vector2 normal, out float depth)
        {
            List<Vector2> axes = new List<Vector2>();
            AddFaceAxes(a, axes);
            AddFaceAxes(b, axes);
            if (a.radius > 0f || b.radius > 0f)
            {
                foreach (Vector2 pa in a.points)
                {
                    foreach (Vector2 pb in b.points)
                    {
                        AddAxis(pa - pb, axes);
                    }
                }
            }
            if (axes.Count == 0)
            {
                axes.Add(Vector2.up);
            }
            normal = Vector2.up;
            depth = float.PositiveInfinity;
            foreach (Vector2 axis in axes)
            {
                Project(a, axis, out float minA, out float maxA);
                Project(b, axis, out float minB, out float maxB);
                float pushPositive = maxB - minA;
                float pushNegative = maxA - minB;
                float overlap = Math.Min(pushPositive, pushNegative);
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = pushPositive <= pushNegative ? axis : axis * -1f;
                }
            }
        }

        private static void AddFaceAxes(Shape shape, List<Vector2> axes)
        {
            Vector2[] p = shape.points;
            if (p.Length == 2)
            {
                Vector2 e = p[1] - p[0];
                AddAxis(new Vector2(-e.y, e.x), axes);
                AddAxis(e, axes);
                return;
            }
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 e = p[(i + 1) % p.Length] - p[i];
                AddAxis(new Vector2(-e.y, e.x), axes);
            }
        }

        private static void AddAxis(Vector2 axis, List<Vector2> axes)
        {
            if (axis.sqrMagnitude < 1e-12f)
            {
                return;
            }
            axes.Add(axis.normalized);
        }

        private static void Project(Shape shape, Vector2 axis, out float min, out float max)
        {
            min = float.PositiveInfinity;
            max = float.NegativeInfinity;
            foreach (Vector2 p in shape.points)
            {
                float d = Dot(p, axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
            min -= shape.radius;
            max += shape.radius;
        }
    }
}
