/*
 * Each frame, reads the sorting layer name of the assigned SortingGroup and turns on the one light
 * object matching "Back", "Middle" or "Front", switching the other two off. Any other layer name
 * turns all three off. Because it polls in Update, a runtime change of the group's layer shows on
 * the next frame without any event wiring.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Calletix
{
    // 根据排序层切换光源
    public class LightLayerHelper : MonoBehaviour
    {
        [SerializeField] private SortingGroup targetSortingGroup;
        [SerializeField] private GameObject backLayerLight;
        [SerializeField] private GameObject middleLayerLight;
        [SerializeField] private GameObject frontLayerLight;

        private void Update()
        {
            // Without a target the method logs and returns every frame, leaving the lights as they
            // were last set.
            if (targetSortingGroup == null)
            {
                Debug.LogError("targetSortingGroup is null");
                return;
            }

            string layerName = targetSortingGroup.sortingLayerName;

            switch (layerName)
            {
                case "Back":
                    backLayerLight.SetActive(true);
                    middleLayerLight.SetActive(false);
                    frontLayerLight.SetActive(false);
                    break;
                case "Middle":
                    backLayerLight.SetActive(false);
                    middleLayerLight.SetActive(true);
                    frontLayerLight.SetActive(false);
                    break;
                case "Front":
                    backLayerLight.SetActive(false);
                    middleLayerLight.SetActive(false);
                    frontLayerLight.SetActive(true);
                    break;
                default:
                    backLayerLight.SetActive(false);
                    middleLayerLight.SetActive(false);
                    frontLayerLight.SetActive(false);
                    break;
            }
        }
    }    
}
