using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 天气: at most one of fog, rain and snow at a time, run by its controller. After a spell of
    /// clear sky (minInterval to maxInterval seconds) a random weather starts by itself; the
    /// weather panel starts or stops one at will. A controller reports the end of a full run
    /// through OnWeatherEnd; a forced stop does not.
    /// </summary>
    public class WeatherManager : MonoBehaviour
    {
        public enum WeatherType
        {
            Fog,
            Rain,
            Snow
        }

        public static WeatherManager instance;

        [Header("控制器")]
        [SerializeField] private FogController fogController;
        [SerializeField] private RainController rainController;
        [SerializeField] private SnowController snowController;

        [Header("自动天气")]
        [SerializeField] private bool autoWeather = true;
        [Tooltip("晴天最短持续时间(秒)")] [SerializeField] private float minInterval = 600f;
        [Tooltip("晴天最长持续时间(秒)")] [SerializeField] private float maxInterval = 1200f;

        [Header("动态数据")]
        [SerializeField] private bool hasWeather;
        [SerializeField] private WeatherType currentWeather;
        [SerializeField] private float clearTimer;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                return;
            }

            ScheduleNext();
        }

        private void Update()
        {
            if (!autoWeather || hasWeather) return;

            clearTimer -= Time.deltaTime;
            if (clearTimer <= 0f)
            {
                ScheduleNext();
                StartWeather(GetRandomWeather());
            }
        }

        private void ScheduleNext()
        {
            clearTimer = Random.Range(minInterval, maxInterval);
        }

        private WeatherType GetRandomWeather()
        {
            return (WeatherType)Random.Range(0, 3);
        }

        /// <summary>
        /// Starts that weather now; another one running is stopped first.
        /// </summary>
        public void StartWeather(WeatherType type)
        {
            if (hasWeather && currentWeather == type) return;
            if (hasWeather) ForceStop(currentWeather);

            switch (type)
            {
                case WeatherType.Fog:
                    fogController.StartFog();
                    break;
                case WeatherType.Rain:
                    rainController.StartRain();
                    break;
                case WeatherType.Snow:
                    snowController.StartSnow();
                    break;
            }

            hasWeather = true;
            currentWeather = type;
            Debug.Log($"[WeatherManager] Weather started: {type}");
        }

        /// <summary>
        /// Clears the sky at once; the next automatic weather comes after a new clear spell.
        /// </summary>
        public void StopWeather()
        {
            if (hasWeather) ForceStop(currentWeather);
            hasWeather = false;
            ScheduleNext();
        }

        public bool IsWeatherActive(WeatherType type)
        {
            return hasWeather && currentWeather == type;
        }

        /// <summary>
        /// A controller finished its full run.
        /// </summary>
        public void OnWeatherEnd(WeatherType type)
        {
            if (!hasWeather || currentWeather != type) return;
            hasWeather = false;
            ScheduleNext();
            Debug.Log($"[WeatherManager] Weather ended: {type}");
        }

        private void ForceStop(WeatherType type)
        {
            switch (type)
            {
                case WeatherType.Fog:
                    fogController.ForceStopFog();
                    break;
                case WeatherType.Rain:
                    rainController.ForceStopRain();
                    break;
                case WeatherType.Snow:
                    snowController.ForceStopSnow();
                    break;
            }
        }
    }
}
