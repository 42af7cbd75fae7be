/*
 * Each frame, shows or hides light objects according to LightManager.instance.IsNight(). A
 * non-empty list takes precedence over the single field, so the single light is driven only when
 * the list is null or empty. Awake logs an error when both are filled, and the list still wins.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Calletix
{
    public class LightSwitchHelper : MonoBehaviour
    {
        [Header("单一光源")]
        [SerializeField] private GameObject lightRoot;
        [Header("多个光源")]
        [SerializeField] private List<GameObject> lightRoots;

        private void Awake()
        {
            if (lightRoot != null && lightRoots != null && lightRoots.Count > 0)
            {
                Debug.LogError("lightRoot and lightRoots are both set");
                return;
            }
        }

        private void Update()
        {
            if (lightRoots != null && lightRoots.Count > 0)
            {
                UpdateMultipleLights();
                return;
            }

            UpdateSingleLight();
        }

        #region 更新光源
        private void UpdateSingleLight()
        {
            if (lightRoot == null)
            {
                Debug.LogError("lightRoot is null");
                return;
            }

            lightRoot.SetActive(LightManager.instance.IsNight());
        }

        private void UpdateMultipleLights()
        {
            // All entries get the same IsNight value; a null entry logs and ends this frame's
            // pass, so entries after it are not updated that frame.
            foreach (var light in lightRoots)
            {
                if (light == null)
                {
                    Debug.LogError("lightRoot is null");
                    return;
                }

                light.SetActive(LightManager.instance.IsNight());
            }


        }
        #endregion
    }
}
