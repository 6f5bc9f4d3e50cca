// Stands in for the Unity engine's 2D physics: plain bodies without gravity, bounding-circle
// overlaps, and OnTriggerEnter2D when two colliders start to overlap.
using System;
using System.Collections.Generic;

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

    /// Mass 1, no gravity; each step moves it by velocity and turns it by angularVelocity.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// Degrees per second, positive anticlockwise.
        public float angularVelocity;
        public RigidbodyConstraints2D constraints;

        /// The transform's world x, y.
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// Degrees about z.
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        /// velocity += force * Time.fixedDeltaTime.
        public void AddForce(Vector2 force)
        {
            velocity += force * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        /// Unscaled radius of the bounding circle around the transform's position.
        internal virtual float BoundingRadius { get { return 0; } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return BoundingRadius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        /// The body on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body is not null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float BoundingRadius { get { return radius; } }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override float BoundingRadius
        {
            get
            {
                float max = 0;
                foreach (Vector2 p in points ?? Array.Empty<Vector2>())
                {
                    max = Math.Max(max, p.magnitude);
                }
                return max;
            }
        }
    }

    /// The physics step and the trigger messages.
    internal static class PhysicsWorld
    {
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        internal static void Step(float step)
        {
            foreach (Rigidbody2D body in Engine.Find<Rigidbody2D>())
            {
                if (body.destroyed || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector2 move = body.velocity * step;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) move.x = 0;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) move.y = 0;
                // The body moves straight by its velocity, and overlapping colliders are never
                // pushed apart in this stub; in Unity, two colliders that are not triggers collide
                // and stop each other.
                body.transform.position += (Vector3)move;
                if ((body.constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && body.angularVelocity != 0)
                {
                    body.transform.rotation = Quaternion.Euler(0, 0, body.angularVelocity * step) * body.transform.rotation;
                }
            }

            List<Collider2D> colliders = Engine.Find<Collider2D>().FindAll(c => c.enabled);
            colliders.Sort((a, b) => a.id.CompareTo(b.id));
            var now = new HashSet<(int, int)>();
            var fresh = new List<(Collider2D later, Collider2D earlier)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.transform.root == b.transform.root || (a.attachedRigidbody is null && b.attachedRigidbody is null))
                    {
                        continue;
                    }
                    float reach = a.WorldRadius + b.WorldRadius;
                    if (((Vector2)a.transform.position - (Vector2)b.transform.position).sqrMagnitude < reach * reach)
                    {
                        now.Add((a.id, b.id));
                        if (!touching.Contains((a.id, b.id)))
                        {
                            fresh.Add((b, a));
                        }
                    }
                }
            }
            touching = now;

            foreach (var (later, earlier) in fresh)
            {
                if (Live(later) && Live(earlier))
                {
                    // Every overlapping pair gets OnTriggerEnter2D here, since these colliders
                    // have no isTrigger flag; Unity sends it only when at least one of the two
                    // colliders is a trigger, and sends OnCollisionEnter2D otherwise.
                    Trigger(later, earlier);
                    Trigger(earlier, later);
                }
            }
        }

        static bool Live(Collider2D c)
        {
            return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        /// OnTriggerEnter2D(other) to every MonoBehaviour on the collider's object.
        static void Trigger(Collider2D self, Collider2D other)
        {
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    var m = Engine.FindMessage(mb.GetType(), "OnTriggerEnter2D", typeof(Collider2D));
                    if (m != null)
                    {
                        Engine.Call(mb, m, other);
                    }
                }
            }
        }
    }
}
