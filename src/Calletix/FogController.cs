/*
 * Runs a fog weather event. StartFog picks a random duration between minDuration and maxDuration,
 * sizes both particle helpers to it, shows the fog objects, waits, then hides them and reports the
 * end to WeatherManager. ForceStopFog hides the fog at once without reporting to WeatherManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class FogController : MonoBehaviour
    {
        [Header("雾物体")]
        [SerializeField]
        private List<GameObject> fogObjects;

        [Header("雾效果")]
        [SerializeField]
        private FogParticleHelper fogParticleHelper;

        [SerializeField]
        private FogFlashParticleHelper fogFlashParticleHelper;

        [Header("最短持续时间(秒)")]
        [SerializeField]
        private float minDuration = 120f;

        [Header("最长持续时间(秒)")]
        [SerializeField]
        private float maxDuration = 240f;

        private bool _isActive = false;

        void Start()
        {
            SetFogActive(false);
        }

        public void StartFog()
        {
            // StartCoroutine runs TriggerFog up to its first yield at once, so _isActive is
            // already true before a second call could arrive.
            if (_isActive)
                return;

            StartCoroutine(TriggerFog(Random.Range(minDuration, maxDuration)));
        }

        private IEnumerator TriggerFog(float customDuration)
        {
            // The particle helpers must be sized before the fog objects are shown, so their
            // systems start with the new duration.
            fogParticleHelper.InitParticle(customDuration);
            fogFlashParticleHelper.InitParticle(customDuration);
            SetFogActive(true);

            yield return new WaitForSeconds(customDuration);

            SetFogActive(false);

            WeatherManager.instance.OnWeatherEnd(WeatherManager.WeatherType.Fog);
        }

        private void SetFogActive(bool active)
        {
            _isActive = active;
            foreach (var fog in fogObjects)
            {
                fog.SetActive(active);
            }
        }

        public void ForceStopFog()
        {
            // This stops every coroutine on this component, which cancels the pending end of the
            // fog and its WeatherManager notice.
            StopAllCoroutines();
            SetFogActive(false);
        }
    }
}
