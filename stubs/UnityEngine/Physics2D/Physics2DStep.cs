// Stand-in for the engine's 2D physics (UnityEngine.Physics2D.Step): a plain fixed step that moves bodies, stops
// dynamic ones against solid colliders (no bounce, friction or rotation) and sends the trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        private const string TriggerEnter = "OnTriggerEnter2D";
        private const string TriggerStay = "OnTriggerStay2D";
        private const string TriggerExit = "OnTriggerExit2D";

        /// <summary>Trigger pairs in contact after the last step, in the order they began.</summary>
        private static readonly List<Contact> contacts = new List<Contact>();

        /// <summary>
        /// One fixed step, run by the frame loop after FixedUpdate. Kinematic bodies move by velocity; Dynamic ones
        /// take gravity * gravityScale and forces into their velocity, then move on x and then y, each stopped at the
        /// first solid (non-trigger) collider of another body or object in the way (that velocity component becomes
        /// 0), and are pushed out of solids they already overlap along the axis of least penetration. Then trigger
        /// pairs (one side a trigger, one side on a non-static body) get OnTriggerEnter2D / Stay / Exit.
        /// </summary>
        internal static void Step(float dt)
        {
            List<ColliderEntry> entries = ColliderEntry.CollectAll();
            var byBody = new Dictionary<Rigidbody2D, List<ColliderEntry>>(ReferenceEqualityComparer.Instance);
            foreach (ColliderEntry entry in entries)
            {
                if (entry.Body != null)
                {
                    List<ColliderEntry> own;
                    if (!byBody.TryGetValue(entry.Body, out own))
                    {
                        own = new List<ColliderEntry>();
                        byBody.Add(entry.Body, own);
                    }

                    own.Add(entry);
                }
            }

            Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
            foreach (Rigidbody2D body in bodies)
            {
                if (body.simulated && body.bodyType == RigidbodyType2D.Kinematic)
                {
                    body.ApplyConstraints();
                    Move(body, Own(byBody, body), body.velocity * dt);
                }
            }

            foreach (Rigidbody2D body in bodies)
            {
                if (body.simulated && body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.Integrate(gravity, dt);
                    StepDynamic(body, Own(byBody, body), entries, dt);
                }
            }

            UpdateTriggers(entries);
        }

        private static List<ColliderEntry> Own(Dictionary<Rigidbody2D, List<ColliderEntry>> byBody, Rigidbody2D body)
        {
            List<ColliderEntry> own;
            return byBody.TryGetValue(body, out own) ? own : new List<ColliderEntry>();
        }

        /// <summary>Moves the body's transform and its colliders' shapes by delta.</summary>
        private static void Move(Rigidbody2D body, List<ColliderEntry> own, Vector2 delta)
        {
            if (delta.x == 0f && delta.y == 0f)
            {
                return;
            }

            body.transform.position += new Vector3(delta.x, delta.y, 0f);
            foreach (ColliderEntry entry in own)
            {
                entry.Shift(delta);
            }
        }

        private static bool Blocks(ColliderEntry mine, ColliderEntry other, Rigidbody2D body)
        {
            return !other.IsTrigger && other.Body != body && !GetIgnoreLayerCollision(mine.Layer, other.Layer);
        }

        private static void StepDynamic(Rigidbody2D body, List<ColliderEntry> own, List<ColliderEntry> entries, float dt)
        {
            // Sweep x, then y: resting on a row of boxes never catches on their seams.
            for (int axis = 0; axis < 2; axis++)
            {
                float move = body.velocity[axis] * dt;
                if (move == 0f)
                {
                    continue;
                }

                Vector2 u = Vector2.zero;
                u[axis] = move > 0f ? 1f : -1f;
                float allowed = Math.Abs(move);
                bool stopped = false;
                foreach (ColliderEntry mine in own)
                {
                    if (mine.IsTrigger)
                    {
                        continue;
                    }

                    foreach (ColliderEntry other in entries)
                    {
                        if (!Blocks(mine, other, body))
                        {
                            continue;
                        }

                        foreach (Shape2D shape in mine.Shapes)
                        {
                            foreach (Shape2D solid in other.Shapes)
                            {
                                float t;
                                Vector2 normal;
                                // Solids already penetrated are left to the push-out below.
                                if (!shape.Penetrates(solid) && shape.Cast(u, allowed, solid, Shape2D.Skin, out t, out normal) && t <= allowed)
                                {
                                    allowed = t;
                                    stopped = true;
                                }
                            }
                        }
                    }
                }

                Vector2 delta = u * allowed;
                Move(body, own, delta);
                if (stopped)
                {
                    body.SetVelocityAxis(axis, 0f);
                }
            }

            PushOut(body, own, entries);
        }

        /// <summary>Pushes the body out of solids it penetrates, along the axis of least overlap (of their boxes).</summary>
        private static void PushOut(Rigidbody2D body, List<ColliderEntry> own, List<ColliderEntry> entries)
        {
            bool freezeX = (body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0;
            bool freezeY = (body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0;
            foreach (ColliderEntry mine in own)
            {
                if (mine.IsTrigger)
                {
                    continue;
                }

                foreach (ColliderEntry other in entries)
                {
                    if (!Blocks(mine, other, body))
                    {
                        continue;
                    }

                    for (int i = 0; i < mine.Shapes.Count; i++)
                    {
                        foreach (Shape2D solid in other.Shapes)
                        {
                            Shape2D shape = mine.Shapes[i];
                            if (!shape.Penetrates(solid))
                            {
                                continue;
                            }

                            float overlapX = Math.Min(shape.Max.x - solid.Min.x, solid.Max.x - shape.Min.x);
                            float overlapY = Math.Min(shape.Max.y - solid.Min.y, solid.Max.y - shape.Min.y);
                            bool alongX = freezeY || (!freezeX && overlapX < overlapY);
                            if (alongX && freezeX)
                            {
                                continue;
                            }

                            int axis = alongX ? 0 : 1;
                            float sign = shape.Center[axis] < solid.Center[axis] ? -1f : 1f;
                            Vector2 delta = Vector2.zero;
                            delta[axis] = sign * (alongX ? overlapX : overlapY);
                            Move(body, own, delta);
                            if (body.velocity[axis] * sign < 0f)
                            {
                                body.SetVelocityAxis(axis, 0f);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the trigger pairs now in contact and sends Exit for pairs that ended (also when a collider was
        /// disabled, deactivated or destroyed), then Enter for new pairs and Stay for continuing ones.
        /// </summary>
        private static void UpdateTriggers(List<ColliderEntry> entries)
        {
            var previous = new Dictionary<PairKey, Contact>();
            foreach (Contact contact in contacts)
            {
                previous[contact.Key] = contact;
            }

            var current = new List<Contact>();
            var entering = new HashSet<Contact>();
            for (int i = 0; i < entries.Count; i++)
            {
                ColliderEntry a = entries[i];
                for (int j = i + 1; j < entries.Count; j++)
                {
                    ColliderEntry b = entries[j];
                    if (!IsTriggerPair(a, b))
                    {
                        continue;
                    }

                    var key = new PairKey(a.Collider, b.Collider);
                    Contact contact;
                    if (previous.TryGetValue(key, out contact))
                    {
                        previous.Remove(key);
                    }
                    else
                    {
                        contact = new Contact(key, a, b);
                        entering.Add(contact);
                    }

                    current.Add(contact);
                }
            }

            contacts.Clear();
            contacts.AddRange(current);

            foreach (Contact ended in previous.Values)
            {
                Send(ended, TriggerExit);
            }

            foreach (Contact contact in current)
            {
                bool isNew = entering.Contains(contact);
                if (!IsLive(contact.Key.A) || !IsLive(contact.Key.B))
                {
                    // A message before this one turned a side off: no Enter now, and the next step sends the Exit.
                    if (isNew)
                    {
                        contacts.Remove(contact);
                    }

                    continue;
                }

                Send(contact, isNew ? TriggerEnter : TriggerStay);
            }
        }

        private static bool IsTriggerPair(ColliderEntry a, ColliderEntry b)
        {
            if (!a.IsTrigger && !b.IsTrigger)
            {
                return false;
            }

            bool aMoves = a.Body != null && a.Body.bodyType != RigidbodyType2D.Static;
            bool bMoves = b.Body != null && b.Body.bodyType != RigidbodyType2D.Static;
            if ((!aMoves && !bMoves) || (a.Body != null && a.Body == b.Body) || GetIgnoreLayerCollision(a.Layer, b.Layer))
            {
                return false;
            }

            foreach (Shape2D sa in a.Shapes)
            {
                foreach (Shape2D sb in b.Shapes)
                {
                    if (sa.Overlaps(sb))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool IsLive(Collider2D collider)
        {
            return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
        }

        /// <summary>Sends the message to each side's object (and its body's object) with the other collider.</summary>
        private static void Send(Contact contact, string message)
        {
            Deliver(contact.ObjectA, message, contact.Key.B);
            if (!ReferenceEquals(contact.BodyObjectA, contact.ObjectA))
            {
                Deliver(contact.BodyObjectA, message, contact.Key.B);
            }

            Deliver(contact.ObjectB, message, contact.Key.A);
            if (!ReferenceEquals(contact.BodyObjectB, contact.ObjectB))
            {
                Deliver(contact.BodyObjectB, message, contact.Key.A);
            }
        }

        private static void Deliver(GameObject target, string message, Collider2D other)
        {
            if (target != null && target.activeInHierarchy)
            {
                target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>An unordered pair of colliders, by reference.</summary>
        private struct PairKey : IEquatable<PairKey>
        {
            internal readonly Collider2D A;
            internal readonly Collider2D B;

            internal PairKey(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }

            public bool Equals(PairKey other)
            {
                return (ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B))
                    || (ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A));
            }

            public override bool Equals(object obj)
            {
                return obj is PairKey other && Equals(other);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
            }
        }

        /// <summary>A trigger pair in contact, with the objects to tell (kept so Exit reaches them after a destroy).</summary>
        private sealed class Contact
        {
            internal readonly PairKey Key;
            internal readonly GameObject ObjectA;
            internal readonly GameObject BodyObjectA;
            internal readonly GameObject ObjectB;
            internal readonly GameObject BodyObjectB;

            internal Contact(PairKey key, ColliderEntry a, ColliderEntry b)
            {
                Key = key;
                ObjectA = a.Collider.gameObject;
                BodyObjectA = a.Body != null ? a.Body.gameObject : ObjectA;
                ObjectB = b.Collider.gameObject;
                BodyObjectB = b.Body != null ? b.Body.gameObject : ObjectB;
            }
        }
    }

    /// <summary>A live collider with its world shapes, as the step and the queries see it.</summary>
    internal sealed class ColliderEntry
    {
        internal readonly Collider2D Collider;
        internal readonly Rigidbody2D Body;
        internal readonly int Layer;
        internal readonly bool IsTrigger;
        internal readonly List<Shape2D> Shapes = new List<Shape2D>();

        private ColliderEntry(Collider2D collider, Rigidbody2D body)
        {
            Collider = collider;
            Body = body;
            Layer = collider.gameObject.layer;
            IsTrigger = collider.isTrigger;
            collider.AddShapes(Shapes);
        }

        /// <summary>Enabled colliders on active objects whose attached body, if any, is simulated.</summary>
        internal static List<ColliderEntry> CollectAll()
        {
            var entries = new List<ColliderEntry>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy)
                {
                    continue;
                }

                Rigidbody2D body = collider.attachedRigidbody;
                if (body != null && !body.simulated)
                {
                    continue;
                }

                var entry = new ColliderEntry(collider, body);
                if (entry.Shapes.Count > 0)
                {
                    entries.Add(entry);
                }
            }

            return entries;
        }

        internal void Shift(Vector2 delta)
        {
            for (int i = 0; i < Shapes.Count; i++)
            {
                Shape2D shape = Shapes[i];
                shape.Center += delta;
                Shapes[i] = shape;
            }
        }
    }
}
