// Stand-in for Unity's 2D physics: bodies that drift and settle, colliders with contact messages and queries, joints that hold settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodySleepMode2D { NeverSleep, StartAwake }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>
    /// A body with no gravity and no contact response: the physics step moves it by its velocity,
    /// damps it, and puts it to sleep once it has been nearly still for half a second.
    /// </summary>
    public class Rigidbody2D : Component
    {
        const float SleepSpeed = 0.05f, SleepSpin = 1f, TimeToSleep = 0.5f;

        [NonSerialized] Vector2 linear;
        [NonSerialized] float spin;
        [NonSerialized] Vector2 pendingForce;
        [NonSerialized] float pendingTorque;
        [NonSerialized] bool asleep;
        [NonSerialized] float stillTime;
        RigidbodyType2D type = RigidbodyType2D.Dynamic;
        float heldMass = 1f;

        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        /// <summary>
        /// The gravity scale is stored but never read by Step. Unity pulls each dynamic body by
        /// Physics2D.gravity times this scale.
        /// </summary>
        public float gravityScale { get; set; } = 1f;
        public bool freezeRotation { get; set; }
        public bool useAutoMass { get; set; }

        public Vector2 velocity
        {
            get { return linear; }
            set
            {
                if (type == RigidbodyType2D.Static) return;
                linear = value;
                WakeUp();
            }
        }

        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity
        {
            get { return spin; }
            set
            {
                if (type == RigidbodyType2D.Static) return;
                spin = value;
                WakeUp();
            }
        }

        public RigidbodyType2D bodyType
        {
            get { return type; }
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static) { linear = Vector2.zero; spin = 0f; }
                WakeUp();
            }
        }

        public bool isKinematic
        {
            get { return type == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;

        /// <summary>With useAutoMass, the area times density of the enabled colliders attached to this body.</summary>
        public float mass
        {
            get
            {
                if (!useAutoMass) return heldMass;
                float total = 0f;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>(true))
                {
                    if (c.enabled && ReferenceEquals(c.attachedRigidbody, this)) total += c.Area() * c.density;
                }
                return total > 0f ? Mathf.Max(total, 0.0001f) : heldMass;
            }
            set { heldMass = Mathf.Max(value, 0.0001f); }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        /// <summary>Impulse changes velocity at once; Force is spread over the next physics step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (type != RigidbodyType2D.Dynamic || (force.x == 0f && force.y == 0f)) return;
            if (mode == ForceMode2D.Impulse) linear += force / mass;
            else pendingForce += force;
            WakeUp();
        }

        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

        /// <summary>Torque turns into degrees per second, with the mass standing in for the inertia.</summary>
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (type != RigidbodyType2D.Dynamic || torque == 0f) return;
            if (mode == ForceMode2D.Impulse) spin += torque / mass * Mathf.Rad2Deg;
            else pendingTorque += torque;
            WakeUp();
        }

        public bool IsSleeping() { return asleep; }

        public void Sleep()
        {
            linear = Vector2.zero;
            spin = 0f;
            pendingForce = Vector2.zero;
            pendingTorque = 0f;
            asleep = true;
        }

        public void WakeUp()
        {
            asleep = false;
            stillTime = 0f;
        }

        internal void Step(float dt)
        {
            // Kinematic bodies are not moved by their velocity here: only dynamic bodies reach the
            // move below. In Unity, a kinematic Rigidbody2D does travel by its velocity and
            // angular velocity.
            if (type != RigidbodyType2D.Dynamic)
            {
                pendingForce = Vector2.zero;
                pendingTorque = 0f;
                return;
            }
            if (pendingForce.x != 0f || pendingForce.y != 0f || pendingTorque != 0f)
            {
                float m = mass;
                linear += pendingForce * (dt / m);
                spin += pendingTorque * (dt / m) * Mathf.Rad2Deg;
                pendingForce = Vector2.zero;
                pendingTorque = 0f;
            }
            if (asleep) return;
            if (freezeRotation) spin = 0f;
            Transform t = transform;
            if (linear.x != 0f || linear.y != 0f) t.position += new Vector3(linear.x * dt, linear.y * dt, 0f);
            if (spin != 0f) t.rotation = Quaternion.Euler(0f, 0f, spin * dt) * t.rotation;
            // Speed decays even with drag 0, because the factor uses 1 + drag. At dt 0.02 a body
            // loses 2% of its speed each step, whereas Unity leaves the velocity of an undamped
            // body unchanged.
            linear *= Mathf.Max(0f, 1f - dt * (1f + drag));
            spin *= Mathf.Max(0f, 1f - dt * (1f + angularDrag));
            if (sleepMode == RigidbodySleepMode2D.NeverSleep || linear.sqrMagnitude >= SleepSpeed * SleepSpeed || Mathf.Abs(spin) >= SleepSpin)
            {
                stillTime = 0f;
            }
            else if ((stillTime += dt) >= TimeToSleep)
            {
                Sleep();
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public float density { get; set; } = 1f;

        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The world-space box around the shape; empty while the collider is disabled, as in Unity.</summary>
        public Bounds bounds
        {
            get
            {
                Shape2D s = isActiveAndEnabled ? WorldShape() : null;
                if (s == null) return new Bounds(Vector3.zero, Vector3.zero);
                Vector2 centre = (s.min + s.max) * 0.5f, size = s.max - s.min;
                return new Bounds(new Vector3(centre.x, centre.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        /// <summary>Closest points, pointA on this collider and pointB on the other (the deepest ones when they overlap).</summary>
        public ColliderDistance2D Distance(Collider2D collider)
        {
            Shape2D mine = WorldShape(), theirs = collider == null ? null : collider.WorldShape();
            if (mine == null || theirs == null) return default(ColliderDistance2D);
            Vector2 a, b;
            Shape2D.Distance(mine, theirs, out a, out b);
            return new ColliderDistance2D(a, b);
        }

        /// <summary>Fills results with the enabled colliders of other bodies that overlap this one; returns the count.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            Shape2D mine = isActiveAndEnabled ? WorldShape() : null;
            if (mine == null) return 0;
            Rigidbody2D body = attachedRigidbody;
            int count = 0;
            foreach (Physics2D.Entry e in Physics2D.Colliders(-1))
            {
                if (count >= results.Length) break;
                if (ReferenceEquals(e.collider, this) || (body != null && ReferenceEquals(e.body, body))) continue;
                if (!contactFilter.useTriggers && e.collider.isTrigger) continue;
                if (Shape2D.Overlaps(mine, e.shape)) results[count++] = e.collider;
            }
            return count;
        }

        internal abstract Shape2D WorldShape();
        internal abstract float Area();

        internal float ScaleArea()
        {
            Vector3 s = transform.lossyScale;
            return Mathf.Abs(s.x * s.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }

        internal override Shape2D WorldShape()
        {
            Transform t = transform;
            float hx = size.x * 0.5f + edgeRadius, hy = size.y * 0.5f + edgeRadius;
            List<Vector2> corners = new List<Vector2>(4);
            corners.Add(t.TransformPoint(offset + new Vector2(-hx, -hy)));
            corners.Add(t.TransformPoint(offset + new Vector2(hx, -hy)));
            corners.Add(t.TransformPoint(offset + new Vector2(hx, hy)));
            corners.Add(t.TransformPoint(offset + new Vector2(-hx, hy)));
            return Shape2D.Polygon(corners);
        }

        internal override float Area() { return (size.x + 2f * edgeRadius) * (size.y + 2f * edgeRadius) * ScaleArea(); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return Shape2D.Circle(transform.TransformPoint(offset), radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }

        internal override float Area()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return Mathf.PI * r * r;
        }
    }

    /// <summary>A polygon collider; its points act through their convex hull.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Shape2D WorldShape()
        {
            if (points == null) return null;
            Transform t = transform;
            List<Vector2> world = new List<Vector2>(points.Length);
            foreach (Vector2 p in points) world.Add(t.TransformPoint(offset + p));
            return Shape2D.Polygon(world);
        }

        internal override float Area()
        {
            if (points == null) return 0f;
            float twice = 0f;
            for (int i = 0; i < points.Length; i++)
            {
                Vector2 a = points[i], b = points[(i + 1) % points.Length];
                twice += a.x * b.y - b.x * a.y;
            }
            return Mathf.Abs(twice) * 0.5f * ScaleArea();
        }
    }

    /// <summary>Joints hold their settings: they exert no force and never break by themselves.</summary>
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
        /// <summary>When false, the two joined bodies get no collision messages from each other.</summary>
        public bool enableCollision { get; set; }
        public Vector2 reactionForce { get { return Vector2.zero; } }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }

    public class FixedJoint2D : AnchoredJoint2D
    {
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point) { this.point = point; }

        public Vector2 point { get; }
    }

    public struct ColliderDistance2D
    {
        internal ColliderDistance2D(Vector2 pointA, Vector2 pointB) { this.pointA = pointA; this.pointB = pointB; }

        public Vector2 pointA { get; }
        public Vector2 pointB { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        /// <summary>The hit body's transform, else the collider's.</summary>
        public Transform transform { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    /// <summary>What one side of a contact is told about the other side.</summary>
    public class Collision2D
    {
        readonly Collider2D other;

        internal Collision2D(Collider2D other, Rigidbody2D otherBody, Vector2 relativeVelocity, ContactPoint2D[] contacts)
        {
            this.other = other;
            rigidbody = otherBody;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }

        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : other.gameObject; } }
        /// <summary>The other body's velocity minus this one's.</summary>
        public Vector2 relativeVelocity { get; }
        public ContactPoint2D[] contacts { get; }
    }

    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        static readonly HashSet<long> ignored = new HashSet<long>();
        static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        sealed class Contact
        {
            internal Collider2D a, b;
            internal bool trigger;
        }

        sealed class Message
        {
            internal Collider2D self;
            internal string name;
            internal object argument;
        }

        internal struct Entry
        {
            internal Collider2D collider;
            internal Rigidbody2D body;
            internal Shape2D shape;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (collider1 is null || collider2 is null) return;
            if (ignore) ignored.Add(Key(collider1, collider2));
            else ignored.Remove(Key(collider1, collider2));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            Collider2D[] found = OverlapCircleAll(point, radius);
            // This returns whichever overlapping collider the live list yields first, whereas
            // Unity returns the one with the lowest z coordinate.
            return found.Length > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return Overlapping(Shape2D.Circle(point, radius)).ToArray(); }

        /// <summary>The first collider overlapping a box turned by angle degrees.</summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle)
        {
            Quaternion turn = Quaternion.Euler(0f, 0f, angle);
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            List<Vector2> corners = new List<Vector2>(4);
            corners.Add(point + (Vector2)(turn * new Vector3(-hx, -hy)));
            corners.Add(point + (Vector2)(turn * new Vector3(hx, -hy)));
            corners.Add(point + (Vector2)(turn * new Vector3(hx, hy)));
            corners.Add(point + (Vector2)(turn * new Vector3(-hx, hy)));
            Shape2D box = Shape2D.Polygon(corners);
            if (box == null) return null;
            List<Collider2D> found = Overlapping(box);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>Hits along an endless ray, nearest first; a collider holding the origin is hit at distance 0.</summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results)
        {
            if (direction.sqrMagnitude < 1e-12f) return 0;
            return Cast(origin, direction.normalized, float.PositiveInfinity, results, DefaultRaycastLayers);
        }

        /// <summary>Hits along the segment on colliders whose layer is in layerMask, nearest first.</summary>
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
        {
            Vector2 along = end - start;
            float length = along.magnitude;
            return Cast(start, length > 1e-6f ? along / length : Vector2.up, length, results, layerMask);
        }

        static int Cast(Vector2 origin, Vector2 direction, float maxDistance, RaycastHit2D[] results, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Entry e in Colliders(layerMask))
            {
                float distance;
                if (!Shape2D.Raycast(e.shape, origin, direction, maxDistance, out distance)) continue;
                hits.Add(new RaycastHit2D
                {
                    collider = e.collider,
                    transform = e.body != null ? e.body.transform : e.collider.transform,
                    point = origin + direction * distance,
                    distance = distance
                });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = hits[i];
            return count;
        }

        static List<Collider2D> Overlapping(Shape2D shape)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Entry e in Colliders(DefaultRaycastLayers)) if (Shape2D.Overlaps(shape, e.shape)) found.Add(e.collider);
            return found;
        }

        /// <summary>The enabled colliders of live active objects on the given layers, with their world shapes.</summary>
        internal static List<Entry> Colliders(int layerMask)
        {
            List<Entry> list = new List<Entry>();
            foreach (Collider2D c in Engine.FindLive<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Shape2D shape = c.WorldShape();
                if (shape != null) list.Add(new Entry { collider = c, body = c.attachedRigidbody, shape = shape });
            }
            return list;
        }

        static long Key(Object a, Object b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        static bool IsDynamic(Rigidbody2D body) { return body != null && body.bodyType == RigidbodyType2D.Dynamic; }

        /// <summary>The physics step, run by the engine once per frame while time runs.</summary>
        internal static void Simulate(float dt)
        {
            // Each step uses the frame's own dt, whereas Unity steps physics at a fixed timestep,
            // possibly several times or not at all in one frame.
            if (dt <= 0f) return;
            foreach (Rigidbody2D body in Engine.FindLive<Rigidbody2D>()) body.Step(dt);
            UpdateContacts();
        }

        /// <summary>
        /// Compares which colliders overlap now with the last step and sends Enter, Stay (triggers)
        /// and Exit messages. Collisions need a dynamic body on one side, triggers any body.
        /// </summary>
        static void UpdateContacts()
        {
            // Unlike Unity, no OnCollisionStay2D is ever queued: a collision that lasts gives only
            // its Enter and Exit messages.
            HashSet<long> joined = new HashSet<long>();
            foreach (Joint2D joint in Engine.FindLive<Joint2D>())
            {
                Rigidbody2D own = joint.GetComponent<Rigidbody2D>();
                if (joint.enabled && !joint.enableCollision && own != null && joint.connectedBody != null) joined.Add(Key(own, joint.connectedBody));
            }
            List<Entry> entries = Colliders(-1);
            HashSet<long> touching = new HashSet<long>();
            List<Message> messages = new List<Message>();
            for (int i = 0; i < entries.Count; i++)
            {
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry p = entries[i], q = entries[j];
                    if (p.shape.min.x > q.shape.max.x || q.shape.min.x > p.shape.max.x || p.shape.min.y > q.shape.max.y || q.shape.min.y > p.shape.max.y) continue;
                    if ((p.body == null && q.body == null) || (p.body != null && ReferenceEquals(p.body, q.body))) continue;
                    bool trigger = p.collider.isTrigger || q.collider.isTrigger;
                    if (!trigger && !IsDynamic(p.body) && !IsDynamic(q.body)) continue;
                    if (!trigger && p.body != null && q.body != null && joined.Contains(Key(p.body, q.body))) continue;
                    long key = Key(p.collider, q.collider);
                    Vector2 pointP, pointQ;
                    if (ignored.Contains(key) || Shape2D.Distance(p.shape, q.shape, out pointP, out pointQ) >= 0f) continue;
                    touching.Add(key);
                    Contact contact;
                    if (!contacts.TryGetValue(key, out contact))
                    {
                        contacts[key] = new Contact { a = p.collider, b = q.collider, trigger = trigger };
                        ContactPoint2D[] point = { new ContactPoint2D((pointP + pointQ) * 0.5f) };
                        Report(messages, p.collider, q.collider, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger, point);
                    }
                    else if (contact.trigger)
                    {
                        Report(messages, contact.a, contact.b, "OnTriggerStay2D", true, null);
                    }
                }
            }
            foreach (KeyValuePair<long, Contact> pair in new List<KeyValuePair<long, Contact>>(contacts))
            {
                if (touching.Contains(pair.Key)) continue;
                contacts.Remove(pair.Key);
                Contact c = pair.Value;
                Report(messages, c.a, c.b, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", c.trigger, new ContactPoint2D[0]);
            }
            foreach (Message m in messages)
            {
                if (m.self == null || !m.self.gameObject.activeInHierarchy) continue;
                Engine.SendToObject(m.self.gameObject, m.name, m.argument);
                Rigidbody2D body = m.self.attachedRigidbody;
                if (body != null && body.gameObject != m.self.gameObject) Engine.SendToObject(body.gameObject, m.name, m.argument);
            }
        }

        /// <summary>Queues the message for both sides; the argument is the other collider, or a Collision2D describing it.</summary>
        static void Report(List<Message> messages, Collider2D a, Collider2D b, string name, bool trigger, ContactPoint2D[] points)
        {
            Rigidbody2D bodyA = a == null ? null : a.attachedRigidbody, bodyB = b == null ? null : b.attachedRigidbody;
            Vector2 velocityA = bodyA != null ? bodyA.velocity : Vector2.zero, velocityB = bodyB != null ? bodyB.velocity : Vector2.zero;
            messages.Add(new Message { self = a, name = name, argument = trigger ? (object)b : new Collision2D(b, bodyB, velocityB - velocityA, points) });
            messages.Add(new Message { self = b, name = name, argument = trigger ? (object)a : new Collision2D(a, bodyA, velocityA - velocityB, points) });
        }
    }

    /// <summary>
    /// A collider's shape in world space: a convex polygon (counter-clockwise) or, with a single
    /// point, a circle of the given radius around it.
    /// </summary>
    internal sealed class Shape2D
    {
        internal readonly Vector2[] points;
        internal readonly float radius;
        internal readonly Vector2 min, max;

        Shape2D(Vector2[] points, float radius)
        {
            this.points = points;
            this.radius = radius;
            min = max = points[0];
            foreach (Vector2 p in points)
            {
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
            min -= new Vector2(radius, radius);
            max += new Vector2(radius, radius);
        }

        internal static Shape2D Circle(Vector2 centre, float radius) { return new Shape2D(new[] { centre }, Mathf.Abs(radius)); }

        /// <summary>The convex hull of the points (monotone chain); null when it has no area.</summary>
        internal static Shape2D Polygon(List<Vector2> input)
        {
            List<Vector2> sorted = new List<Vector2>(input);
            sorted.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
            List<Vector2> hull = new List<Vector2>();
            for (int pass = 0; pass < 2; pass++)
            {
                int start = hull.Count;
                for (int k = 0; k < sorted.Count; k++)
                {
                    Vector2 p = sorted[pass == 0 ? k : sorted.Count - 1 - k];
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0f) hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                hull.RemoveAt(hull.Count - 1);
            }
            return hull.Count >= 3 ? new Shape2D(hull.ToArray(), 0f) : null;
        }

        static float Cross(Vector2 o, Vector2 a, Vector2 b) { return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x); }

        Vector2 EdgeNormal(int i)
        {
            Vector2 e = points[(i + 1) % points.Length] - points[i];
            return new Vector2(e.y, -e.x).normalized;
        }

        void Project(Vector2 axis, out float lo, out float hi)
        {
            lo = float.MaxValue;
            hi = float.MinValue;
            foreach (Vector2 p in points)
            {
                float d = Vector2.Dot(p, axis);
                lo = Mathf.Min(lo, d);
                hi = Mathf.Max(hi, d);
            }
        }

        internal static bool Overlaps(Shape2D a, Shape2D b)
        {
            if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y) return false;
            Vector2 pa, pb;
            return Distance(a, b, out pa, out pb) < 0f;
        }

        /// <summary>
        /// The distance between the shapes, negative by the penetration depth when they overlap;
        /// pointA lies on a and pointB on b (the deepest points when overlapping).
        /// </summary>
        internal static float Distance(Shape2D a, Shape2D b, out Vector2 pointA, out Vector2 pointB)
        {
            Vector2 ca, cb, normal;
            float core = CoreDistance(a, b, out ca, out cb, out normal);
            pointA = ca + normal * a.radius;
            pointB = cb - normal * b.radius;
            return core - a.radius - b.radius;
        }

        /// <summary>Distance between the polygons or circle centres: separating-axis test, then closest features or the least push apart.</summary>
        static float CoreDistance(Shape2D a, Shape2D b, out Vector2 ca, out Vector2 cb, out Vector2 normal)
        {
            bool separated = a.points.Length < 3 && b.points.Length < 3;
            float depth = float.MaxValue;
            normal = Vector2.up;
            for (int k = 0; k < 2 && !separated; k++)
            {
                Shape2D s = k == 0 ? a : b;
                if (s.points.Length < 3) continue;
                for (int i = 0; i < s.points.Length; i++)
                {
                    Vector2 n = s.EdgeNormal(i);
                    float aLo, aHi, bLo, bHi;
                    a.Project(n, out aLo, out aHi);
                    b.Project(n, out bLo, out bHi);
                    float forward = aHi - bLo, backward = bHi - aLo;
                    if (forward <= 0f || backward <= 0f) { separated = true; break; }
                    if (forward < depth) { depth = forward; normal = n; }
                    if (backward < depth) { depth = backward; normal = -n; }
                }
            }
            if (!separated)
            {
                float lowest = float.MaxValue;
                cb = b.points[0];
                foreach (Vector2 p in b.points)
                {
                    float d = Vector2.Dot(p, normal);
                    if (d < lowest) { lowest = d; cb = p; }
                }
                ca = cb + normal * depth;
                return -depth;
            }
            float best = float.MaxValue;
            ca = a.points[0];
            cb = b.points[0];
            Closest(a, b, false, ref best, ref ca, ref cb);
            Closest(b, a, true, ref best, ref ca, ref cb);
            float distance = Mathf.Sqrt(best);
            normal = distance > 1e-6f ? (cb - ca) / distance : Vector2.up;
            return distance;
        }

        /// <summary>Each point of from against each edge of to, keeping the closest pair.</summary>
        static void Closest(Shape2D from, Shape2D to, bool swap, ref float best, ref Vector2 ca, ref Vector2 cb)
        {
            int n = to.points.Length;
            foreach (Vector2 v in from.points)
            {
                for (int i = 0; i < n; i++)
                {
                    Vector2 q = OnSegment(v, to.points[i], to.points[(i + 1) % n]);
                    float d = (q - v).sqrMagnitude;
                    if (d >= best) continue;
                    best = d;
                    ca = swap ? q : v;
                    cb = swap ? v : q;
                }
            }
        }

        static Vector2 OnSegment(Vector2 p, Vector2 s, Vector2 e)
        {
            Vector2 along = e - s;
            float length = along.sqrMagnitude;
            if (length < 1e-12f) return s;
            return s + along * Mathf.Clamp01(Vector2.Dot(p - s, along) / length);
        }

        /// <summary>Where a ray (unit direction) first meets the shape within maxDistance; 0 when it starts inside.</summary>
        internal static bool Raycast(Shape2D s, Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            if (s.points.Length < 3)
            {
                Vector2 fromCentre = origin - s.points[0];
                float b = Vector2.Dot(direction, fromCentre), c = fromCentre.sqrMagnitude - s.radius * s.radius;
                float disc = b * b - c;
                if (disc < 0f) return false;
                float root = Mathf.Sqrt(disc);
                if (-b + root < 0f) return false;
                distance = Mathf.Max(0f, -b - root);
                return distance <= maxDistance;
            }
            float enter = 0f, exit = maxDistance;
            for (int i = 0; i < s.points.Length; i++)
            {
                Vector2 n = s.EdgeNormal(i);
                float facing = Vector2.Dot(n, direction), room = Vector2.Dot(n, s.points[i] - origin);
                if (Mathf.Abs(facing) < 1e-9f)
                {
                    if (room < 0f) return false;
                    continue;
                }
                float t = room / facing;
                if (facing < 0f) enter = Mathf.Max(enter, t);
                else exit = Mathf.Min(exit, t);
                if (enter > exit) return false;
            }
            distance = enter;
            return true;
        }
    }
}
