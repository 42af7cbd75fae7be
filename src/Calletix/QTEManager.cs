using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 快速反应事件: every minInterval to maxInterval seconds a random QTE panel shows up, when no
    /// other panel, the title, a fade, the tutorial mask or another QTE is on screen (else it
    /// tries again after retryDelay). Each tap pays rewardSeconds (by QTEType) of the current
    /// income, at least minReward, and counts towards the QTE achievements.
    /// </summary>
    public class QTEManager : MonoBehaviour
    {
        public static QTEManager instance;

        [Header("出现间隔(秒)")]
        [SerializeField] private float minInterval = 300f;
        [SerializeField] private float maxInterval = 600f;
        [SerializeField] private float retryDelay = 10f;

        [Header("奖励")]
        [Tooltip("每次点击奖励几秒的收益, 按QTEType排列")] [SerializeField] private float[] rewardSeconds = { 600f, 60f, 60f, 900f };
        [Tooltip("最少奖励")] [SerializeField] private double minReward = 10d;

        [SerializeField] private float timer;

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

            timer = Random.Range(minInterval, maxInterval);
        }

        private void Update()
        {
            timer -= Time.deltaTime;
            if (timer > 0f) return;

            if (!CanShowQTE())
            {
                timer = retryDelay;
                return;
            }

            var qteType = GetRandomQTEType();
            UIManager.instance.UIQuickTimeEvent.ShowQTE(qteType);
            Debug.Log($"[QTEManager] QTE shown: {qteType}");
            timer = Random.Range(minInterval, maxInterval);
        }

        private bool CanShowQTE()
        {
            if (!DataManager.instance.IsInitialized) return false;
            var ui = UIManager.instance;
            if (ui.IsUpperUIActive() || ui.IsTitleActive() || ui.IsFadeActive()) return false;
            if (ui.UIQuickTimeEvent.IsAnyQteActive()) return false;
            return !UITutorialMask.Instance.IsMaskActive();
        }

        private QTEType GetRandomQTEType()
        {
            return (QTEType)Random.Range(0, 4);
        }

        /// <summary>
        /// One tap on a QTE button.
        /// </summary>
        public void ReactQTE(QTEType type)
        {
            int index = (int)type;
            float seconds = index < rewardSeconds.Length ? rewardSeconds[index] : 0f;
            double reward = System.Math.Max(minReward, DataManager.instance.GetIncomePerDay() * seconds / 86400d);
            DataManager.instance.AddMoney(reward);

            DataManager.instance.qteSolvedCount++;
            SteamAchievements.Instance.CheckQteClick(DataManager.instance.qteSolvedCount);
            UIManager.instance.UIHint.ShowHint("+$" + NumberFormatter.NumberFormatThreeDigits(reward, true, true, true),
                UIHint.ImageType.Money);
        }
    }
}
