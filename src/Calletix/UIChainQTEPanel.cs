/*
 * Runs a repeated-click QTE. Each click reports to QTEManager and brings the button back after a
 * short delay. The panel closes itself when maxTime runs out, when no click arrives within
 * interval seconds, or after maxClickCount clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UIChainQTEPanel : MonoBehaviour
    {
        [SerializeField] private float maxTime = 10;
        [SerializeField] private int maxClickCount = 10;
        
        [SerializeField] private float interval = 2;
        [SerializeField] private float delay = 0.1f;


        [SerializeField] private GameObject soundGameObject;
        [SerializeField] private GameObject buttonGameObject;
        
        private float _timer;
        private float _intervalTimer;
        
        private int _clickedCount;
        

        /// <summary>
        /// Resets all counters on every enable so each showing starts fresh.
        /// </summary>
        private void OnEnable()
        {
            soundGameObject.SetActive(true);
            buttonGameObject.SetActive(true);
            
            _timer = 0;
            _intervalTimer = 0;
            
            _clickedCount = 0;
        }

        private void Update()
        {
            _timer += Time.deltaTime;
            
            if (_timer >= maxTime)
            {
                StopEvent();
            }

            // This timer restarts on each click. With interval 2, a gap of two seconds between
            // clicks ends the event even if time remains under maxTime.
            _intervalTimer += Time.deltaTime;
            
            if (_intervalTimer >= interval)
            {
                StopEvent();
            }
        }

        public void OnQTEButtonClick()
        {
            QTEManager.instance.ReactQTE(QTEType.Chain);

            _intervalTimer = 0;
            _clickedCount++;
            
            // With maxClickCount 10, the tenth click reports to QTEManager and then closes the
            // panel without bringing the button back.
            if (_clickedCount >= maxClickCount)
            {
                StopEvent();
                return;
            }

            StartCoroutine(ShowButton());
        }

        /// <summary>
        /// Stops if the panel is deactivated before the delay ends, because Unity halts coroutines
        /// on a disabled GameObject.
        /// </summary>
        private IEnumerator ShowButton()
        {
            yield return new WaitForSeconds(delay);
            buttonGameObject.SetActive(true);
        }

        private void StopEvent()
        {
            gameObject.SetActive(false);
        }

        public int GetClickedCount()
        {
            return _clickedCount;
        }
    }
}
