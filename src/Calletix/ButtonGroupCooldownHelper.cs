/*
 * Shares one cooldown across a list of buttons. A click on any of them turns all of them
 * non-interactable for cooldownTime seconds. Listeners are attached in OnEnable and removed in
 * OnDisable, and Update sets interactable on every listed button each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class ButtonGroupCooldownHelper : MonoBehaviour
    {
        [SerializeField]
        private float cooldownTime = 1f;
        [SerializeField]
        private List<Button> buttons;
        private float _timer = 0f;

        private void Awake()
        {
            if (buttons == null || buttons.Count == 0)
            {
                Debug.LogError("ButtonMinTimeHelper: No Button component found on " + gameObject.name);
            }
        }

        private void OnEnable()
        {
            foreach(Button button in buttons)
            {
                button.onClick.AddListener(OnButtonClick);
            }
        }

        private void OnDisable()
        {
            foreach (Button button in buttons)
            {
                button.onClick.RemoveListener(OnButtonClick);
            }
        }

        private void OnButtonClick()
        {
            // Each click restarts the full cooldown, whichever button was pressed.
            _timer = cooldownTime;
        }

        void Update()
        {
            // Scaled frame time is used, so the cooldown does not run down while the time scale is
            // zero.
            if (_timer > 0)
            {
                _timer -= Time.deltaTime;
                foreach (Button button in buttons)
                {
                    button.interactable = false;
                }
            }
            else
            {
                // Runs every frame once the timer reaches zero or below, so an interactable value
                // set elsewhere does not last.
                foreach (Button button in buttons)
                {
                    button.interactable = true;
                }
            }
        }
    }
}
