// Stand-in for the Unity engine (UnityEngine.Physics2D, Rigidbody2D, Collider2D): plain C#, enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    /// <summary>
    /// A body moved by Physics2D.Simulate each fixed step. Bodies do not collide with each other;
    /// only trigger overlaps are reported.
    /// </summary>
    public class Rigidbody2D : Component
    {
        [SerializeField]
        private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;

        [SerializeField]
        private float m_GravityScale = 1f;

        [SerializeField]
        private float m_Mass = 1f;

        [System.NonSerialized]
        private Vector2 mVelocity;

        // Degrees per second around z.
        [System.NonSerialized]
        private float mAngularVelocity;

        [System.NonSerialized]
        private Vector2 mForce;

        [System.NonSerialized]
        private float mTorque;

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set { m_BodyType = value; }
        }

        public Vector2 velocity
        {
            get { return mVelocity; }
            set { mVelocity = value; }
        }

        /// <summary>
        /// Acts during the next fixed step only: velocity += force / mass * step.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            mForce = new Vector2(mForce.x + force.x, mForce.y + force.y);
        }

        /// <summary>
        /// Acts during the next fixed step only (the body's inertia is taken as its mass).
        /// </summary>
        public void AddTorque(float torque)
        {
            mTorque += torque;
        }

        internal void Move(float step, Vector2 gravity)
        {
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                float mass = m_Mass > 0f ? m_Mass : 1f;
                mVelocity = new Vector2(
                    mVelocity.x + (gravity.x * m_GravityScale + mForce.x / mass) * step,
                    mVelocity.y + (gravity.y * m_GravityScale + mForce.y / mass) * step);
                mAngularVelocity += mTorque / mass * step * Mathf.Rad2Deg;
            }
            mForce = new Vector2(0f, 0f);
            mTorque = 0f;
            if (m_BodyType == RigidbodyType2D.Static)
            {
                return;
            }
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + mVelocity.x * step, p.y + mVelocity.y * step, p.z);
            if (mAngularVelocity != 0f)
            {
                Vector3 e = transform.localEulerAngles;
                transform.localEulerAngles = new Vector3(e.x, e.y, e.z + mAngularVelocity * step);
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField]
        private bool m_IsTrigger;

        [SerializeField]
        private Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>
        /// World centre: the object's world position plus the offset scaled by its lossy scale.
        /// </summary>
        internal Vector2 WorldCenter()
        {
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            // The offset is scaled but not turned by the object's rotation, unlike Unity, where a
            // collider's offset rotates with its transform.
            return new Vector2(p.x + m_Offset.x * s.x, p.y + m_Offset.y * s.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal Vector2 WorldHalfSize()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(System.Math.Abs(m_Size.x * s.x) / 2f, System.Math.Abs(m_Size.y * s.y) / 2f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField]
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return m_Radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
        }
    }

    /// <summary>
    /// The 2D physics step, run by EngineHost after FixedUpdate: moves the bodies, then reports
    /// trigger overlaps that began or ended. A body's colliders are those on its own object; a
    /// pair counts when the other collider is a trigger. OnTriggerEnter2D / OnTriggerExit2D go
    /// to both objects, each getting the other's collider.
    /// </summary>
    public static class Physics2D
    {
        private static readonly Vector2 sGravity = new Vector2(0f, -9.81f);

        private static HashSet<Pair> sTouching = new HashSet<Pair>();

        static Physics2D()
        {
            EngineHost.Resetting += () => sTouching.Clear();
        }

        /// <summary>
        /// A body's collider and a trigger it overlaps, compared by identity.
        /// </summary>
        private struct Pair : System.IEquatable<Pair>
        {
            public Collider2D Body;
            public Collider2D Trigger;

            public bool Equals(Pair other)
            {
                return ReferenceEquals(Body, other.Body) && ReferenceEquals(Trigger, other.Trigger);
            }

            public override bool Equals(object obj)
            {
                return obj is Pair other && Equals(other);
            }

            public override int GetHashCode()
            {
                return System.HashCode.Combine(
                    System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Body),
                    System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Trigger));
            }
        }

        internal static void Simulate(float step)
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            List<Collider2D> triggers = new List<Collider2D>();
            foreach (GameObject root in EngineHost.Roots)
            {
                if (!root.activeInHierarchy)
                {
                    continue;
                }
                bodies.AddRange(root.GetComponentsInChildren<Rigidbody2D>());
                foreach (Collider2D collider in root.GetComponentsInChildren<Collider2D>())
                {
                    if (collider.enabled && collider.isTrigger)
                    {
                        triggers.Add(collider);
                    }
                }
            }

            foreach (Rigidbody2D body in bodies)
            {
                body.Move(step, sGravity);
            }

            HashSet<Pair> touching = new HashSet<Pair>();
            foreach (Rigidbody2D body in bodies)
            {
                // Only colliders on the body's own object take part, unlike Unity, where colliders
                // on child objects without a Rigidbody2D of their own also belong to the body.
                foreach (Collider2D own in body.GetComponents<Collider2D>())
                {
                    if (!own.enabled)
                    {
                        continue;
                    }
                    foreach (Collider2D trigger in triggers)
                    {
                        if (IsPartOf(trigger.transform, body.transform) || !Overlap(own, trigger))
                        {
                            continue;
                        }
                        Pair reversed = new Pair { Body = trigger, Trigger = own };
                        if (!touching.Contains(reversed))
                        {
                            touching.Add(new Pair { Body = own, Trigger = trigger });
                        }
                    }
                }
            }

            List<Pair> ended = new List<Pair>();
            foreach (Pair pair in sTouching)
            {
                if (!touching.Contains(pair))
                {
                    ended.Add(pair);
                }
            }
            List<Pair> begun = new List<Pair>();
            foreach (Pair pair in touching)
            {
                if (!sTouching.Contains(pair))
                {
                    begun.Add(pair);
                }
            }
            sTouching = touching;

            foreach (Pair pair in ended)
            {
                Send(pair, "OnTriggerExit2D");
            }
            // Only changes are reported: unlike Unity, no OnTriggerStay2D is sent for pairs that
            // keep overlapping from one step to the next.
            foreach (Pair pair in begun)
            {
                Send(pair, "OnTriggerEnter2D");
            }
        }

        /// <summary>
        /// True for the body's own triggers (on its object or below it), which never report.
        /// </summary>
        private static bool IsPartOf(Transform t, Transform bodyTransform)
        {
            for (; t != null; t = t.parent)
            {
                if (t == bodyTransform)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Send(Pair pair, string message)
        {
            if (pair.Body != null && pair.Body.gameObject.activeInHierarchy)
            {
                pair.Body.gameObject.SendMessage(message, pair.Trigger);
            }
            if (pair.Trigger != null && pair.Trigger.gameObject.activeInHierarchy)
            {
                pair.Trigger.gameObject.SendMessage(message, pair.Body);
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D && b is BoxCollider2D)
            {
                return Overlap(b, a);
            }
            Vector2 ca = a.WorldCenter();
            Vector2 cb = b.WorldCenter();
            BoxCollider2D boxA = a as BoxCollider2D;
            BoxCollider2D boxB = b as BoxCollider2D;
            CircleCollider2D circleA = a as CircleCollider2D;
            CircleCollider2D circleB = b as CircleCollider2D;
            // Boxes, here and in the box and circle case below, are tested as axis-aligned and
            // ignore rotation, unlike Unity, where a box collider turns with its transform; for
            // example, a 1 by 1 box rotated 45 degrees still reaches only 0.5 from its centre
            // along x here, not about 0.71.
            if (boxA != null && boxB != null)
            {
                Vector2 ha = boxA.WorldHalfSize();
                Vector2 hb = boxB.WorldHalfSize();
                return System.Math.Abs(ca.x - cb.x) < ha.x + hb.x && System.Math.Abs(ca.y - cb.y) < ha.y + hb.y;
            }
            if (circleA != null && circleB != null)
            {
                float r = circleA.WorldRadius() + circleB.WorldRadius();
                return Square(ca.x - cb.x) + Square(ca.y - cb.y) < r * r;
            }
            if (boxA != null && circleB != null)
            {
                // Nearest point of the box to the circle's centre.
                Vector2 h = boxA.WorldHalfSize();
                float nx = System.Math.Clamp(cb.x, ca.x - h.x, ca.x + h.x);
                float ny = System.Math.Clamp(cb.y, ca.y - h.y, ca.y + h.y);
                float r = circleB.WorldRadius();
                return Square(cb.x - nx) + Square(cb.y - ny) < r * r;
            }
            return false;
        }

        private static float Square(float v)
        {
            return v * v;
        }
    }
}
