// Stand-in for the Unity engine (UnityEngine.Rigidbody2D): a dynamic body moved by its velocity and gravity each fixed step (see Physics2D.Simulate); no collision response.
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private float m_GravityScale = 1f;
        private Vector2 m_Velocity;

        public Rigidbody2D() { Physics2D.Hook(); }

        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        /// <summary>velocity += gravity * gravityScale * dt; position += velocity * dt.</summary>
        internal void Integrate(float dt)
        {
            m_Velocity += Physics2D.gravity * (m_GravityScale * dt);
            if (m_Velocity.x != 0f || m_Velocity.y != 0f)
            {
                var p = transform.position;
                transform.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
            }
        }
    }
}
