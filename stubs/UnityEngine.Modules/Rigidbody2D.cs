// Stand-in for the Unity engine (UnityEngine.Rigidbody2D, RigidbodyType2D): a body moved by its velocity and gravity each fixed step (see Physics2D.Simulate); no collision response.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private bool m_Simulated = true;
        private Vector2 m_Velocity;

        public Rigidbody2D() { Physics2D.Hook(); }

        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public Vector2 velocity { get => m_Velocity; set { if (m_BodyType != RigidbodyType2D.Static) m_Velocity = value; } }

        /// <summary>Dynamic: velocity += gravity * gravityScale * dt; dynamic and kinematic: position += velocity * dt.</summary>
        internal void Integrate(float dt)
        {
            if (!m_Simulated || m_BodyType == RigidbodyType2D.Static) return;
            if (m_BodyType == RigidbodyType2D.Dynamic) m_Velocity += Physics2D.gravity * (m_GravityScale * dt);
            if (m_Velocity.x != 0f || m_Velocity.y != 0f)
            {
                var p = transform.position;
                transform.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
            }
        }
    }
}
