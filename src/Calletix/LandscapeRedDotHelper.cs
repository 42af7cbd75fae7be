/*
 * Clears DataManager's isLandscapeRefreshed flag on every physics step while this component is
 * enabled.
 */
using UnityEngine;

namespace Calletix
{
    public class LandscapeRedDotHelper : MonoBehaviour
    {
        private void FixedUpdate()
        {
            DataManager.instance.isLandscapeRefreshed = false;
        }
    }
}
