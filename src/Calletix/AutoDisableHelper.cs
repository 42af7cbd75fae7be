/*
 * Turns its GameObject off a set number of seconds after it is enabled (five by default). The
 * timer restarts each time the object is enabled, and it uses scaled frame time, so a time scale
 * of zero stops the countdown.
 */
using UnityEngine;

namespace Calletix
{
    public class AutoDisableHelper : MonoBehaviour
    {
        public float disableAfterTime = 5f;

        private float _timer = 0f;
        private bool _isTimerActive = false;

        private void OnEnable()
        {
            _timer = 0f;
            _isTimerActive = true;
        }

        private void OnDisable()
        {
            _timer = 0f;
            _isTimerActive = false;
        }

        private void Update()
        {
            if (_isTimerActive)
            {
                _timer += Time.deltaTime;

                if (_timer >= this.disableAfterTime)
                {
                    // Turning the object off also runs OnDisable, which resets the same state
                    // again.
                    gameObject.SetActive(false);
                    
                    _timer = 0f;
                    _isTimerActive = false;
                }
            }
        }
    }
}
