/*
 * Keeps this object at a fixed world-space offset from target every frame, without following its
 * rotation.
 */
using UnityEngine;

namespace Calletix
{
    public class PositionHelper : MonoBehaviour
    {
        [SerializeField]
        private Transform target;

        [SerializeField]
        private Vector3 offset;

        private void Update()
        {
            transform.position = target.position + offset;
        }
    }
}
