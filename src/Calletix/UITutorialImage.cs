/*
 * Turns a tutorial highlight on and off for a single tutorial step. The component listens for
 * start and complete messages, and only a message whose integer payload equals its serialized
 * stepID changes its state. Awake makes the image ignore raycasts and starts the highlight
 * disabled. Start gives the highlight the shared fade image from the UITutorialMask singleton, so
 * that singleton must already exist. IsActive exposes the current state, which the follow overlay
 * reads before moving.
 */
using UnityEngine;
using UnityEngine.UI;
using Abu;
using com.ootii.Messages;

namespace Calletix {

    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(TutorialHighlight))]
    public class UITutorialImage : MonoBehaviour {

        [SerializeField]
        private int stepID;

        [SerializeField]
        private Image image;
        [SerializeField]
        private TutorialHighlight tutorialHighlight;
        
        [SerializeField]
        private bool isActive = false;
        public bool IsActive => isActive;

        private void Awake() {
            if (image == null) {
                image = GetComponent<Image>();
            }
            if (image == null) {
                Debug.LogError("[TutorialButton] Image component is null!");
            } else {
                // Turning off raycastTarget lets clicks pass through the image to whatever lies
                // beneath it.
                image.raycastTarget = false;
            }
            if (tutorialHighlight == null) {
                tutorialHighlight = GetComponent<TutorialHighlight>();
            }
            if (tutorialHighlight == null) {
                Debug.LogError("[TutorialButton] TutorialHighlight component is null!");
                return;
            } else {
                // The highlight starts off and is switched on only by Activate.
                tutorialHighlight.enabled = false;
            }
        }

        private void OnEnable() {
            // Listeners are added in OnEnable and removed in OnDisable with matching arguments, so
            // a disabled image ignores messages and keeps its last state.
            MessageDispatcher.AddListener("OnTutorialStart", OnTutorialStart, true);
            MessageDispatcher.AddListener("OnTutorialComplete", OnTutorialComplete, true);
        }

        private void OnDisable() {
            MessageDispatcher.RemoveListener("OnTutorialStart", OnTutorialStart, true);
            MessageDispatcher.RemoveListener("OnTutorialComplete", OnTutorialComplete, true);
        }

        private void Start() {
            FindTutorialFadeImage();
        }
        
        private void FindTutorialFadeImage() {
            if (tutorialHighlight == null) {
                Debug.LogError("[TutorialButton] TutorialHighlight component is null!");
                return;
            }
            // UITutorialMask sets Instance in its Awake, which for objects loaded with the scene
            // runs before any Start.
            if (UITutorialMask.Instance == null) {
                Debug.LogError("[TutorialButton] MaskSingleton.Instance is null!");
                return;
            }

            tutorialHighlight.SetTutorialFade(UITutorialMask.Instance.tutorialFadeImage);
        }
        
        private void OnTutorialStart(IMessage message) {
            // The direct cast requires the message data to be a boxed int; any other payload
            // throws InvalidCastException.
            int startedStepID = (int)message.Data;
            if (stepID != startedStepID) {
                return;
            }
            Activate();
        }

        private void OnTutorialComplete(IMessage message) {
            int completedStepID = (int)message.Data;
            if (stepID != completedStepID) {
                return;
            }
            Deactivate();
        }

        private void Activate() {
            // These guards make a repeated start or complete message for the same step have no
            // effect.
            if (isActive) return;
            isActive = true;

            if (tutorialHighlight != null) {
                tutorialHighlight.enabled = true;
            }

        }

        private void Deactivate() {
            if (!isActive) return;
            isActive = false;

            // 关闭高亮效果
            if (tutorialHighlight != null) {
                tutorialHighlight.enabled = false;
            }
        }

    }

}
