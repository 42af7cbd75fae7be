/*
 * Runs one timed snow episode at a time. StartSnow picks a random length between minDuration and
 * maxDuration and starts a coroutine that passes that length to each particle helper, switches the
 * snow objects on, waits, switches them off and reports the end to WeatherManager. _isActive is
 * written only by SetSnowActive. ForceStopSnow ends the coroutine early and skips the end report.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class SnowController : MonoBehaviour
    {
        // 持续时间(秒)
        [Header("最短持续时间(秒)")]
        [SerializeField] private float minDuration = 120;
        [Header("最长持续时间(秒)")]
        [SerializeField] private float maxDuration = 240;

        // 下雪的物体
        [Header("雪物体")][SerializeField] private List<GameObject> snowObjects;
        // 雪地粒子
        [Header("雪效果")][SerializeField] private List<SnowParticleHelper> snowParticleHelpers;

        // 下雪中状态
        private bool _isActive;

        void Start()
        {
            // 开场初始关闭下雪物体
            SetSnowActive(false);
        }

        /// <summary>
        /// 开始下雪：持续随机时间（约2～4分钟），可被随时打断
        /// </summary>
        public void StartSnow()
        {
            // _isActive is already true by the time the first call returns, because the coroutine
            // runs synchronously up to its first yield, so a second call made during the snow is
            // ignored.
            if (_isActive) return;
            // Float Random.Range includes both ends, so the defaults give any length from 120 to
            // 240 seconds, e.g. 180.
            StartCoroutine(TriggerSnow(Random.Range(minDuration, maxDuration)));
        }

        /// <summary>
        /// 协程逻辑：持续随机时间后自动停止
        /// </summary>
        private IEnumerator TriggerSnow(float customDuration)
        {
            foreach (var snowParticleHelper in snowParticleHelpers)
                snowParticleHelper.InitParticle(customDuration);

            SetSnowActive(true);
            yield return new WaitForSeconds(customDuration);
            // If ForceStopSnow stops this coroutine during the wait, execution never gets here.
            SetSnowActive(false);

            WeatherManager.instance.OnWeatherEnd(WeatherManager.WeatherType.Snow);
        }

        /// <summary>
        /// 统一控制雪效果开启/关闭
        /// </summary>
        private void SetSnowActive(bool active)
        {
            _isActive = active;
            foreach (var item in snowObjects)
            {
                item.SetActive(active);
            }
        }

        /// <summary>
        /// 强制立刻停止
        /// </summary>
        public void ForceStopSnow()
        {
            StopAllCoroutines();
            SetSnowActive(false);
        }
    }
}
