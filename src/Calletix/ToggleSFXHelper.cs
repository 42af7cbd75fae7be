/*
 * Plays sound effects for the Toggle on the same object. It plays one sound when the value changes
 * on or off, subject to the two play flags, and another when the pointer enters. The value
 * listener is attached only while the component is enabled. When a specific effect field is null,
 * the shared button sounds from RM.instance are used instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calletix
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleSFXHelper : MonoBehaviour, IPointerEnterHandler
    {
        public SFXObject toggleOnSfx;
        public SFXObject toggleOffSfx;
        public SFXObject hoverSfx;
        /// <summary>
        /// By default, turning the toggle on plays a sound and turning it off is silent.
        /// </summary>
        public bool playWhenTurnedOn = true;
        public bool playWhenTurnedOff;

        private Toggle _toggle;

        void Awake()
        {
            _toggle = GetComponent<Toggle>();
            if (_toggle == null)
            {
                Debug.LogError("[ToggleSFXHelper] ToggleSFXHelper must be attached to a toggle!");
                // Removes only this component; the Toggle and the GameObject stay.
                Destroy(this);
            }
        }

        void OnEnable()
        {
            // Adding the listener in OnEnable and removing it in OnDisable means a disabled helper
            // stays silent. It also means re-enabling does not register the listener twice.
            _toggle.onValueChanged.AddListener(PlayToggleSound);
        }

        void OnDisable()
        {
            _toggle.onValueChanged.RemoveListener(PlayToggleSound);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            PlayHoverSound();
        }

        private void PlayToggleSound(bool isOn)
        {
            // The two branches cannot both run, because isOn picks one direction.
            if (isOn && playWhenTurnedOn)
            {
                SFXManager.Main.Play(toggleOnSfx ?? RM.instance.buttonClick);
            }

            if (!isOn && playWhenTurnedOff)
            {
                SFXManager.Main.Play(toggleOffSfx ?? RM.instance.buttonClick);
            }
        }

        private void PlayHoverSound()
        {
            SFXManager.Main.Play(hoverSfx ?? RM.instance.buttonHover);
        }
    }
}
