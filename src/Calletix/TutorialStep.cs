/*
 * Runs one tutorial step by polling in Update. Once the manager is initialised, the step starts
 * when the previous step is complete and all start conditions pass. It completes when its time
 * limit runs out or, after minTime, when the click requirement and all complete conditions are
 * met. Starting and completing send OnTutorialStart and OnTutorialComplete with stepID, open or
 * close the mask, show or hide the popup, play sounds and fire UnityEvents. A matching
 * OnTutorialClicked message or a popup click sets the click flag. A met interrupt condition resets
 * a running step to not started, so it can start again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using com.ootii.Messages;
using Sonity;

namespace Calletix
{
    public class TutorialStep : MonoBehaviour
    {
        /// <summary>
        /// Compared with the data of OnTutorialClicked messages and sent with the start and
        /// complete messages. A UITutorialButton with the same stepID reacts to this step.
        /// </summary>
        [Header("基本信息")]
        [SerializeField]
        private int stepID;

        [SerializeField]
        private bool hasMask = true;

        /// <summary>
        /// When both click flags are false, the click requirement is skipped. If either is true,
        /// isTutorialClicked must be set before completion. The popup click callback is passed to
        /// the popup panel only when needPopupClick is true.
        /// </summary>
        [SerializeField]
        private bool needClick = true;

        [SerializeField]
        private bool needPopupClick;

        [SerializeField]
        private float popupDelay = 1.0f;

        [SerializeField]
        private bool hidePopupOnComplete = true;

        [SerializeField]
        private PopupContent popupContent;

        /// <summary>
        /// Completion by click and conditions is not checked until the elapsed time reaches
        /// minTime, and a negative value removes this gate. With maxTime, a negative value (the
        /// default -1) means no limit; for example, a maxTime of 5 completes the step once more
        /// than 5 seconds have passed, with or without a click.
        /// </summary>
        [Header("时间限制")]
        [SerializeField]
        private float minTime = 1.0f;

        [SerializeField]
        private float maxTime = -1.0f;

        /// <summary>
        /// Set at runtime, by Reset, and by the manager's SetStarted and SetCompleted calls.
        /// </summary>
        [Header("触发情况(自动)")]
        [SerializeField]
        private bool isStarted = false;

        [SerializeField]
        private bool isCompleted = false;

        [SerializeField]
        private bool isTutorialClicked = false;

        /// <summary>
        /// Grows only while the step is started and not completed. Reset sets it back to zero.
        /// </summary>
        private float _elapsedTime = 0f;

        [Header("关联步骤")]
        [SerializeField]
        private TutorialStep previousStep;

        [SerializeField]
        private TutorialStep nextStep;

        /// <summary>
        /// Every entry must pass. An empty or null list passes.
        /// </summary>
        [Header("开始条件")]
        [SerializeField]
        private List<TutorialCondition> startConditions;

        [Header("完成条件")]
        [SerializeField]
        private List<TutorialCondition> completeConditions;

        /// <summary>
        /// Checked only while the step is running. An empty list never interrupts.
        /// </summary>
        [Header("打断条件")]
        [SerializeField]
        private List<TutorialCondition> interruptConditions;

        [Header("开始事件")]
        [SerializeField]
        private UnityEvent onStart;

        [Header("完成事件")]
        [SerializeField]
        private UnityEvent onComplete;

        [Header("打断事件")]
        [SerializeField]
        private UnityEvent onInterrupt;

        [Header("音效")]
        [SerializeField]
        private SoundEvent startSfx;

        [SerializeField]
        private SoundEvent completeSfx;

        public bool IsStarted => isStarted;
        public bool IsCompleted => isCompleted;

        /// <summary>
        /// The step listens only while enabled, so a click message sent while it is disabled is not
        /// recorded.
        /// </summary>
        void OnEnable()
        {
            MessageDispatcher.AddListener("OnTutorialClicked", OnTutorialClicked, true);
        }

        void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnTutorialClicked", OnTutorialClicked, true);
        }

        void Update()
        {
            if (!TutorialManager.Instance.isInitialized)
            {
                return;
            }
            // The count guard is needed because AreConditionsMet treats an empty list as met,
            // which would otherwise interrupt a running step every frame.
            if (interruptConditions != null && interruptConditions.Count > 0)
            {
                if (isStarted && !isCompleted && AreConditionsMet(interruptConditions))
                {
                    InterruptTutorial();
                    return;
                }
            }
            // Starting and the first time count can happen in the same frame.
            if (!isStarted && PreviousStepCompleted() && AreConditionsMet(startConditions))
            {
                StartTutorial();
            }
            if (isStarted && !isCompleted)
            {
                _elapsedTime += Time.deltaTime;
                // This path completes the step without the click or the complete conditions.
                if (maxTime >= 0 && _elapsedTime > maxTime)
                {
                    CompleteTutorial();
                }
            }

            // Before the step starts, the elapsed time is 0, so a positive minTime returns here. A
            // click at 0.4 s with a minTime of 1 is kept, and the step completes on the first
            // frame that reaches 1 s with its conditions met.
            if (minTime >= 0 && _elapsedTime < minTime)
            {
                return;
            }
            if (isStarted && !isCompleted && IsTutorialClicked() && AreConditionsMet(completeConditions))
            {
                CompleteTutorial();
            }
        }

        private bool PreviousStepCompleted()
        {
            if (previousStep == null)
            {
                return true;
            }
            return previousStep.isCompleted;
        }

        private bool IsTutorialClicked()
        {
            if (!needClick && !needPopupClick)
            {
                return true;
            }

            return isTutorialClicked;
        }

        /// <summary>
        /// Null entries are logged and skipped, so a list holding only nulls passes. Checking stops
        /// at the first condition that fails.
        /// </summary>
        private static bool AreConditionsMet(List<TutorialCondition> conditions)
        {
            if (conditions == null || conditions.Count == 0)
            {
                return true;
            }

            foreach (var condition in conditions)
            {
                if (condition == null)
                {
                    Debug.LogError("[TutorialStep] Condition is null");
                    continue;
                }
                if (!condition.CheckCondition())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The popup appears after popupDelay through a coroutine, while the mask, message, sound
        /// and onStart all happen at once.
        /// </summary>
        private void StartTutorial()
        {
            if (isStarted)
            {
                return;
            }

            isStarted = true;
            MessageDispatcher.SendMessageData("OnTutorialStart", stepID);
            if (hasMask)
            {
                UITutorialMask.Instance.OpenMask();
            }
            if (popupContent != null)
            {
                StartCoroutine(ShowPopup());
            }

            if (startSfx != null)
            {
                SoundManager.Instance.Play(startSfx, transform);
            }

            onStart?.Invoke();
        }

        /// <summary>
        /// Ignored unless the step is running, so a step never completes twice or completes before
        /// starting.
        /// </summary>
        private void CompleteTutorial()
        {
            if (!isStarted || isCompleted)
            {
                return;
            }

            isCompleted = true;
            MessageDispatcher.SendMessageData("OnTutorialComplete", stepID);
            if (hasMask)
            {
                UITutorialMask.Instance.CloseMask();
            }
            if (hidePopupOnComplete)
            {
                HidePopup();
            }

            if (completeSfx != null)
            {
                SoundManager.Instance.Play(completeSfx, transform);
            }

            onComplete?.Invoke();
            // Saves this step's position among its siblings, which the manager later compares with
            // positions in tutorialSteps.
            DataManager.instance.completedTutorialStepIndex = transform.GetSiblingIndex();
        }

        private void InterruptTutorial()
        {
            if (!isStarted || isCompleted)
            {
                return;
            }

            // onInterrupt runs before Reset; the mask is closed and the popup, shown or still
            // waiting, is dropped, as CompleteTutorial closes them.
            onInterrupt?.Invoke();
            if (hasMask)
            {
                UITutorialMask.Instance.CloseMask();
            }
            if (popupContent != null)
            {
                StopAllCoroutines();
                HidePopup();
            }
            // Also clears the click flag and the timer, so when the step starts again it needs a
            // new click and a new minTime wait.
            Reset();
        }

        /// <summary>
        /// When needPopupClick is true, OnPopupClicked is passed for both callbacks, so either one
        /// sets the click flag.
        /// </summary>
        private IEnumerator ShowPopup()
        {
            yield return new WaitForSeconds(popupDelay);

            if (popupContent == null)
            {
                Debug.LogError("[TutorialStep] PopupContent is null");
                yield break;
            }
            if (UIManager.instance.UIPopupPanel == null)
            {
                Debug.LogError("[TutorialStep] UIPopupPanel is null");
                yield break;
            }

            if (needPopupClick)
            {
                UIManager.instance.UIPopupPanel.Initialize(popupContent, OnPopupClicked, OnPopupClicked, true);
            }
            else
            {
                UIManager.instance.UIPopupPanel.Initialize(popupContent);
            }
        }

        private void HidePopup()
        {
            if (UIManager.instance.UIPopupPanel == null)
            {
                Debug.LogError("[TutorialStep] UIPopupPanel is null");
                return;
            }

            UIManager.instance.UIPopupPanel.Hide();
        }

        /// <summary>
        /// Set only the flag, with no messages, mask, popup or events. The manager uses these to
        /// restore progress.
        /// </summary>
        public void SetStarted(bool started)
        {
            isStarted = started;
        }

        public void SetCompleted(bool completed)
        {
            isCompleted = completed;
        }

        public void Reset()
        {
            isStarted = false;
            isCompleted = false;

            isTutorialClicked = false;
            _elapsedTime = 0f;
        }

        /// <summary>
        /// Messages for other step IDs are ignored.
        /// </summary>
        private void OnTutorialClicked(IMessage message)
        {
            if (stepID == (int)message.Data)
            {
                isTutorialClicked = true;
            }
        }

        private void OnPopupClicked()
        {
            isTutorialClicked = true;
        }
    }
}
