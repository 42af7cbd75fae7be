/*
 * Draws a wire sphere of the set radius at this object in the Scene view, green when isPositive
 * and red otherwise, only while GizmosSettings.showGizmos is on.
 */
using UnityEngine;

namespace Calletix
{
    public class SensorGizmosHelper : MonoBehaviour
    {
        [SerializeField] private bool isPositive = true;
        [SerializeField] private float radius = 0.2f;
        
        void OnDrawGizmos()
        {
            if (!GizmosSettings.showGizmos) return;
            
            Gizmos.color = isPositive ? Color.green : Color.red;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
