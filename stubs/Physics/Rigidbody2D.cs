// Stand-in for the engine's Rigidbody2D: a plain body with velocity, no rotation and no gravity.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private float m_Mass = 1f;
        private Vector2 m_Velocity;
        private Vector2 pendingForce;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        // Impulse changes the velocity at once; Force acts over the next physics step.
        // A kinematic body takes no force.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                m_Velocity += force / m_Mass;
            }
            else
            {
                pendingForce += force;
            }
        }

        internal void Step(float dt)
        {
            if (!m_IsKinematic)
            {
                m_Velocity += pendingForce / m_Mass * dt;
                Vector3 position = transform.position;
                position.x += m_Velocity.x * dt;
                position.y += m_Velocity.y * dt;
                transform.position = position;
            }
            pendingForce = Vector2.zero;
        }
    }
}
