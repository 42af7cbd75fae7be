/*
 * Gives the player manual control of the weather through WeatherManager's singleton. Button
 * listeners are added in OnEnable and removed in OnDisable, so they exist only while the panel is
 * active. Each frame, Update closes the panel on Escape and reads WeatherManager again to light
 * the matching selection marker. Because of that re-read, the markers also follow weather that
 * starts or ends by itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 天气面板: starts fog, rain or snow, or clears the sky, through WeatherManager. Opened from
    /// the HUD once the market survey or environment monitor tool is bought.
    /// </summary>
    public class UIWeather : MonoBehaviour
    {
        [SerializeField] private Button fogButton;
        [SerializeField] private Button rainButton;
        [SerializeField] private Button snowButton;
        [SerializeField] private Button clearButton;
        [SerializeField] private Button closeButton;

        [Header("选中提示: 雾, 雨, 雪, 晴")]
        [SerializeField] private List<GameObject> selectedGOs;

        private void OnEnable()
        {
            fogButton.onClick.AddListener(OnFogButton);
            rainButton.onClick.AddListener(OnRainButton);
            snowButton.onClick.AddListener(OnSnowButton);
            clearButton.onClick.AddListener(OnClearButton);
            closeButton.onClick.AddListener(OnClose);
        }

        private void OnDisable()
        {
            fogButton.onClick.RemoveListener(OnFogButton);
            rainButton.onClick.RemoveListener(OnRainButton);
            snowButton.onClick.RemoveListener(OnSnowButton);
            clearButton.onClick.RemoveListener(OnClearButton);
            closeButton.onClick.RemoveListener(OnClose);
        }

        private void Update()
        {
            // Escape does nothing while the tutorial mask is up.
            if (Input.GetKeyDown(KeyCode.Escape) && !UITutorialMask.Instance.IsMaskActive())
            {
                OnClose();
            }
            UpdateSelectedGOs();
        }

        /// <summary>
        /// selectedGOs needs at least four entries, in the order fog, rain, snow, clear.
        /// WeatherManager reports at most one weather as active, so exactly one marker lights.
        /// </summary>
        private void UpdateSelectedGOs()
        {
            bool fog = WeatherManager.instance.IsWeatherActive(WeatherManager.WeatherType.Fog);
            bool rain = WeatherManager.instance.IsWeatherActive(WeatherManager.WeatherType.Rain);
            bool snow = WeatherManager.instance.IsWeatherActive(WeatherManager.WeatherType.Snow);
            selectedGOs[0].SetActive(fog);
            selectedGOs[1].SetActive(rain);
            selectedGOs[2].SetActive(snow);
            selectedGOs[3].SetActive(!fog && !rain && !snow);
        }

        private void OnFogButton()
        {
            // Pressing the weather that is already running changes nothing, because StartWeather
            // returns early for the current type.
            WeatherManager.instance.StartWeather(WeatherManager.WeatherType.Fog);
        }

        private void OnRainButton()
        {
            WeatherManager.instance.StartWeather(WeatherManager.WeatherType.Rain);
        }

        private void OnSnowButton()
        {
            WeatherManager.instance.StartWeather(WeatherManager.WeatherType.Snow);
        }

        private void OnClearButton()
        {
            // Clearing also restarts the clear-sky countdown before the next automatic weather.
            WeatherManager.instance.StopWeather();
        }

        private void OnClose()
        {
            // Closing is handed to the HUD's OnHidePanel with this panel's name rather than
            // deactivating the panel here.
            UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.Weather);
        }
    }
}
