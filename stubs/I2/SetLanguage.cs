// Stand-in for I2 Localization (I2.Loc.SetLanguage): a language button's component; the button's inspector (persistent) onClick listener calls ApplyLanguage, which switches the current language.
using UnityEngine;

namespace I2.Loc
{
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        public void ApplyLanguage()
        {
            if (!string.IsNullOrEmpty(_Language)) LocalizationManager.CurrentLanguage = _Language;
        }
    }
}
