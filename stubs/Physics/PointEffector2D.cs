// Stand-in for the engine's PointEffector2D: pushes bodies in its trigger collider (negative pulls).
namespace UnityEngine
{
    public class PointEffector2D : Behaviour
    {
        [SerializeField] private float m_ForceMagnitude;

        public float forceMagnitude
        {
            get { return m_ForceMagnitude; }
            set { m_ForceMagnitude = value; }
        }
    }
}
