/*
 * Shows a one-shot QTE: it turns on the sound and all buttons on enable, and closes itself after
 * maxTime seconds or on the first button click, which is reported to QTEManager as a Move
 * reaction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class UIMoveQTEPanel : MonoBehaviour
    {
        [SerializeField] private float maxTime = 10;

        [SerializeField] private GameObject soundGameObject;
        [SerializeField] private List<GameObject> buttonGameObjects;
        
        private float _timer;

        private void OnEnable()
        {
            soundGameObject.SetActive(true);
            
            foreach (var go in buttonGameObjects)
            {
                go.SetActive(true);
            }
            
            _timer = 0;
        }
        
        private void Update()
        {
            _timer += Time.deltaTime;
            
            if (_timer >= maxTime)
            {
                StopEvent();
            }
        }
        
        /// <summary>
        /// Any button in the list may call this; the first call reports and closes, ending the
        /// event.
        /// </summary>
        public void OnQTEButtonClick()
        {
            QTEManager.instance.ReactQTE(QTEType.Move);
            
            StopEvent();
        }
        
        private void StopEvent()
        {
            gameObject.SetActive(false);
        }
    }
}
