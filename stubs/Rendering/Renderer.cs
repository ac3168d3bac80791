// Stand-in for the engine's renderers: Renderer, SpriteRenderer, LineRenderer and TrailRenderer.
// They draw nothing and keep what the scripts set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;

        /// <summary>
        /// The count is read-only here, unlike Unity, where positionCount can be set;
        /// SetVertexCount is the only way to change it.
        /// </summary>
        public int positionCount
        {
            get { return m_Positions.Length; }
        }

        public void SetVertexCount(int count)
        {
            Vector3[] positions = new Vector3[System.Math.Max(0, count)];
            System.Array.Copy(m_Positions, positions, System.Math.Min(m_Positions.Length, positions.Length));
            m_Positions = positions;
        }

        // An index outside the vertex count is ignored.
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_Positions.Length)
            {
                m_Positions[index] = position;
            }
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        public void SetWidth(float start, float end)
        {
            m_StartWidth = start;
            m_EndWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            m_StartColor = start;
            m_EndColor = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        // There are no trail points to clear.
        public void Clear()
        {
        }
    }
}
