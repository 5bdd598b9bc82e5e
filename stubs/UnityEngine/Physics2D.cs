// Stand-in for the Unity engine, which can't be had here: 2D physics without gravity. Bodies move by
// their velocity, solid colliders push each other apart, and contacts raise Unity's trigger and
// collision messages. Every collider is a circle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal virtual float Radius
        {
            get { return 0f; }
        }

        internal Vector2 Center
        {
            get { return (Vector2)transform.position + offset; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Radius
        {
            get { return radius; }
        }
    }

    /// <summary>
    /// Taken as the circle of its larger half-size.
    /// </summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);

        internal override float Radius
        {
            get { return Mathf.Max(size.x, size.y) / 2f; }
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public static class Physics2D
    {
        private const float skin = 0.01f;

        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Where(c => (c.Center - point).magnitude < radius + c.Radius).ToArray();
        }

        internal static void Clear()
        {
            contacts.Clear();
        }

        private static IEnumerable<Collider2D> Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                Move(body, body.velocity * dt);
            }

            List<Collider2D> colliders = Colliders().ToList();
            List<Rigidbody2D> bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyA = bodies[i];
                    Rigidbody2D bodyB = bodies[j];
                    // Two static colliders, or two parts of one body, never touch.
                    if (bodyA == bodyB)
                    {
                        continue;
                    }
                    Vector2 d = a.Center - b.Center;
                    float dist = d.magnitude;
                    float reach = a.Radius + b.Radius;
                    if (dist > reach + skin)
                    {
                        continue;
                    }
                    bool solid = !a.isTrigger && !b.isTrigger;
                    if (solid)
                    {
                        Separate(bodyA, bodyB, d, dist, reach);
                    }
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)))
                    {
                        Engine.Send(a.gameObject, solid ? "OnCollisionEnter2D" : "OnTriggerEnter2D", Message(b, solid));
                        Engine.Send(b.gameObject, solid ? "OnCollisionEnter2D" : "OnTriggerEnter2D", Message(a, solid));
                    }
                }
            }

            // Only solid pairs get an exit message here; Unity also sends OnTriggerExit2D when
            // triggers part, and Stay messages on every step, neither of which this stub ever
            // sends.
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !touching.Contains(p) && !p.Item1.isTrigger && !p.Item2.isTrigger))
            {
                Engine.Send(a.gameObject, "OnCollisionExit2D", new Collision2D(b));
                Engine.Send(b.gameObject, "OnCollisionExit2D", new Collision2D(a));
            }
            contacts = touching;
        }

        private static object Message(Collider2D other, bool solid)
        {
            return solid ? new Collision2D(other) : (object)other;
        }

        private static bool Free(Rigidbody2D body)
        {
            return body && (body.constraints & RigidbodyConstraints2D.FreezePosition) != RigidbodyConstraints2D.FreezePosition;
        }

        /// <summary>
        /// Pushes the free bodies apart along the line of centres (d points from b to a) and takes
        /// away their speed toward each other.
        /// </summary>
        private static void Separate(Rigidbody2D a, Rigidbody2D b, Vector2 d, float dist, float reach)
        {
            Vector2 n = dist > 1e-5f ? d / dist : Vector2.right;
            bool freeA = Free(a);
            bool freeB = Free(b);
            float depth = reach - dist;
            if (depth <= 0f || (!freeA && !freeB))
            {
                return;
            }
            // The overlap is split evenly between two free bodies, whereas Unity's solver weighs
            // them by mass, which these bodies do not have.
            float share = freeA && freeB ? depth / 2f : depth;
            if (freeA)
            {
                Push(a, n, share);
            }
            if (freeB)
            {
                Push(b, -n, share);
            }
        }

        private static void Push(Rigidbody2D body, Vector2 n, float depth)
        {
            Move(body, n * depth);
            float toward = -Vector2.Dot(body.velocity, n);
            if (toward > 0f)
            {
                body.velocity += n * toward;
            }
        }

        private static void Move(Rigidbody2D body, Vector2 shift)
        {
            Vector3 p = body.transform.position;
            if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) == 0)
            {
                p.x += shift.x;
            }
            if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) == 0)
            {
                p.y += shift.y;
            }
            body.transform.position = p;
        }
    }
}
