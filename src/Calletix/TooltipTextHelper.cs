/*
 * Keeps a TooltipTrigger's BodyText localized. Awake writes the translation of key once, and while
 * the object is enabled a coroutine checks LocalizationManager.CurrentLanguage every second and
 * rewrites the text when it differs from the last value seen.
 */
using System.Collections;
using ModelShark;
using I2.Loc;
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(TooltipTrigger))]
    public class TooltipTextHelper : MonoBehaviour
    {
        [SerializeField] private string key;

        private TooltipTrigger _tooltipTrigger;

        private void Awake()
        {
            _tooltipTrigger = GetComponent<TooltipTrigger>();
            
            if (_tooltipTrigger == null)
            {
                Debug.LogError("TooltipTextHelper: No TooltipTrigger found on this GameObject.");
                return;
            }
            
            // An empty key stops Awake before the first write, but OnEnable still starts the
            // polling coroutine.
            if (string.IsNullOrEmpty(key))
            {
                Debug.LogError("TooltipTextHelper: No key set on this GameObject.");
                return;
            }

            UpdateText();
        }
        
        void OnEnable()
        {
            StartCoroutine(LanguageCheckCoroutine());
        }
    
        void OnDisable()
        {
            StopAllCoroutines();
        }
        
        private IEnumerator LanguageCheckCoroutine()
        {
            while (true)
            {
                // The wait comes first, so a language change shows up to one second late.
                yield return new WaitForSeconds(1f);
                string currentLang = LocalizationManager.CurrentLanguage;
                if (currentLang != _lastLanguage)
                {
                    UpdateText();
                    // _lastLanguage starts empty, so the first poll usually rewrites once even
                    // though Awake already did. After that, only real changes trigger a rewrite.
                    _lastLanguage = currentLang;
                }
            }
        }

        private void UpdateText()
        {
            if (_tooltipTrigger == null)
            {
                Debug.LogError("TooltipTextHelper: No TooltipTrigger found on this GameObject.");
                return;
            }
            
            _tooltipTrigger.SetText("BodyText", LocHelper.GetTranslation(key));
        }
        
        private string _lastLanguage = "";
    }
}
