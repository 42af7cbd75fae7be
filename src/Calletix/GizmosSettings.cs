/*
 * Copies the Inspector toggle into a static flag whenever the editor validates this component, so
 * the flag is readable without a reference.
 */
using UnityEngine;

namespace Calletix
{
    public class GizmosSettings : MonoBehaviour
    {
        public bool gizmosVisible = true;

        public static bool showGizmos = true;

        private void OnValidate()
        {
            showGizmos = gizmosVisible;
        }
    }
}
