/*
 * Links a UI button to one tutorial step by stepID. An OnTutorialStart message with that id
 * activates the button and turns on its highlight, either at once or after startDelay. A click
 * while active sends OnTutorialClicked with the id. The step treats that message as its click, and
 * this button also receives it and deactivates itself, hiding the highlight. A click while the
 * button is inactive sends nothing. The highlight is turned off in Awake and given the shared
 * mask's fade image in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;

namespace Calletix
{
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(Abu.TutorialHighlight))]
    public class UITutorialButton : MonoBehaviour
    {
        [SerializeField]
        private int stepID;

        [SerializeField]
        private Button button;

        [SerializeField]
        private Abu.TutorialHighlight tutorialHighlight;

        /// <summary>
        /// A negative value turns the highlight on at once. Zero or more waits that many seconds in
        /// a coroutine.
        /// </summary>
        [SerializeField]
        private float startDelay = -1f;

        /// <summary>
        /// Gates whether a click sends a message, and repeated activation.
        /// </summary>
        [SerializeField]
        private bool isActive;

        /// <summary>
        /// Fills any missing reference from the same GameObject, where RequireComponent places both
        /// components. The highlight starts turned off.
        /// </summary>
        private void Awake()
        {
            if (button == null)
            {
                button = GetComponent<Button>();
            }
            if (button == null)
            {
                Debug.LogError("[TutorialButton] Button component is null!");
            }

            if (tutorialHighlight == null)
            {
                tutorialHighlight = GetComponent<Abu.TutorialHighlight>();
            }
            if (tutorialHighlight == null)
            {
                Debug.LogError("[TutorialButton] TutorialHighlight component is null!");
                return;
            }
            tutorialHighlight.enabled = false;
        }

        /// <summary>
        /// Listeners exist only while the button is enabled, so a start message sent while it is
        /// disabled leaves the button inactive.
        /// </summary>
        private void OnEnable()
        {
            button.onClick.AddListener(OnButtonClicked);
            
            MessageDispatcher.AddListener("OnTutorialStart", OnTutorialStart, true);
            MessageDispatcher.AddListener("OnTutorialClicked", OnTutorialClicked, true);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(OnButtonClicked);

            MessageDispatcher.RemoveListener("OnTutorialStart", OnTutorialStart, true);
            MessageDispatcher.RemoveListener("OnTutorialClicked", OnTutorialClicked, true);
        }

        private void Start()
        {
            FindTutorialFadeImage();
        }

        /// <summary>
        /// Passes the mask singleton's fade image to the highlight. If the highlight or the mask is
        /// missing, it logs and does nothing.
        /// </summary>
        private void FindTutorialFadeImage()
        {
            if (tutorialHighlight == null)
            {
                Debug.LogError("[TutorialButton] TutorialHighlight component is null!");
                return;
            }
            if (UITutorialMask.Instance == null)
            {
                Debug.LogError("[TutorialButton] MaskSingleton.Instance is null!");
                return;
            }
            tutorialHighlight.SetTutorialFade(UITutorialMask.Instance.tutorialFadeImage);
        }

        private void OnTutorialStart(IMessage message)
        {
            if (stepID == (int)message.Data)
            {
                Activate();
            }
        }

        /// <summary>
        /// Any OnTutorialClicked message with this id deactivates the button, including the one
        /// this button sends itself.
        /// </summary>
        private void OnTutorialClicked(IMessage message)
        {
            if (stepID == (int)message.Data)
            {
                Deactivate();
            }
        }

        private void OnButtonClicked()
        {
            if (isActive)
            {
                MessageDispatcher.SendMessageData("OnTutorialClicked", stepID);
            }
        }

        /// <summary>
        /// A repeated start for an active button is ignored, so no second delay coroutine begins.
        /// </summary>
        private void Activate()
        {
            if (isActive)
            {
                return;
            }

            isActive = true;

            if (startDelay >= 0f)
            {
                StartCoroutine(EnableHighlightCoroutine(startDelay));
            }
            else
            {
                EnableHighlight();
            }
        }

        private void EnableHighlight()
        {
            if (tutorialHighlight != null)
            {
                tutorialHighlight.enabled = true;
            }
        }

        /// <summary>
        /// A click during the delay deactivates the button, and the highlight then stays off.
        /// </summary>
        private IEnumerator EnableHighlightCoroutine(float delay)
        {
            Debug.Log("[TutorialButton] Waiting for " + delay + " seconds before enabling highlight.");
            yield return new WaitForSeconds(delay);

            if (isActive && tutorialHighlight != null)
            {
                tutorialHighlight.enabled = true;
            }
        }

        /// <summary>
        /// Turns the highlight off. A later start message for the same id can activate the button
        /// again.
        /// </summary>
        private void Deactivate()
        {
            if (!isActive)
            {
                return;
            }
            
            isActive = false;
            if (tutorialHighlight != null)
            {
                tutorialHighlight.enabled = false;
            }
        }

    }
}
