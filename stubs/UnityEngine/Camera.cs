// Stands in for Unity's UnityEngine.Camera: an orthographic 2D camera mapping world to screen points
// (Screen.width x Screen.height pixels, orthographicSize half the view height); nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float unitsToPixels = Screen.height / (2f * m_OrthographicSize);
            return new Vector3(Screen.width * 0.5f + local.x * unitsToPixels, Screen.height * 0.5f + local.y * unitsToPixels, local.z);
        }
    }
}
