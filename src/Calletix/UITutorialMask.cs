/*
 * Shows and hides the tutorial fade overlay and offers a way to skip the tutorial. OpenMask and
 * CloseMask go through a queue. An open activates the fade object and tweens the fade image's
 * smoothness from closeSmoothness to openSmoothness, holding later actions until the tween
 * completes. A close kills any tween, hides the object and runs the next action at once. Update
 * times how long the mask has been visible; after skipThreshold seconds it shows a hint and lets
 * the T key force-end the tutorial. IsMaskActive stays true for closedGapPeriod seconds after
 * hiding, and the Simple variants toggle the object without using the queue.
 */
using System;
using UnityEngine;
using Abu;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;

namespace Calletix {

    public class UITutorialMask : MonoBehaviour {

        /// <summary>
        /// The first instance to run Awake keeps this slot; any later copy destroys its whole
        /// GameObject.
        /// </summary>
        public static UITutorialMask Instance;

        [Header("参数")]
        [SerializeField]
        private float tweenDuration = 1f;
        [SerializeField]
        private float openSmoothness = 0.005f; // 开启时的平滑度
        [SerializeField]
        private float closeSmoothness = 1f; // 关闭时的平滑度
        [SerializeField]
        private float skipThreshold = 30f; // 跳过教程的阈值
        [SerializeField]
        private float closedGapPeriod = 1f; // 关闭后保留激活状态的时间

        [Header("引用")]
        public GameObject fadeGameObject; // 节点
        public TutorialFadeImage tutorialFadeImage; // 脚本
        public TextMeshProUGUI skipHintText;

        private bool _isAnimating = false;
        private readonly Queue<Action> _actionQueue = new Queue<Action>();
        /// <summary>
        /// Starting at infinity makes IsMaskActive false before the mask has ever been shown.
        /// </summary>
        private float _timeSinceClosed = float.PositiveInfinity;
        private float _maskActiveTime = 0;

        void Awake()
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

        void Start() {
            if (fadeGameObject == null) {
                Debug.LogError("[UITutorialMask] FadeGameObject component is null!");
            }
            if (tutorialFadeImage == null) {
                Debug.LogError("[UITutorialMask] TutorialFadeImage component is null!");
            }
            
            if (skipHintText == null) {
                Debug.LogError("[UITutorialMask] SkipHintText component is null!");
                return;
            }
            skipHintText.gameObject.SetActive(false);
        }

        private void Update() {
            if (fadeGameObject.activeSelf) {
                // This resets on every visible frame, so it counts only the time since the mask
                // was last seen active.
                _timeSinceClosed = 0;
            } else {
                _timeSinceClosed += Time.deltaTime;
            }

            if (fadeGameObject.activeSelf) {
                _maskActiveTime += Time.deltaTime;
                // With a threshold of 30, the hint appears on the first frame after 30 seconds of
                // continuous display; hiding the mask resets the count to zero.
                if (_maskActiveTime >= skipThreshold) {
                    if (!skipHintText.gameObject.activeSelf) {
                        skipHintText.gameObject.SetActive(true);
                    }
                    if (Input.GetKeyDown(KeyCode.T)) {  // 按T键跳过教程
                        OnSkipTutorials();
                    }
                } else {
                    if (skipHintText.gameObject.activeSelf) {
                        skipHintText.gameObject.SetActive(false);
                        return;
                    }
                }
            } else {
                _maskActiveTime = 0;
                if (skipHintText.gameObject.activeSelf) {
                    skipHintText.gameObject.SetActive(false);
                }
            }
        }

        private void OnSkipTutorials() {
            if (TutorialManager.Instance == null) {
                Debug.LogError("[UITutorialMask] TutorialManager instance is null!");
                return;
            }
            TutorialManager.Instance.ForceEndTutorial();
        }

        #region Public API
        public void OpenMask()
        {
            EnqueueAction(ExecuteOpen);
        }

        public void CloseMask()
        {
            EnqueueAction(ExecuteClose);
        }

        public void OpenMaskSimple() {
            fadeGameObject.SetActive(true);
            
        }

        public void CloseMaskSimple() {
            fadeGameObject.SetActive(false);
        }

        public bool IsMaskActive() {
            // With closedGapPeriod at 1, a mask closed 0.4 seconds ago still reports true; after a
            // full second it reports false.
            return fadeGameObject.activeSelf || _timeSinceClosed < closedGapPeriod;
        }

        #endregion

        #region Private Helpers
        private void EnqueueAction(Action action)
        {
            _actionQueue.Enqueue(action);
            // While an open tween is running, the action waits in the queue; OnTweenComplete picks
            // it up later.
            if (!_isAnimating)
                DequeueAndRun();
        }

        private void DequeueAndRun()
        {
            if (_actionQueue.Count == 0)
                return;

            // Only one action runs per call; a close continues the chain itself, while an open
            // waits for its tween.
            var action = _actionQueue.Dequeue();
            action?.Invoke();
        }

        private void ExecuteOpen()
        {
            _isAnimating = true;
            fadeGameObject.SetActive(true);
            
            // Killing by target stops any earlier smoothness tween so two tweens never write the
            // value together.
            DOTween.Kill(tutorialFadeImage);

            // Snapping to closeSmoothness first makes every open animate over the full range,
            // whatever value an earlier tween left behind.
            tutorialFadeImage.Smoothness = closeSmoothness;

            DOTween.To(
                    () => tutorialFadeImage.Smoothness,
                    value => tutorialFadeImage.Smoothness = value,
                    openSmoothness,
                    tweenDuration
                )
                .SetEase(Ease.Linear)
                .SetTarget(tutorialFadeImage)
                .OnComplete(OnTweenComplete);
        }

        private void ExecuteClose()
        {
            // A close never sets _isAnimating, so it finishes at once and passes control straight
            // to the next queued action.
            DOTween.Kill(tutorialFadeImage);
            
            fadeGameObject.SetActive(false);
            DequeueAndRun();
        }

        private void OnTweenComplete()
        {
            _isAnimating = false;
            // Clearing the flag before dequeuing lets an action queued during the fade run now and
            // lets later calls to EnqueueAction run immediately.
            DequeueAndRun();
        }
        #endregion
    }
}
