// Unity engine stand-in: the 2D physics step: bodies moved by velocity, contacts found, trigger and collision messages sent (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class PhysicsWorld2D
    {
        private sealed class ContactState
        {
            internal Collider2D A;
            internal Collider2D B;
            internal bool Trigger;
            internal Vector2 Point;
            internal Vector2 Normal;
            internal float Penetration;
        }

        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
        private static readonly uint[] ignoredLayers = new uint[32];
        private static Dictionary<(int, int), ContactState> contacts = new Dictionary<(int, int), ContactState>();
        private static bool started;
        private const float Slop = 0.01f;

        private static void EnsureStarted()
        {
            if (started)
            {
                return;
            }
            started = true;
            EngineLoop.AddTicker(Step, TickPhase.FixedUpdate);
            EngineLoop.ResetHooks += OnReset;
        }

        private static void OnReset()
        {
            contacts.Clear();
            ignoredPairs.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            colliders.RemoveAll(c => c.isDestroyed);
            bodies.RemoveAll(b => b.isDestroyed);
            Physics2D.ResetSettings();
            EngineLoop.RemoveTicker(Step);
            EngineLoop.AddTicker(Step, TickPhase.FixedUpdate);
        }

        internal static void Register(Collider2D collider)
        {
            EnsureStarted();
            colliders.Add(collider);
        }

        internal static void Register(Rigidbody2D body)
        {
            EnsureStarted();
            bodies.Add(body);
        }

        internal static List<Collider2D> ActiveColliders()
        {
            colliders.RemoveAll(c => c.isDestroyed);
            var list = new List<Collider2D>(colliders.Count);
            foreach (var c in colliders)
            {
                if (c.IsActiveInWorld)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        private static (int, int) Key(Collider2D a, Collider2D b)
        {
            int ia = a.GetInstanceID();
            int ib = b.GetInstanceID();
            return ia < ib ? (ia, ib) : (ib, ia);
        }

        internal static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                throw new ArgumentNullException(ReferenceEquals(a, null) ? "collider1" : "collider2");
            }
            if (ignore)
            {
                ignoredPairs.Add(Key(a, b));
            }
            else
            {
                ignoredPairs.Remove(Key(a, b));
            }
        }

        internal static void IgnoreLayerCollision(int l1, int l2, bool ignore)
        {
            if (l1 < 0 || l1 > 31 || l2 < 0 || l2 > 31)
            {
                throw new ArgumentOutOfRangeException("layer", "Layer numbers must be between 0 and 31.");
            }
            if (ignore)
            {
                ignoredLayers[l1] |= 1u << l2;
                ignoredLayers[l2] |= 1u << l1;
            }
            else
            {
                ignoredLayers[l1] &= ~(1u << l2);
                ignoredLayers[l2] &= ~(1u << l1);
            }
        }

        internal static bool GetIgnoreLayerCollision(int l1, int l2)
        {
            if (l1 < 0 || l1 > 31 || l2 < 0 || l2 > 31)
            {
                return false;
            }
            return (ignoredLayers[l1] & (1u << l2)) != 0;
        }

        private static void Step()
        {
            Run(Time.fixedDeltaTime);
        }

        private static void Run(float dt)
        {
            bodies.RemoveAll(b => b.isDestroyed);
            foreach (var body in bodies.ToList())
            {
                if (body.IsLiveBody)
                {
                    // Bodies move through their whole step before any overlap is tested, and no
                    // continuous sweep is made, so a fast body can pass through a thin collider in
                    // one step; in Unity, a body set to Continuous collision detection is swept to
                    // stop that.
                    body.Integrate(dt);
                }
            }
            var found = FindContacts();
            Separate(found.Values);
            var previous = contacts;
            contacts = found;
            foreach (var pair in found.ToList())
            {
                bool stay = previous.TryGetValue(pair.Key, out var old) && old.Trigger == pair.Value.Trigger;
                Dispatch(pair.Value, stay ? "Stay2D" : "Enter2D");
                if (old != null && !stay)
                {
                    Dispatch(old, "Exit2D");
                }
            }
            foreach (var pair in previous)
            {
                if (!found.ContainsKey(pair.Key))
                {
                    Dispatch(pair.Value, "Exit2D");
                }
            }
        }

        private static bool HasMovingBody(Rigidbody2D body)
        {
            return body != null && body.bodyType != RigidbodyType2D.Static;
        }

        private static Dictionary<(int, int), ContactState> FindContacts()
        {
            var result = new Dictionary<(int, int), ContactState>();
            var items = new List<(Collider2D collider, Shape2D shape, Rigidbody2D body)>();
            foreach (var c in ActiveColliders())
            {
                var s = c.WorldShape();
                if (!s.IsEmpty)
                {
                    items.Add((c, s, c.attachedRigidbody));
                }
            }
            items.Sort((x, y) => x.shape.Min.x.CompareTo(y.shape.Min.x));
            for (int i = 0; i < items.Count; i++)
            {
                var a = items[i];
                for (int j = i + 1; j < items.Count; j++)
                {
                    var b = items[j];
                    if (b.shape.Min.x > a.shape.Max.x)
                    {
                        break;
                    }
                    if (!a.shape.AabbOverlaps(b.shape))
                    {
                        continue;
                    }
                    if (a.body != null && a.body == b.body)
                    {
                        continue;
                    }
                    bool trigger = a.collider.isTrigger || b.collider.isTrigger;
                    if (trigger)
                    {
                        if (!HasMovingBody(a.body) && !HasMovingBody(b.body))
                        {
                            continue;
                        }
                    }
                    else if (!Collides(a.body, b.body))
                    {
                        continue;
                    }
                    if (GetIgnoreLayerCollision(a.collider.gameObject.layer, b.collider.gameObject.layer))
                    {
                        continue;
                    }
                    var key = Key(a.collider, b.collider);
                    if (ignoredPairs.Contains(key))
                    {
                        continue;
                    }
                    if (!Shape2D.Contact(a.shape, b.shape, out var point, out var normal, out float penetration))
                    {
                        continue;
                    }
                    bool aFirst = a.collider.GetInstanceID() < b.collider.GetInstanceID();
                    result[key] = new ContactState
                    {
                        A = aFirst ? a.collider : b.collider,
                        B = aFirst ? b.collider : a.collider,
                        Trigger = trigger,
                        Point = point,
                        Normal = aFirst ? normal : -normal,
                        Penetration = penetration
                    };
                }
            }
            return result;
        }

        private static bool Collides(Rigidbody2D a, Rigidbody2D b)
        {
            bool aDynamic = a != null && a.bodyType == RigidbodyType2D.Dynamic;
            bool bDynamic = b != null && b.bodyType == RigidbodyType2D.Dynamic;
            if (aDynamic || bDynamic)
            {
                return true;
            }
            bool aKinematic = a != null && a.bodyType == RigidbodyType2D.Kinematic;
            bool bKinematic = b != null && b.bodyType == RigidbodyType2D.Kinematic;
            return (aKinematic && a.useFullKinematicContacts) || (bKinematic && b.useFullKinematicContacts);
        }

        // Minimal separation: dynamic bodies in a solid contact are pushed apart along the contact
        // normal, leaving a small overlap so the contact stays.
        private static void Separate(IEnumerable<ContactState> found)
        {
            foreach (var c in found)
            {
                if (c.Trigger || c.Penetration <= Slop)
                {
                    continue;
                }
                var ra = c.A.attachedRigidbody;
                var rb = c.B.attachedRigidbody;
                bool aMoves = ra != null && ra.bodyType == RigidbodyType2D.Dynamic;
                bool bMoves = rb != null && rb.bodyType == RigidbodyType2D.Dynamic;
                if (!aMoves && !bMoves)
                {
                    continue;
                }
                float push = c.Penetration - Slop;
                // Two dynamic bodies split the push equally whatever their masses, and no bounce
                // or friction from physics materials is applied here, unlike Unity's solver, which
                // weighs the correction by mass and uses restitution and friction.
                if (aMoves && bMoves)
                {
                    Push(ra, c.Normal * (push * 0.5f), c.Normal);
                    Push(rb, -c.Normal * (push * 0.5f), -c.Normal);
                }
                else if (aMoves)
                {
                    Push(ra, c.Normal * push, c.Normal);
                }
                else
                {
                    Push(rb, -c.Normal * push, -c.Normal);
                }
            }
        }

        private static void Push(Rigidbody2D body, Vector2 delta, Vector2 normal)
        {
            var constraints = body.constraints;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                delta.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                delta.y = 0f;
            }
            body.position += delta;
            var v = body.velocity;
            float into = Vector2.Dot(v, normal);
            if (into < 0f)
            {
                body.velocity = v - normal * into;
            }
        }

        private static void Dispatch(ContactState c, string phase)
        {
            if (c.Trigger)
            {
                SendTrigger(c.A, c.B, "OnTrigger" + phase);
                SendTrigger(c.B, c.A, "OnTrigger" + phase);
            }
            else
            {
                SendCollision(c.A, c.B, c.Point, c.Normal, "OnCollision" + phase);
                SendCollision(c.B, c.A, c.Point, -c.Normal, "OnCollision" + phase);
            }
        }

        private static IEnumerable<GameObject> Receivers(Collider2D self)
        {
            if (self.isDestroyed)
            {
                yield break;
            }
            var go = self.gameObject;
            if (go == null || go.isDestroyed || !go.IsLive)
            {
                yield break;
            }
            yield return go;
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != go && body.gameObject.IsLive)
            {
                yield return body.gameObject;
            }
        }

        private static void Send(GameObject go, string message, object argument)
        {
            foreach (var mb in go.ComponentList.OfType<MonoBehaviour>().ToList())
            {
                if (mb.isDestroyed || go.isDestroyed || !go.IsLive)
                {
                    continue;
                }
                Lifecycle.CallMessage(mb, message, argument);
            }
        }

        private static void SendTrigger(Collider2D self, Collider2D other, string message)
        {
            foreach (var go in Receivers(self).ToList())
            {
                Send(go, message, other);
            }
        }

        private static void SendCollision(Collider2D self, Collider2D other, Vector2 point, Vector2 normal, string message)
        {
            var receivers = Receivers(self).ToList();
            if (receivers.Count == 0)
            {
                return;
            }
            var otherBody = other.isDestroyed ? null : other.attachedRigidbody;
            var contact = new ContactPoint2D
            {
                point = point,
                normal = normal,
                collider = other
            };
            // Each pair keeps one contact point, so a Collision2D built here always carries
            // exactly one contact, while Unity can report two points for a polygon contact.
            var collision = new Collision2D
            {
                collider = other,
                rigidbody = otherBody,
                contactList = new[] { contact }
            };
            foreach (var go in receivers)
            {
                Send(go, message, collision);
            }
        }
    }
}
