/*
 * After each click, makes the Button on the same object non-interactable for cooldownTime seconds.
 * The click listener is added only while the component is enabled, and Update sets interactable
 * every frame, so any other code that sets interactable is overwritten on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    [RequireComponent(typeof(Button))]
    public class ButtonCooldownHelper : MonoBehaviour
    {
        [SerializeField]
        private float cooldownTime = 1f;
        private float _timer = 0f;
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            if (_button == null)
            {
                Debug.LogError("ButtonMinTimeHelper: No Button component found on " + gameObject.name);
            }
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(OnButtonClick);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            // A click during the cooldown starts the full wait again.
            _timer = cooldownTime;
        }

        void Update()
        {
            // While the component is disabled, Update does not run, so the timer and the
            // interactable state stay as they were until it is enabled again.
            if (_timer > 0)
            {
                _timer -= Time.deltaTime;
                _button.interactable = false;
            }
            else
            {
                _button.interactable = true;
            }
        }
    }
}
