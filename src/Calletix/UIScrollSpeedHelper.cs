/*
 * Copies the shared scroll speed setting into the attached ScrollRect's scrollSensitivity once, at
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    [RequireComponent(typeof(ScrollRect))]
    public class UIScrollSpeedHelper : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<ScrollRect>().scrollSensitivity = RM.instance.scrollSpeed;
        }
    }
}
