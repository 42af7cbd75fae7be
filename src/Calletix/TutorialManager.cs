/*
 * Keeps a single live manager and restores tutorial progress once the data manager is ready. The
 * saved completed-step index is translated through saveIndexMapping, then every step up to that
 * index is marked started and completed and the rest are cleared. Steps do nothing until
 * isInitialized is set. Progress flows back through each step writing its own sibling index to the
 * data manager on completion. The manager also offers helpers for step events: delayed money
 * grants, a spend-money message and a skin-button forward. Ctrl+T ends the whole tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using Sonity;
using UnityEngine;
using com.ootii.Messages;

namespace Calletix
{
    public class TutorialManager : MonoBehaviour
    {
        public static TutorialManager Instance;

        public bool isInitialized;

        public List<TutorialStep> tutorialSteps;

        /// <summary>
        /// Maps a saved index to a step index. For example, a saved 3 with the mapping [0, 0, 2, 4]
        /// becomes 4. The saved index must be below the mapping's count.
        /// </summary>
        public List<int> saveIndexMapping;

        /// <summary>
        /// A later duplicate destroys its whole GameObject, not only this component.
        /// </summary>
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

        void Update()
        {
            // This is checked every frame, before the readiness checks.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.T))
            {
                ForceEndTutorial();
            }

            if (!DataManager.instance.IsInitialized)
            {
                return;
            }
            if (isInitialized)
            {
                return;
            }

            // A value of -1 means no step is completed and skips the mapping. The mapping is
            // applied only once, because isInitialized is set right after Init.
            if (DataManager.instance.completedTutorialStepIndex != -1)
            {
                if (DataManager.instance.completedTutorialStepIndex >= saveIndexMapping.Count)
                {
                    Debug.LogError("Index out of range: " + DataManager.instance.completedTutorialStepIndex);
                    return;
                }

                Debug.Log("Mapping Index: " + DataManager.instance.completedTutorialStepIndex);
                DataManager.instance.completedTutorialStepIndex = saveIndexMapping[DataManager.instance.completedTutorialStepIndex];
                Debug.Log("Mapping Index: " + DataManager.instance.completedTutorialStepIndex);
            }
            Init();
            isInitialized = true;
        }

        void Init()
        {
            // Uses positions in tutorialSteps, while steps save their sibling index on completion,
            // so the two orders must match. With an index of 2, steps 0 to 2 are marked done; with
            // -1, every step is cleared.
            for (int i = 0; i < tutorialSteps.Count; i++)
            {
                if (i <= DataManager.instance.completedTutorialStepIndex)
                {
                    tutorialSteps[i].SetStarted(true);
                    tutorialSteps[i].SetCompleted(true);
                }
                else
                {
                    tutorialSteps[i].SetStarted(false);
                    tutorialSteps[i].SetCompleted(false);
                }
            }
        }

        /// <summary>
        /// Sets the saved index to -1 and resets each step's flags, click state and timer.
        /// </summary>
        public void ResetTutorial()
        {
            DataManager.instance.completedTutorialStepIndex = -1;
            foreach (var tutorialStep in tutorialSteps)
            {
                tutorialStep.Reset();
            }
        }

        public void StartGameAnimation()
        {
            StartCoroutine(StartGameAnimationCoroutine());
        }

        /// <summary>
        /// After 0.5 seconds, plays the spend sound and sends OnSpendMoney carrying the fixed
        /// amount 1e12 as a double, so listeners must read the data as a double.
        /// </summary>
        private IEnumerator StartGameAnimationCoroutine()
        {
            yield return new WaitForSeconds(0.5f);

            SFXManager.Main.Play(RM.instance.spendSfx);
            double moneyToSpend = 1e12;
            MessageDispatcher.SendMessageData("OnSpendMoney", moneyToSpend);
        }

        public void AddMoney(float amount, float delay)
        {
            StartCoroutine(AddMoneyCoroutine(amount, delay));
        }

        /// <summary>
        /// Same as AddMoney, with a fixed delay of 1 second.
        /// </summary>
        public void AddMoneyWithDelay(float amount)
        {
            StartCoroutine(AddMoneyCoroutine(amount, 1.0f));
        }

        private IEnumerator AddMoneyCoroutine(float amount, float delay)
        {
            yield return new WaitForSeconds(delay);

            DataManager.instance.AddMoney(amount);
        }

        public void OnSkinButton()
        {
            UIManager.instance.UILandscape.OnSkinButton();
        }

        /// <summary>
        /// Saves the last step's index as completed, closes the mask and popup, and sets every
        /// step's flags directly. No step events, messages or sounds fire.
        /// </summary>
        public void ForceEndTutorial()
        {
            DataManager.instance.completedTutorialStepIndex = tutorialSteps.Count - 1;
            UITutorialMask.Instance.CloseMask();
            UIManager.instance.UIPopupPanel.Hide();
            foreach (var tutorialStep in tutorialSteps)
            {
                tutorialStep.SetStarted(true);
                tutorialStep.SetCompleted(true);
            }
        }
    }
}
