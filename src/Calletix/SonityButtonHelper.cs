/*
 * Plays the configured Sonity SoundEvent at this object's transform whenever the Button on the
 * same object is clicked.
 */
using Sonity;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    [RequireComponent(typeof(Button))]
    public class SonityButtonHelper : MonoBehaviour
    {
        [SerializeField] private SoundEvent sfxEvent;
    
        private Button _button;
    
        private void Awake()
        {
            _button = GetComponent<Button>();
            
            if (_button == null)
            {
                Debug.LogError("Button not found.");
            }
        }
        
        private void OnEnable()
        {
            // Adding here and removing in OnDisable keeps one listener per enabled period, so
            // toggling the object never stacks repeated plays.
            _button.onClick.AddListener(PlaySfx);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(PlaySfx);
        }

        private void PlaySfx()
        {
            SoundManager.Instance.Play(sfxEvent, transform);
        }
    }
}
