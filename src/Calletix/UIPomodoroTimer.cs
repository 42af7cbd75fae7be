using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 番茄钟计时器: the timer on the pomodoro prefab that UIPomodoro instantiates. The focus or break button
    /// counts focusDuration or breakDuration down on the engine's clock, showing mm:ss, and hides the start
    /// buttons behind the stop button. At zero it stops, shows the start buttons again and tells the player
    /// with finishContent; the stop button stops it and resets the display.
    /// </summary>
    public class UIPomodoroTimer : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI timeText;
        [SerializeField] private Button focusButton;
        [SerializeField] private Button breakButton;
        [SerializeField] private Button stopButton;
        [SerializeField] private PopupContent finishContent;
        [SerializeField] private float focusDuration = 25 * 60f;
        [SerializeField] private float breakDuration = 5 * 60f;

        private float _timeLeft;

        public void OnFocusButton()
        {
            StartTimer(focusDuration);
        }

        public void OnBreakButton()
        {
            StartTimer(breakDuration);
        }

        public void OnStopButton()
        {
            StopTimer();
            ShowTime(focusDuration);
        }

        private void StartTimer(float duration)
        {
            _timeLeft = duration;
            SetRunning(true);
            ShowTime(duration);
        }

        private void StopTimer()
        {
            _timeLeft = 0f;
            SetRunning(false);
        }

        private void Update()
        {
            if (_timeLeft <= 0f) return;
            _timeLeft -= Time.deltaTime;
            ShowTime(Mathf.Max(_timeLeft, 0f));
            if (_timeLeft <= 0f)
            {
                StopTimer();
                UIManager.instance.UIPopupPanel.Initialize(finishContent, null, null, true, false);
            }
        }

        private void SetRunning(bool running)
        {
            stopButton.gameObject.SetActive(running);
            focusButton.gameObject.SetActive(!running);
            breakButton.gameObject.SetActive(!running);
        }

        private void ShowTime(float seconds)
        {
            int secondsLeft = Mathf.CeilToInt(seconds);
            timeText.text = $"{secondsLeft / 60:D2}:{secondsLeft % 60:D2}";
        }
    }
}
