/*
 * Runs a burst QTE. On enable it hides and shuffles the buttons, waits buttonDelay, then shows
 * them one by one every spawnInterval seconds. Each click is reported to QTEManager as a Storm
 * reaction. The panel closes after maxTime seconds or maxClickCount clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class UIStormQTEPanel : MonoBehaviour
    {
        [Header("总时间")] [SerializeField] private float maxTime = 10;
        [Header("生成间隔")] [SerializeField] private float spawnInterval = 0.5f;
        [Header("按钮延迟时间")] [SerializeField] private float buttonDelay = 2;
        [Header("最多点击次数")] [SerializeField] private int maxClickCount = 10;
        
        [Header("音效物体")] [SerializeField] private GameObject soundGameObject;
        [Header("按钮物体列表")] [SerializeField] private List<GameObject> buttonGameObjects;
        
        private float _timer;
        private int _clickedCount;
        
        private void OnEnable()
        {
            // The coroutine runs up to its first yield at once, so the buttons are already hidden
            // and shuffled before the sound starts.
            StartCoroutine(SpawnButtonsSequentially());
            
            soundGameObject.SetActive(true);
            
            _timer = 0;
            _clickedCount = 0;
        }
        
        private void Update()
        {
            _timer += Time.deltaTime;
            
            if (_timer >= maxTime)
            {
                StopEvent();
            }
        }
        
        public void OnQTEButtonClick()
        {
            QTEManager.instance.ReactQTE(QTEType.Storm);

            _clickedCount++;
            
            if (_clickedCount >= maxClickCount)
            {
                StopEvent();
            }
        }
        
        private void StopEvent()
        {
            gameObject.SetActive(false);
        }
        
        private IEnumerator SpawnButtonsSequentially()
        {
            foreach (var go in buttonGameObjects)
            {
                go.SetActive(false); 
            }

            ShuffleList(buttonGameObjects);
            
            // With buttonDelay 2, spawnInterval 0.5 and four buttons, the buttons appear at 2,
            // 2.5, 3 and 3.5 seconds after enable.
            yield return new WaitForSeconds(buttonDelay);
            
            foreach (var go in buttonGameObjects)
            {
                go.SetActive(true); 
                yield return new WaitForSeconds(spawnInterval); 
            }
        }
        
        /// <summary>
        /// Shuffles in place by swapping each position with a random position from itself to the
        /// end. Because the list order changes, each showing brings the buttons up in a new order.
        /// </summary>
        private void ShuffleList(List<GameObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject temp = list[i];
                int randomIndex = Random.Range(i, list.Count);
                list[i] = list[randomIndex];
                list[randomIndex] = temp;
            }
        }
    }
}
