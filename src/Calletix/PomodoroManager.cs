/*
 * Shows timed popups from a queue of PomodoroData entries. Update adds frame time to one running
 * timer, and when no blocking UI is open and the timer reaches the front entry's time,
 * TriggerAndRemove shows a random popup from that entry's pool and drops the entry. Every entry is
 * compared against the same timer, so entry times act as cumulative thresholds and need to rise in
 * list order. SetTimeToTrigger rewrites the timer relative to the front entry, and a long-session
 * achievement check reads the same timer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class PomodoroManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; any later copy destroys its own GameObject.
        /// </summary>
        public static PomodoroManager Instance;
        [SerializeField] private List<PomodoroData> pomodoroDataList;
        
        private float _timer = 0f;
        
        [System.Serializable]
        public class PomodoroData
        {
            /// <summary>
            /// Threshold in accumulated seconds, compared against the shared timer, not against
            /// time since the previous popup.
            /// </summary>
            public float time;
            public List<PopupContent> contentPool;
        }
        
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Update()
        {
            // Time accumulates even while CheckCondition blocks, so a popup that became due behind
            // an open panel fires on the first frame that every blocker is closed.
            _timer += Time.deltaTime;
            if (!CheckCondition()) return;

            if (pomodoroDataList == null || pomodoroDataList.Count == 0)
            {
                return;
            }

            if (_timer >= pomodoroDataList[0].time)
            {
                // Clamping drops any overshoot. With times 1500 and 3000, the first popup fires at
                // 1500, the timer is held at 1500, and the second fires once it climbs to 3000.
                _timer = pomodoroDataList[0].time;
                TriggerAndRemove();
            }

            // Reached only while entries remain and nothing blocks; from 28799 on, the achievement
            // check runs on every such frame.
            if (_timer >= 28799)
            {
                SteamAchievements.Instance.CheckLongOnline();
            }
        }

        private void TriggerAndRemove()
        {
            var contentPool = pomodoroDataList[0].contentPool;
            // On an empty pool the entry is not removed, so the same entry is tried again on a
            // later frame.
            if (contentPool == null || contentPool.Count == 0)
            {
                Debug.LogError("[PomodoroManager] Pool is empty");
                return;
            }
            
            var randomContent = contentPool[Random.Range(0, contentPool.Count)];
            UIManager.instance.UIPopupPanel.Initialize(randomContent, null, null, true, false);
            
            pomodoroDataList.RemoveAt(0);
        }

        public void SetTimeToTrigger(float timeToTrigger)
        {
            // Places the timer so the front entry fires after timeToTrigger more seconds: time
            // 1500 and argument 60 give 1440. The list must not be empty.
            _timer = pomodoroDataList[0].time - timeToTrigger;
        }

        private bool CheckCondition()
        {
            // Any one of these open states holds back the popup for this frame.
            if (UIManager.instance.IsMateBoxActive()) return false;
            if (UIManager.instance.IsLandscapeActive()) return false;
            if (UIManager.instance.IsTutorialActive()) return false;
            if (UIManager.instance.IsOptionsActive()) return false;
            if (UIManager.instance.IsPomodoroActive()) return false;
            if (UITutorialMask.Instance.IsMaskActive()) return false;
            if (UIManager.instance.UIQuickTimeEvent.IsAnyQteActive()) return false;
            if (UIManager.instance.UIPopupPanel.IsActive()) return false;
            if (UIManager.instance.IsTitleActive()) return false;
            if (UIManager.instance.IsFadeActive()) return false;
            return true;
        }
    }
}
