// Stand-in for the engine's Camera: an orthographic view of the world, looking along its forward axis.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        // The enabled camera on the active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineCore.SceneList)
                {
                    if (!go.destroyed && go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }

        // Half the height of the view in world units.
        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

        // A screen point (pixels, z = distance along the view) to the world.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = (position.x / Screen.width - 0.5f) * 2f * m_OrthographicSize * aspect;
            float y = (position.y / Screen.height - 0.5f) * 2f * m_OrthographicSize;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = (local.x / (2f * m_OrthographicSize * aspect) + 0.5f) * Screen.width;
            float y = (local.y / (2f * m_OrthographicSize) + 0.5f) * Screen.height;
            return new Vector3(x, y, local.z);
        }
    }
}
