/*
 * Removes its whole GameObject as soon as the object wakes.
 */
using UnityEngine;

namespace Calletix
{
    public class DestroyOnAwakeHelper : MonoBehaviour
    {
        private void Awake()
        {
            Destroy(gameObject);
        }
    }
}
