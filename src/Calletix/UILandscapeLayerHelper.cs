/*
 * Each frame, sets the canvas sort order to 30 while the tutorial object is active and to 10
 * otherwise.
 */
using UnityEngine;

namespace Calletix
{
    public class UILandscapeLayerHelper : MonoBehaviour
    {
        [SerializeField] private GameObject tutorial;
        [SerializeField] private Canvas canvas;

        private void Update()
        {
            canvas.sortingOrder = tutorial.activeSelf ? 30 : 10;
        }
    }
}
