// Stand-in for the Unity engine's 2D physics, plain: Rigidbody2D, Collider2D, BoxCollider2D, EdgeCollider2D,
// Collision2D. Each fixed step moves dynamic bodies by gravity and velocity, then checks axis-aligned boxes:
// trigger overlaps raise OnTriggerEnter2D; solid contacts are one-way (a dynamic body falling onto the other
// from above is stopped on its top) and raise OnCollisionEnter2D/Stay2D/Exit2D on both sides.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public sealed class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        [NonSerialized] internal bool _sleeping;

        public float mass = 1f;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        public Vector2 velocity
        {
            get { return _velocity; }
            set
            {
                _velocity = value;
                if (value != Vector2.zero)
                {
                    _sleeping = false;
                }
            }
        }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        /// <summary>The transform's x/y; setting it moves the transform.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            // The transform moves at once here, while in Unity the Transform follows only after
            // the next physics step.
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                _velocity += force / mass;
            }
            else
            {
                _velocity += force / mass * Time.fixedDeltaTime;
            }
            _sleeping = false;
        }

        /// <summary>Stops the body (velocity zero) until a force or a new velocity wakes it.</summary>
        public void Sleep()
        {
            _velocity = Vector2.zero;
            _sleeping = true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The first Rigidbody2D on this object or its ancestors.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // The axis-aligned box of local points (scaled by the lossy scale, rotated by eulerAngles.z, moved to the position).
        internal Bounds WorldBox(Vector2 localMin, Vector2 localMax)
        {
            Vector3 scale = transform.lossyScale;
            float angle = transform.eulerAngles.z * Mathf.Deg2Rad;
            float cos = Mathf.Cos(angle);
            float sin = Mathf.Sin(angle);
            Vector3 origin = transform.position;
            Vector2[] corners =
            {
                localMin, new Vector2(localMin.x, localMax.y), new Vector2(localMax.x, localMin.y), localMax
            };
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 corner in corners)
            {
                float sx = (corner.x + offset.x) * scale.x;
                float sy = (corner.y + offset.y) * scale.y;
                Vector2 p = new Vector2(origin.x + sx * cos - sy * sin, origin.y + sx * sin + sy * cos);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            Bounds b = new Bounds();
            b.SetMinMax(new Vector3(min.x, min.y, origin.z), new Vector3(max.x, max.y, origin.z));
            return b;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get { return WorldBox(-size / 2f, size / 2f); }
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        private const float kThickness = 0.02f;
        private Vector2[] _points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set { _points = (Vector2[])value.Clone(); }
        }

        public override Bounds bounds
        {
            get
            {
                Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
                Vector2 max = new Vector2(float.MinValue, float.MinValue);
                foreach (Vector2 p in _points)
                {
                    min = Vector2.Min(min, p);
                    max = Vector2.Max(max, p);
                }
                float pad = kThickness / 2f;
                return WorldBox(min - new Vector2(pad, pad), max + new Vector2(pad, pad));
            }
        }
    }

    public struct ContactPoint2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    /// <summary>What one side of a contact is told: gameObject/collider/rigidbody are the other side's.</summary>
    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public bool enabled { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }

    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is fixed in this stub, while Unity reads the settable Physics2D.gravity, which
        /// defaults to (0, -9.81).
        /// </summary>
        private const float kGravity = -9.81f;
        private const float kTolerance = 0.05f;

        private struct Pair : IEquatable<Pair>
        {
            public Collider2D a;
            public Collider2D b;

            public bool Equals(Pair other)
            {
                return ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b);
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) * 31 + RuntimeHelpers.GetHashCode(b);
            }
        }

        private static HashSet<Pair> _contacts = new HashSet<Pair>();
        private static HashSet<Pair> _triggers = new HashSet<Pair>();

        internal static void Reset()
        {
            _contacts.Clear();
            _triggers.Clear();
        }

        internal static void Simulate(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Object o in Engine.FindAll(typeof(Collider2D)))
            {
                colliders.Add((Collider2D)o);
            }
            Dictionary<Collider2D, Bounds> previous = new Dictionary<Collider2D, Bounds>(ReferenceEqualityComparer.Instance);
            foreach (Collider2D c in colliders)
            {
                previous[c] = c.bounds;
            }

            foreach (Object o in Engine.FindAll(typeof(Rigidbody2D)))
            {
                Rigidbody2D body = (Rigidbody2D)o;
                // Kinematic bodies never move here, while Unity moves them by their velocity, only
                // without gravity or forces.
                if (body.bodyType != RigidbodyType2D.Dynamic || body._sleeping)
                {
                    continue;
                }
                Vector2 v = body.velocity;
                v.y += kGravity * body.gravityScale * dt;
                body.velocity = v;
                body.position = body.position + v * dt;
            }

            HashSet<Pair> contacts = new HashSet<Pair>();
            HashSet<Pair> triggers = new HashSet<Pair>();
            List<Pair> contactOrder = new List<Pair>();
            List<Pair> triggerOrder = new List<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (!a.enabled || !b.enabled)
                    {
                        continue;
                    }
                    Rigidbody2D ra = a.attachedRigidbody;
                    Rigidbody2D rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ReferenceEquals(ra, rb))
                    {
                        continue;
                    }
                    Pair pair = new Pair { a = a, b = b };
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlap(a.bounds, b.bounds))
                        {
                            triggers.Add(pair);
                            triggerOrder.Add(pair);
                        }
                    }
                    else if (Land(a, ra, b, previous) || Land(b, rb, a, previous))
                    {
                        contacts.Add(pair);
                        contactOrder.Add(pair);
                    }
                }
            }

            HashSet<Pair> oldContacts = _contacts;
            HashSet<Pair> oldTriggers = _triggers;
            _contacts = contacts;
            _triggers = triggers;
            foreach (Pair p in contactOrder)
            {
                string message = oldContacts.Contains(p) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                SendCollision(p.a, p.b, message, true);
                SendCollision(p.b, p.a, message, true);
            }
            foreach (Pair p in oldContacts)
            {
                if (!contacts.Contains(p))
                {
                    SendCollision(p.a, p.b, "OnCollisionExit2D", false);
                    SendCollision(p.b, p.a, "OnCollisionExit2D", false);
                }
            }
            // Only trigger entries are sent here, while Unity also sends OnTriggerStay2D while an
            // overlap lasts and OnTriggerExit2D when it ends.
            foreach (Pair p in triggerOrder)
            {
                if (!oldTriggers.Contains(p))
                {
                    SendTrigger(p.a, p.b);
                    SendTrigger(p.b, p.a);
                }
            }
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;
        }

        // One-way contact: the dynamic body of 'falling' moves down (or rests) onto 'ground' and was above it at the
        // previous step; it is then put on ground's top with its downward velocity zeroed.
        private static bool Land(Collider2D falling, Rigidbody2D body, Collider2D ground, Dictionary<Collider2D, Bounds> previous)
        {
            if (body == null || body.bodyType != RigidbodyType2D.Dynamic || body.velocity.y > 0f)
            {
                return false;
            }
            Bounds now = falling.bounds;
            Bounds top = ground.bounds;
            if (now.min.x >= top.max.x || now.max.x <= top.min.x)
            {
                return false;
            }
            if (now.min.y > top.max.y + 1e-4f || now.max.y < top.min.y)
            {
                return false;
            }
            Bounds before;
            Bounds groundBefore;
            if (!previous.TryGetValue(falling, out before) || !previous.TryGetValue(ground, out groundBefore))
            {
                return false;
            }
            if (before.min.y < groundBefore.max.y - kTolerance)
            {
                return false;
            }
            body.position = body.position + new Vector2(0f, top.max.y - now.min.y);
            body.velocity = new Vector2(body.velocity.x, 0f);
            return true;
        }

        private static void SendCollision(Collider2D self, Collider2D other, string message, bool checkEnabled)
        {
            if (checkEnabled && (!self.enabled || !other.enabled))
            {
                return;
            }
            if (self._destroyed || other._destroyed)
            {
                return;
            }
            Collision2D collision = new Collision2D();
            collision.gameObject = other.gameObject;
            collision.collider = other;
            collision.otherCollider = self;
            collision.rigidbody = other.attachedRigidbody;
            collision.enabled = true;
            ContactPoint2D contact = new ContactPoint2D();
            contact.collider = other;
            contact.otherCollider = self;
            collision.contacts = new[] { contact };
            SendToSide(self, message, collision);
        }

        private static void SendTrigger(Collider2D self, Collider2D other)
        {
            if (!self.enabled || !other.enabled || self._destroyed || other._destroyed)
            {
                return;
            }
            SendToSide(self, "OnTriggerEnter2D", other);
        }

        // To the collider's object and, when different, its rigidbody's object.
        private static void SendToSide(Collider2D self, string message, object argument)
        {
            GameObject first = self.gameObject;
            Rigidbody2D body = self.attachedRigidbody;
            SendToObject(first, message, argument);
            if (body != null && !ReferenceEquals(body.gameObject, first))
            {
                SendToObject(body.gameObject, message, argument);
            }
        }

        private static void SendToObject(GameObject go, string message, object argument)
        {
            if (go._destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour && !c._destroyed)
                {
                    Engine.SendMessage(c, message, argument);
                }
            }
        }
    }
}
