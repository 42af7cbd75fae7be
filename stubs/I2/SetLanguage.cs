// Stand-in for I2 Localization (I2.Loc.SetLanguage): a language button's component; clicking the button switches the current language.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    // Runs early so its click listener is in place before the options panel adds its own, and the
    // language has changed by the time the panel announces it.
    [DefaultExecutionOrder(-1000)]
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        private void Awake()
        {
            var button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(ApplyLanguage);
        }

        public void ApplyLanguage()
        {
            if (!string.IsNullOrEmpty(_Language)) LocalizationManager.CurrentLanguage = _Language;
        }
    }
}
