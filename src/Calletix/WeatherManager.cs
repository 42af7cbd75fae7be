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
        [Tooltip("雾, 雨, 雪的权重")] [SerializeField] private float[] weatherWeights = { 1f, 1f, 1f };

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

            if (fogController == null) fogController = FindObjectOfType<FogController>(true);
            if (rainController == null) rainController = FindObjectOfType<RainController>(true);
            if (snowController == null) snowController = FindObjectOfType<SnowController>(true);
            ScheduleNext();
        }

        private void Update()
        {
            if (!autoWeather || hasWeather) return;

            clearTimer -= Time.deltaTime;
            if (clearTimer <= 0f)
            {
                // A weather without its controller is skipped until the next turn.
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
            float total = 0f;
            for (int i = 0; i < 3; i++) total += i < weatherWeights.Length ? Mathf.Max(0f, weatherWeights[i]) : 0f;
            if (total <= 0f) return (WeatherType)Random.Range(0, 3);

            float roll = Random.Range(0f, total);
            for (int i = 0; i < 3; i++)
            {
                roll -= i < weatherWeights.Length ? Mathf.Max(0f, weatherWeights[i]) : 0f;
                if (roll < 0f) return (WeatherType)i;
            }
            return WeatherType.Snow;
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
                    if (fogController == null) { Debug.LogError("[WeatherManager] FogController not found."); return; }
                    fogController.StartFog();
                    break;
                case WeatherType.Rain:
                    if (rainController == null) { Debug.LogError("[WeatherManager] RainController not found."); return; }
                    rainController.StartRain();
                    break;
                case WeatherType.Snow:
                    if (snowController == null) { Debug.LogError("[WeatherManager] SnowController not found."); return; }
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
                    if (fogController != null) fogController.ForceStopFog();
                    break;
                case WeatherType.Rain:
                    if (rainController != null) rainController.ForceStopRain();
                    break;
                case WeatherType.Snow:
                    if (snowController != null) snowController.ForceStopSnow();
                    break;
            }
        }
    }
}
