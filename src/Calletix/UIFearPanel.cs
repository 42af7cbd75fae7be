using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 恐虫: the options' fear page, a toggle per fear type (type i + 1 is SettingsManager's index
    /// i) and one for all. The toggles change the settings in memory; the options' closing saves
    /// them and refreshes the creatures' look.
    /// </summary>
    public class UIFearPanel : MonoBehaviour
    {
        [SerializeField] private List<Toggle> fearToggles;
        [SerializeField] private Toggle allFearToggle;

        private void OnEnable()
        {
            RefreshToggles();
            foreach (var toggle in fearToggles)
            {
                toggle.onValueChanged.AddListener(OnFearToggle);
            }
            allFearToggle.onValueChanged.AddListener(OnAllFearToggle);
        }

        private void OnDisable()
        {
            foreach (var toggle in fearToggles)
            {
                toggle.onValueChanged.RemoveListener(OnFearToggle);
            }
            allFearToggle.onValueChanged.RemoveListener(OnAllFearToggle);
        }

        private void RefreshToggles()
        {
            for (int i = 0; i < fearToggles.Count; i++)
            {
                fearToggles[i].SetIsOnWithoutNotify(SettingsManager.Instance.GetInsectFear(i));
            }
            allFearToggle.SetIsOnWithoutNotify(SettingsManager.Instance.AreAllInsectFearsEnabled());
        }

        private void OnFearToggle(bool value)
        {
            for (int i = 0; i < fearToggles.Count; i++)
            {
                SettingsManager.Instance.SetInsectFear(i, fearToggles[i].isOn);
            }
            allFearToggle.SetIsOnWithoutNotify(SettingsManager.Instance.AreAllInsectFearsEnabled());
        }

        private void OnAllFearToggle(bool value)
        {
            SettingsManager.Instance.SetAllInsectFears(value);
            RefreshToggles();
        }
    }
}
