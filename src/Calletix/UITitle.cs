/*
 * Runs the title screen. On enable it waits for DataManager to initialize, then shows either the
 * normal panel with a delayed random title sound or, if the first guide is not done, the
 * first-time panel. Any of the three buttons fades the CanvasGroup out and deactivates the
 * GameObject. That triggers OnDisable, which marks the first guide done and tells
 * SteamAchievements that the game started.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UITitle : MonoBehaviour
    {
        #region Components

        [Header("全局")]
        [SerializeField]
        private CanvasGroup canvasGroup;

        [Header("面板1")]
        [SerializeField]
        private GameObject normalPanel;

        [SerializeField]
        private Button bgButton;

        [Header("面板2")]
        [SerializeField]
        private GameObject firstTimePanel;

        [SerializeField]
        private Button startButton1;

        [SerializeField]
        private Button startButton2;

        #endregion

        #region Variables

        /// <summary>
        /// Set by the first click, so later clicks during the fade do not start a second tween.
        /// </summary>
        private bool _isFading;

        #endregion

        #region Parameters

        [Header("参数")]
        [SerializeField]
        private float fadeOutTime = 0.5f;

        [SerializeField]
        private float soundDelay = 1f;

        #endregion

        #region Unity Methods

        private void OnEnable()
        {
            bgButton.onClick.AddListener(OnClick);
            startButton1.onClick.AddListener(OnClick);
            startButton2.onClick.AddListener(OnClick);


            // Restarts on every enable, so a title shown again begins fully visible and clickable.
            StartCoroutine(Init());
        }

        private void OnDisable()
        {
            bgButton.onClick.RemoveListener(OnClick);
            startButton1.onClick.RemoveListener(OnClick);
            startButton2.onClick.RemoveListener(OnClick);

            // Set on any disable, so the first-time panel is shown at most until the title is
            // first dismissed.
            DataManager.instance.isFirstGuideDone = true;

            SteamAchievements.Instance.OnGameStart();
        }


        private IEnumerator Init()
        {
            // Restores full opacity and clears the fade guard, which a previous fade left at 0 and
            // true, before any click can start a new fade.
            canvasGroup.alpha = 1;

            _isFading = false;

            // The normal panel shows while data loads; the first-time panel can only appear once
            // data confirms the guide is not done.
            normalPanel.SetActive(true);
            firstTimePanel.SetActive(false);

            // Waits for the instance first, because reading IsInitialized on a missing instance
            // would throw.
            yield return new WaitUntil(() => DataManager.instance != null);
            yield return new WaitUntil(() => DataManager.instance.IsInitialized);

            if (DataManager.instance.isFirstGuideDone)
            {
                normalPanel.SetActive(true);
                firstTimePanel.SetActive(false);

                // Only returning players hear the title sound, played soundDelay seconds later.
                Invoke(nameof(PlayTitleSfx), soundDelay);
            }
            else
            {
                normalPanel.SetActive(false);
                firstTimePanel.SetActive(true);
            }
        }

        private void PlayTitleSfx()
        {
            // The integer Random.Range excludes its upper bound, so with three sounds the index is
            // 0, 1 or 2.
            SFXManager.Main.Play(RM.instance.titleSfx[Random.Range(0, RM.instance.titleSfx.Count)]);
        }

        #endregion


        private void OnClick()
        {
            if (_isFading)
            {
                return;
            }

            if (canvasGroup == null)
            {
                Debug.LogError("CanvasGroup is null");
                return;
            }

            _isFading = true;
            // Deactivating in OnComplete happens only after the fade finishes, and it triggers
            // OnDisable.
            canvasGroup.DOFade(0, fadeOutTime).OnComplete(() => { gameObject.SetActive(false); });

            // SoundManager is told at the click, while SteamAchievements waits until the fade has
            // finished and OnDisable runs.
            SoundManager.Instance.OnGameStart();
        }
    }
}
