/*
 * Runs one rain spell at a time. StartRain picks a random duration, and the coroutine turns every
 * rain object on, waits, turns them off and tells WeatherManager that rain ended. ForceStopRain
 * ends the spell early and sends no such notice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class RainController : MonoBehaviour
    {
        [Header("持续时间列表(秒)")]
        [SerializeField] private List<float> durations;
        
        [Header("雨天物体")]
        [SerializeField] private List<GameObject> rainObjects;

        private bool _isActive = false;
    
        void Start()
        {
            SetRainActive(false);
        }

        public void StartRain()
        {
            // _isActive stays true for the whole coroutine, so calls during rain are ignored
            // instead of stacking spells.
            if (_isActive) return;

            StartCoroutine(TriggerRain(durations[Random.Range(0, durations.Count)]));
        }
    
        private IEnumerator TriggerRain(float customDuration)
        {
            SetRainActive(true);
            yield return new WaitForSeconds(customDuration);
            SetRainActive(false);
            
            WeatherManager.instance.OnWeatherEnd(WeatherManager.WeatherType.Rain);
        }

        private void SetRainActive(bool active)
        {
            _isActive = active;
            foreach (var rainObject in rainObjects)
            {
                rainObject.SetActive(active);
            }
        }
        
        public void ForceStopRain()
        {
            StopAllCoroutines();
            SetRainActive(false);
        }
    }
}
