/*
 * Plays a sound when the attached Button is clicked and when the pointer enters it, using the
 * assigned clips or, when one is unset, the buttonClick and buttonHover values on RM.instance. The
 * click handler is added on enable and removed on disable, so toggling the component never
 * registers it twice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Calletix;

namespace Calletix
{
    [RequireComponent(typeof(Button))]
    public class ButtonSFXHelper : MonoBehaviour, IPointerEnterHandler
    {
        public SFXObject clickSfx;
        public SFXObject hoverSfx;
        private Button _button;
        private void Awake()
        {
            _button = GetComponent<Button>();
            if (_button == null)
            {
                Debug.LogError("[ButtonSFXHelper] ButtonSFXHelper must be attached to a button!");
                Destroy(this);
            }
        }
        private void OnEnable()
        {
            _button.onClick.AddListener(PlayClickSound);
        }
        private void OnDisable()
        {
            _button.onClick.RemoveListener(PlayClickSound);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            PlayHoverSound();
        }
        private void PlayClickSound()
        {
            // A null clickSfx picks the fallback clip on each click.
            SFXManager.Main.Play(clickSfx == null ? RM.instance.buttonClick : clickSfx);
        }
        private void PlayHoverSound()
        {
            SFXManager.Main.Play(hoverSfx == null ? RM.instance.buttonHover : hoverSfx);
        }
    }
}
