// Stand-in for the engine's box types: UnityEngine.Rect (2D) and UnityEngine.Bounds (3D, centre and size).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// xMin and yMin are read-only here; in Unity they can be set, which moves that edge and
        /// changes width or height so the opposite edge stays where it was.
        /// </summary>
        public float xMin => x;
        public float yMin => y;
        public Vector2 size => new Vector2(width, height);

        public override string ToString()
        {
            return "(x:" + Fmt.F1(x) + ", y:" + Fmt.F1(y) + ", width:" + Fmt.F1(width) + ", height:" + Fmt.F1(height) + ")";
        }
    }

    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
    }
}
