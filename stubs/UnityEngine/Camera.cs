// Stands in for Unity's UnityEngine.Camera: an orthographic 2D camera mapping world to screen points
// (Screen.width x Screen.height pixels, orthographicSize half the view height), nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.LiveGameObjects())
                {
                    if (!go.CompareTag("MainCamera") || !go.activeInHierarchy) continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float unitsToPixels = Screen.height / (2f * m_OrthographicSize);
            return new Vector3(Screen.width * 0.5f + local.x * unitsToPixels, Screen.height * 0.5f + local.y * unitsToPixels, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float pixelsToUnits = 2f * m_OrthographicSize / Screen.height;
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * pixelsToUnits, (position.y - Screen.height * 0.5f) * pixelsToUnits, position.z);
            return transform.TransformPoint(local);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 screen = WorldToScreenPoint(position);
            return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
        }
    }
}
