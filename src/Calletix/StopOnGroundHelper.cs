/*
 * Lets a Rigidbody2D fall with a configured gravity scale, then halts it when its trigger touches
 * an object on the Ground or Underwater layer, so it rests where it landed.
 */
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class StopOnGroundHelper : MonoBehaviour
    {
        [SerializeField] private float gravityScale = 0.1f;
        
        private Rigidbody2D _rb;
        
        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
            
            if (_rb == null)
            {
                Debug.LogError("Rigidbody2D component not found!");
                return;
            }
        }
        
        private void OnEnable()
        {
            // Reapplied on every enable, so an object stopped earlier falls again when it is
            // reused.
            _rb.gravityScale = gravityScale;
        }
        
        private void OnTriggerEnter2D(Collider2D other)
        {
            // Both velocity and gravity are zeroed; clearing velocity alone would let gravity pull
            // the body on.
            if (other.gameObject.layer == LayerMask.NameToLayer("Ground") || other.gameObject.layer == LayerMask.NameToLayer("Underwater"))
            {
                _rb.velocity = Vector2.zero;
                _rb.gravityScale = 0f;
            }
        }
    }
}
