/*
 * Switches a sound object on and off in random play and stop periods while globally enabled, and
 * keeps it off otherwise. InsectSoundManager drives the global flag through SetGlobalEnabled.
 * Update counts the timer down, and SwitchCycle picks the next period and its length.
 */
using UnityEngine;

namespace Calletix
{
    public class InsectSound : MonoBehaviour
    {
        [Tooltip("用于播放声音的对象")]
        [SerializeField] private GameObject soundObject;

        [Tooltip("播放声音的时间范围（秒）")]
        [SerializeField] private Vector2 playTimeRange = new Vector2(5, 20);

        [Tooltip("停止播放的时间范围（秒）")]
        [SerializeField] private Vector2 stopTimeRange = new Vector2(5, 20);

        [Tooltip("声音播放的单位时间（秒）")]
        [SerializeField] private float unitPlayTime = 5;

        /// <summary>
        /// Starts false, so nothing plays until SetGlobalEnabled(true) is called.
        /// </summary>
        private bool _isGlobalEnabled;
        private float _cycleTimer;
        private CycleState _currentState;

        private void Start()
        {
            ResetCycle();
        }

        private void Update()
        {
            // While disabled, the timer is frozen and the state is forced to Stop, so the sound
            // object is switched off.
            if (_isGlobalEnabled == false)
            {
                _currentState = CycleState.Stop;
            }
            else
            {
                _cycleTimer -= Time.deltaTime;

                if (_cycleTimer <= 0)
                {
                    SwitchCycle();
                }
            }

            soundObject.SetActive(_currentState == CycleState.Play);
        }

        private void ResetCycle()
        {
            _currentState = CycleState.Play;
            _cycleTimer = AdjustToUnitTime(Random.Range(playTimeRange.x, playTimeRange.y));
        }

        private void SwitchCycle()
        {
            if (_currentState == CycleState.Play)
            {
                _currentState = CycleState.Stop;
                // Stop lengths are not rounded to the unit time.
                _cycleTimer = Random.Range(stopTimeRange.x, stopTimeRange.y);
            }
            else if (_currentState == CycleState.Stop)
            {
                _currentState = CycleState.Play;
                _cycleTimer = AdjustToUnitTime(Random.Range(playTimeRange.x, playTimeRange.y));
            }
        }

        /// <summary>
        /// Rounds a play length to the nearest multiple of unitPlayTime. For example, 12.4 with a
        /// unit of 5 gives 2.48, which rounds to 2, so the period is 10 seconds. Lengths below half
        /// a unit round to 0 and end the period on the next frame.
        /// </summary>
        private float AdjustToUnitTime(float time)
        {
            return Mathf.Round(time / unitPlayTime) * unitPlayTime;
        }

        // True For Play; False For Stop
        public void SetGlobalEnabled(bool isEnabled)
        {
            if (_isGlobalEnabled == false && isEnabled == true)
            {
                ResetCycle();
            }

            _isGlobalEnabled = isEnabled;
        }

        private enum CycleState
        {
            Play,
            Stop
        }
    }
}
