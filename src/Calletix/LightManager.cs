using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 昼夜: a game clock that runs a whole day in dayLength seconds of game time. Lights
    /// (LightSwitchHelper), the creatures' night speeds and the lighting-insect achievement read
    /// IsNight(); every checkInterval seconds the unlocked boxes are checked for the lighting and
    /// singing insect achievements.
    /// </summary>
    public class LightManager : MonoBehaviour
    {
        public static LightManager instance;

        [Header("时钟")]
        [Tooltip("当前时刻(0-24)")] [Range(0f, 24f)] public float hour = 8f;
        [Tooltip("一天的长度(秒)")] [SerializeField] private float dayLength = 1200f;
        [Tooltip("入夜时刻")] [SerializeField] private float nightStartHour = 19f;
        [Tooltip("天亮时刻")] [SerializeField] private float nightEndHour = 6f;

        [Header("成就")]
        [Tooltip("检查发光、鸣虫成就的间隔(秒)")] [SerializeField] private float checkInterval = 10f;

        private float _checkTimer;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Update()
        {
            if (dayLength > 0f)
            {
                hour = (hour + 24f * Time.deltaTime / dayLength) % 24f;
            }

            _checkTimer += Time.deltaTime;
            if (_checkTimer >= checkInterval)
            {
                _checkTimer = 0f;
                CheckInsects();
            }
        }

        /// <summary>
        /// Night wraps around midnight: with 19 and 6, 19:00 to 06:00.
        /// </summary>
        public bool IsNight()
        {
            return nightStartHour > nightEndHour
                ? hour >= nightStartHour || hour < nightEndHour
                : hour >= nightStartHour && hour < nightEndHour;
        }

        private void CheckInsects()
        {
            if (DataManager.instance == null || !DataManager.instance.IsInitialized) return;

            foreach (var box in DataManager.instance.unlockedBoxes)
            {
                if (box == null) continue;
                box.CheckLightingInsect();
                box.CheckSingingInsect();
            }
        }
    }
}
