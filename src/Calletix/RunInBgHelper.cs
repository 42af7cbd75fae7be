/*
 * Keeps the application running while its window is unfocused, starting from this component's
 * Start.
 */
using UnityEngine;

namespace Calletix
{
    public class RunInBgHelper : MonoBehaviour
    {
        private void Start()
        {
            Application.runInBackground = true;
        }
    }
}
