// Stand-in for the engine's 2D colliders: Collider2D, CircleCollider2D and BoxCollider2D,
// axis-aligned and scaled by the object's lossyScale.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private bool m_UsedByEffector;
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public bool usedByEffector
        {
            get { return m_UsedByEffector; }
            set { m_UsedByEffector = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        // The body on this object or the nearest parent.
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        // The shape where it is now, in world units.
        internal abstract Shape2D WorldShape();

        internal Vector2 WorldCenter()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 local = new Vector3(m_Offset.x * scale.x, m_Offset.y * scale.y, 0f);
            Vector3 world = transform.position + transform.rotation * local;
            return new Vector2(world.x, world.y);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Shape2D WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return Shape2D.Circle(WorldCenter(), r);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// Only the offset turns with the object, through WorldCenter. The box itself keeps to the
        /// world axes whatever the object's z rotation, while in Unity a BoxCollider2D turns with
        /// its transform.
        /// </summary>
        internal override Shape2D WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 half = new Vector2(m_Size.x * Mathf.Abs(scale.x), m_Size.y * Mathf.Abs(scale.y)) * 0.5f;
            return Shape2D.Box(WorldCenter(), half);
        }
    }

    // A circle or an axis-aligned box in world units, and the tests on it.
    internal struct Shape2D
    {
        public Vector2 Center;
        public float Radius;
        public Vector2 Half;
        public bool IsCircle;

        public static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { Center = center, Radius = radius, IsCircle = true };
        }

        public static Shape2D Box(Vector2 center, Vector2 half)
        {
            return new Shape2D { Center = center, Half = half };
        }

        public bool Overlaps(Shape2D other)
        {
            if (other.IsCircle)
            {
                return OverlapsCircle(other.Center, other.Radius);
            }
            if (IsCircle)
            {
                return other.OverlapsCircle(Center, Radius);
            }
            Vector2 d = Center - other.Center;
            return Mathf.Abs(d.x) <= Half.x + other.Half.x && Mathf.Abs(d.y) <= Half.y + other.Half.y;
        }

        public bool OverlapsCircle(Vector2 center, float radius)
        {
            if (IsCircle)
            {
                float r = Radius + radius;
                return (Center - center).sqrMagnitude <= r * r;
            }
            float dx = Mathf.Max(Mathf.Abs(center.x - Center.x) - Half.x, 0f);
            float dy = Mathf.Max(Mathf.Abs(center.y - Center.y) - Half.y, 0f);
            return dx * dx + dy * dy <= radius * radius;
        }

        // Where the ray from origin along the unit direction first meets the shape within
        // maxDistance (0 when the origin is inside).
        public bool Raycast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            if (OverlapsCircle(origin, 0f))
            {
                return true;
            }
            if (IsCircle)
            {
                Vector2 m = origin - Center;
                float b = Vector2.Dot(m, direction);
                float discriminant = b * b - (m.sqrMagnitude - Radius * Radius);
                if (b > 0f || discriminant < 0f)
                {
                    return false;
                }
                distance = -b - Mathf.Sqrt(discriminant);
                return distance <= maxDistance;
            }
            float near = 0f;
            float far = maxDistance;
            if (!Slab(origin.x, direction.x, Center.x - Half.x, Center.x + Half.x, ref near, ref far)
                || !Slab(origin.y, direction.y, Center.y - Half.y, Center.y + Half.y, ref near, ref far))
            {
                return false;
            }
            distance = near;
            return true;
        }

        private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (Mathf.Abs(direction) < 1e-8f)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / direction;
            float t2 = (max - origin) / direction;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }
    }
}
