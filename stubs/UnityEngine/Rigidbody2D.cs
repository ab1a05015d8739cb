// Stands in for Unity's UnityEngine.Rigidbody2D: body type, simulated and gravity scale kept as state;
// a simulated, non-static body moves its Transform by its velocity every fixed step (Physics2D runs it).
// No forces, gravity or collision response are simulated.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] bool m_Simulated = true;
        [SerializeField] float m_GravityScale = 1f;
        Vector2 m_Velocity;

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static) m_Velocity = Vector2.zero;
            }
        }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { if (m_BodyType != RigidbodyType2D.Static) m_Velocity = value; }
        }

        // Takes part in physics: simulated, on an active live object.
        internal bool IsActiveInPhysics { get { return m_Simulated && !m_Destroyed && m_GameObject != null && m_GameObject.IsLiveActive; } }

        internal void Move(float deltaTime)
        {
            if (m_BodyType == RigidbodyType2D.Static || m_Velocity == Vector2.zero) return;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + m_Velocity.x * deltaTime, p.y + m_Velocity.y * deltaTime, p.z);
        }
    }
}
