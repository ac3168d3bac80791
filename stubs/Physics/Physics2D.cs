// Stand-in for the engine's 2D physics world (Physics2D): the step, contact messages, casts and
// ignored pairs.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        // An unordered pair of colliders, compared by reference.
        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D A;
            public readonly Collider2D B;

            public Pair(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B))
                    || (ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
            }
        }

        private static readonly HashSet<Pair> ignored = new HashSet<Pair>();
        private static List<Pair> triggerContacts = new List<Pair>();
        private static HashSet<Pair> solidContacts = new HashSet<Pair>();

        static Physics2D()
        {
            EngineHost.OnReset += () =>
            {
                ignored.Clear();
                triggerContacts = new List<Pair>();
                solidContacts = new HashSet<Pair>();
            };
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            Pair pair = new Pair(collider1, collider2);
            if (ignore)
            {
                ignored.Add(pair);
            }
            else
            {
                ignored.Remove(pair);
            }
        }

        // Every collider the ray meets within distance, nearest first (triggers too; a collider
        // holding the origin is hit at distance 0).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D col in LiveColliders())
            {
                float hitDistance;
                if (InMask(col, layerMask) && col.WorldShape().Raycast(origin, dir, distance, out hitDistance))
                {
                    hits.Add(new RaycastHit2D(col, origin + dir * hitDistance, hitDistance));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // The colliders overlapping the circle at origin; the scripts cast with no travel, so
        // direction and distance are not swept.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D col in LiveColliders())
            {
                if (InMask(col, layerMask) && col.WorldShape().OverlapsCircle(origin, radius))
                {
                    // Each hit's point is the circle's origin and its distance 0, not a contact
                    // point on the collider as Unity reports.
                    hits.Add(new RaycastHit2D(col, origin, 0f));
                }
            }
            return hits.ToArray();
        }

        // One physics step: effector forces, moving the bodies, then the contact messages.
        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = LiveColliders();
            Dictionary<Collider2D, Rigidbody2D> bodies = new Dictionary<Collider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            foreach (Collider2D col in colliders)
            {
                bodies[col] = col.attachedRigidbody;
            }

            ApplyEffectors(colliders, bodies);
            foreach (Rigidbody2D body in EngineHost.ActiveComponents<Rigidbody2D>())
            {
                body.Step(dt);
            }

            Shape2D[] shapes = new Shape2D[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                shapes[i] = colliders[i].WorldShape();
            }

            List<Pair> triggers = new List<Pair>();
            List<Pair> solids = new List<Pair>();
            // Layers play no part in which pairs can touch, unlike Unity, which also filters
            // contacts by its layer collision matrix.
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D ra = bodies[a];
                    Rigidbody2D rb = bodies[b];
                    if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb)))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    Pair pair = new Pair(a, b);
                    // Unlike Unity, where IgnoreCollision also stops trigger messages between the
                    // two colliders, an ignored pair is skipped here only when neither collider is
                    // a trigger.
                    if (!trigger)
                    {
                        bool moving = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
                        if (!moving || ignored.Contains(pair))
                        {
                            continue;
                        }
                    }
                    // Overlap only yields a message: solid bodies are not pushed apart or bounced,
                    // so they pass through each other, unlike Unity, which resolves the contact.
                    if (shapes[i].Overlaps(shapes[j]))
                    {
                        (trigger ? triggers : solids).Add(pair);
                    }
                }
            }

            HashSet<Pair> oldTriggers = new HashSet<Pair>(triggerContacts);
            HashSet<Pair> newTriggers = new HashSet<Pair>(triggers);
            HashSet<Pair> oldSolids = solidContacts;
            triggerContacts = triggers;
            solidContacts = new HashSet<Pair>(solids);

            foreach (Pair pair in oldTriggers)
            {
                if (!newTriggers.Contains(pair))
                {
                    Send(pair.A, "OnTriggerExit2D", pair.B);
                    Send(pair.B, "OnTriggerExit2D", pair.A);
                }
            }
            foreach (Pair pair in triggers)
            {
                string message = oldTriggers.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(pair.A, message, pair.B);
                Send(pair.B, message, pair.A);
            }
            // Only OnCollisionEnter2D is sent for solid pairs; Unity also sends OnCollisionStay2D
            // and OnCollisionExit2D, which never fire here.
            foreach (Pair pair in solids)
            {
                if (!oldSolids.Contains(pair))
                {
                    Send(pair.A, "OnCollisionEnter2D", new Collision2D(pair.B));
                    Send(pair.B, "OnCollisionEnter2D", new Collision2D(pair.A));
                }
            }
        }

        // Each enabled point effector pushes the moving bodies whose colliders overlap its
        // trigger collider (the one used by the effector), along the line from its centre.
        private static void ApplyEffectors(List<Collider2D> colliders, Dictionary<Collider2D, Rigidbody2D> bodies)
        {
            foreach (PointEffector2D effector in EngineHost.ActiveComponents<PointEffector2D>())
            {
                if (!effector.enabled)
                {
                    continue;
                }
                foreach (Collider2D field in colliders)
                {
                    if (!field.usedByEffector || field.gameObject != effector.gameObject)
                    {
                        continue;
                    }
                    Shape2D fieldShape = field.WorldShape();
                    HashSet<Rigidbody2D> pushed = new HashSet<Rigidbody2D>(ReferenceEqualityComparer.Instance);
                    foreach (Collider2D col in colliders)
                    {
                        Rigidbody2D body = bodies[col];
                        if (body == null || body.isKinematic || ReferenceEquals(body, bodies[field]) || pushed.Contains(body))
                        {
                            continue;
                        }
                        if (fieldShape.Overlaps(col.WorldShape()))
                        {
                            pushed.Add(body);
                            Vector3 position = body.transform.position;
                            Vector2 away = new Vector2(position.x, position.y) - fieldShape.Center;
                            body.AddForce(away.normalized * effector.forceMagnitude);
                        }
                    }
                }
            }
        }

        private static List<Collider2D> LiveColliders()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Collider2D col in EngineHost.ActiveComponents<Collider2D>())
            {
                if (col.enabled)
                {
                    colliders.Add(col);
                }
            }
            return colliders;
        }

        private static bool InMask(Collider2D col, int layerMask)
        {
            return (layerMask & (1 << col.gameObject.layer)) != 0;
        }

        private static void Send(Collider2D to, string message, object arg)
        {
            if (to != null && to.gameObject.activeInHierarchy)
            {
                EngineHost.SendMessage(to.gameObject, message, arg);
            }
        }
    }
}
