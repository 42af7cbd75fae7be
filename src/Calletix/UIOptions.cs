/*
 * Runs the options window: it binds the sound, display, save, quit, credit, hint, language and
 * panel controls to handlers, and those handlers pass each change on to singleton managers for
 * audio, resolution, saving, localisation and the UI. Listeners are added in OnEnable and removed
 * in OnDisable. Each enable also resets the view to the main panel with the quit button showing.
 * From the second enable on, the sliders, resolution dropdown and language toggles are refreshed
 * from the managers' current state. Update keeps the resolution row and the save and quit buttons
 * in step with screen mode and the landscape view, FixedUpdate decides whether the demo import
 * button shows, and Escape routes through OnClose.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// Only languageToggleGroupInitializer is null-checked before use; every other serialized
    /// reference below is used directly, so each one must be assigned in the Inspector.
    /// </summary>
    public class UIOptions : MonoBehaviour
    {
        [Header("音量")]
        [SerializeField] private Slider masterVolumeSlider;
        [SerializeField] private Slider musicVolumeSlider;
        [SerializeField] private Slider uiVolumeSlider;
        [SerializeField] private Slider insectVolumeSlider;
        [SerializeField] private Slider envVolumeSlider;
        /// <summary>
        /// Mirrors the audio controller's mute-on-focus-lost flag: InitAudios reads it in and
        /// OnMuteOnLostFocusToggle writes changes back.
        /// </summary>
        [SerializeField] private Toggle muteOnLostFocusToggle;
        
        [Header("显示模式")]
        [SerializeField] private Button wallpaperButton;
        [SerializeField] private Button fullscreenButton;
        [SerializeField] private Button windowedButton;
        /// <summary>
        /// Rebuilt from ResolutionManager's list every time InitResolutionDropdown runs, so a
        /// dropdown index is always an index into that list.
        /// </summary>
        [SerializeField] private TMP_Dropdown resolutionDropdown;
        /// <summary>
        /// Row that holds the dropdown; Update shows it only in windowed mode outside wallpaper
        /// mode.
        /// </summary>
        [SerializeField] private GameObject resolutionGameObject;
        
        [Header("存档")]
        [SerializeField] private Button exportButton;
        [SerializeField] private Button openSaveFolderButton;
        [SerializeField] private Button resetButton;
        /// <summary>
        /// Whether this button shows is decided by FixedUpdate, not by OnEnable.
        /// </summary>
        [SerializeField] private Button importDemoButton;
        
        [Header("退出")]
        [SerializeField] private Button quitButton;
        [SerializeField] private Button returnButton;
        
        [Header("其他")]
        [SerializeField] private Button creditButton;
        [SerializeField] private Button hintButton;
        
        [Header("语言")]
        [SerializeField] private Button englishButton;
        [SerializeField] private Button chineseButton;
        [SerializeField] private Button japaneseButton;
        [SerializeField] private Button traditionalChineseButton;
        [SerializeField] private Button koreanButton;
        [SerializeField] private Button brazilianPortugueseButton;
        [SerializeField] private Toggle englishToggle;
        [SerializeField] private Toggle chineseToggle;
        [SerializeField] private Toggle japaneseToggle;
        [SerializeField] private Toggle traditionalChineseToggle;
        [SerializeField] private Toggle koreanToggle;
        [SerializeField] private Toggle brazilianPortugueseToggle;
        /// <summary>
        /// InitLanguageToggleGroup logs an error and skips setup when this is unassigned; the
        /// toggle listeners are still attached either way.
        /// </summary>
        [SerializeField] private ToggleGroupInitializer languageToggleGroupInitializer;
        
        [Header("面板")]
        [SerializeField] private GameObject mainPanel;
        [SerializeField] private GameObject functionPanel;
        [SerializeField] private GameObject languagePanel;
        [SerializeField] private GameObject graphicPanel;
        [SerializeField] private GameObject soundPanel;
        /// <summary>
        /// Credit and hint panels open over the others; the four panel-switch buttons and
        /// OnReturnButton never touch them, and OnEnable hides them.
        /// </summary>
        [SerializeField] private GameObject creditPanel;
        [SerializeField] private GameObject hintPanel;
        
        [Header("面板按钮")]
        [SerializeField] private Button functionPanelButton;
        [SerializeField] private Button languagePanelButton;
        [SerializeField] private Button graphicPanelButton;
        [SerializeField] private Button soundPanelButton;
        
        [Header("恐虫")]
        [SerializeField] private GameObject fearPanel;

        /// <summary>
        /// True only until the first OnEnable, which uses it to switch the window straight back off
        /// without loading any settings.
        /// </summary>
        private bool _isFirstTime = true;
        
        /// <summary>
        /// Listeners are attached before the Init calls at the end. As a result, values those calls
        /// assign through a control's normal setter also reach that control's handler. The dropdown
        /// avoids this by setting its value silently.
        /// </summary>
        private void OnEnable()
        {
            masterVolumeSlider.onValueChanged.AddListener(OnMasterVolumeSlider);
            musicVolumeSlider.onValueChanged.AddListener(OnMusicVolumeSlider);
            uiVolumeSlider.onValueChanged.AddListener(OnUIVolumeSlider);
            insectVolumeSlider.onValueChanged.AddListener(OnInsectVolumeSlider);
            envVolumeSlider.onValueChanged.AddListener(OnEnvVolumeSlider);
            muteOnLostFocusToggle.onValueChanged.AddListener(OnMuteOnLostFocusToggle);
            
            wallpaperButton.onClick.AddListener(OnWallpaperButton);
            fullscreenButton.onClick.AddListener(OnFullscreenButton);
            windowedButton.onClick.AddListener(OnWindowedButton);
            resolutionDropdown.onValueChanged.AddListener(OnResolutionDropdown);
            
            exportButton.onClick.AddListener(OnExportButton);
            openSaveFolderButton.onClick.AddListener(OnOpenSaveFolderButton);
            resetButton.onClick.AddListener(OnResetButton);
            importDemoButton.onClick.AddListener(OnImportDemoButton);
            
            quitButton.onClick.AddListener(OnQuitButton);
            returnButton.onClick.AddListener(OnReturnButton);
            
            creditButton.onClick.AddListener(OnCreditButton);
            hintButton.onClick.AddListener(OnHintButton);
            
            englishButton.onClick.AddListener(OnEnglishButton);
            chineseButton.onClick.AddListener(OnChineseButton);
            japaneseButton.onClick.AddListener(OnJapaneseButton);
            traditionalChineseButton.onClick.AddListener(OnTraditionalChineseButton);
            koreanButton.onClick.AddListener(OnKoreanButton);
            brazilianPortugueseButton.onClick.AddListener(OnBrazilianPortugueseButton);
            
            englishToggle.onValueChanged.AddListener(OnEnglishToggle);
            chineseToggle.onValueChanged.AddListener(OnChineseToggle);
            japaneseToggle.onValueChanged.AddListener(OnJapaneseToggle);
            traditionalChineseToggle.onValueChanged.AddListener(OnTraditionalChineseToggle);
            koreanToggle.onValueChanged.AddListener(OnKoreanToggle);
            brazilianPortugueseToggle.onValueChanged.AddListener(OnBrazilianPortugueseToggle);
            
            functionPanelButton.onClick.AddListener(OnFunctionPanelButton);
            languagePanelButton.onClick.AddListener(OnLanguagePanelButton);
            graphicPanelButton.onClick.AddListener(OnGraphicPanelButton);
            soundPanelButton.onClick.AddListener(OnSoundPanelButton);
            
            // Every enable starts from the main panel, with quit visible and return hidden,
            // whatever sub-panel was open when the window was last closed.
            mainPanel.SetActive(true);
            functionPanel.SetActive(false);
            languagePanel.SetActive(false);
            graphicPanel.SetActive(false);
            soundPanel.SetActive(false);
            creditPanel.SetActive(false);
            hintPanel.SetActive(false);
            
            quitButton.gameObject.SetActive(true);
            returnButton.gameObject.SetActive(false);

            // Turning the object off here ends the first enable early. InitAudios,
            // InitResolutionDropdown and InitLanguageToggleGroup therefore run only from the
            // second enable onward.
            if (_isFirstTime)
            {
                _isFirstTime = false;
                gameObject.SetActive(false);
                return;
            }
            // Each of these three calls reads a different manager, and none depends on another's
            // result.
            InitAudios();
            InitResolutionDropdown();
            InitLanguageToggleGroup();
        }

        /// <summary>
        /// Removes the same 34 listeners that OnEnable adds, one for one, so handlers do not pile
        /// up across repeated open and close cycles.
        /// </summary>
        private void OnDisable()
        {
            masterVolumeSlider.onValueChanged.RemoveListener(OnMasterVolumeSlider);
            musicVolumeSlider.onValueChanged.RemoveListener(OnMusicVolumeSlider);
            uiVolumeSlider.onValueChanged.RemoveListener(OnUIVolumeSlider);
            insectVolumeSlider.onValueChanged.RemoveListener(OnInsectVolumeSlider);
            envVolumeSlider.onValueChanged.RemoveListener(OnEnvVolumeSlider);
            muteOnLostFocusToggle.onValueChanged.RemoveListener(OnMuteOnLostFocusToggle);
            
            wallpaperButton.onClick.RemoveListener(OnWallpaperButton);
            fullscreenButton.onClick.RemoveListener(OnFullscreenButton);
            windowedButton.onClick.RemoveListener(OnWindowedButton);
            resolutionDropdown.onValueChanged.RemoveListener(OnResolutionDropdown);

            exportButton.onClick.RemoveListener(OnExportButton);
            openSaveFolderButton.onClick.RemoveListener(OnOpenSaveFolderButton);
            resetButton.onClick.RemoveListener(OnResetButton);
            importDemoButton.onClick.RemoveListener(OnImportDemoButton);
            
            quitButton.onClick.RemoveListener(OnQuitButton);
            returnButton.onClick.RemoveListener(OnReturnButton);
            
            creditButton.onClick.RemoveListener(OnCreditButton);
            hintButton.onClick.RemoveListener(OnHintButton);
            
            englishButton.onClick.RemoveListener(OnEnglishButton);
            chineseButton.onClick.RemoveListener(OnChineseButton);
            japaneseButton.onClick.RemoveListener(OnJapaneseButton);
            traditionalChineseButton.onClick.RemoveListener(OnTraditionalChineseButton);
            koreanButton.onClick.RemoveListener(OnKoreanButton);
            brazilianPortugueseButton.onClick.RemoveListener(OnBrazilianPortugueseButton);
            
            englishToggle.onValueChanged.RemoveListener(OnEnglishToggle);
            chineseToggle.onValueChanged.RemoveListener(OnChineseToggle);
            japaneseToggle.onValueChanged.RemoveListener(OnJapaneseToggle);
            traditionalChineseToggle.onValueChanged.RemoveListener(OnTraditionalChineseToggle);
            koreanToggle.onValueChanged.RemoveListener(OnKoreanToggle);
            brazilianPortugueseToggle.onValueChanged.RemoveListener(OnBrazilianPortugueseToggle);
            
            functionPanelButton.onClick.RemoveListener(OnFunctionPanelButton);
            languagePanelButton.onClick.RemoveListener(OnLanguagePanelButton);
            graphicPanelButton.onClick.RemoveListener(OnGraphicPanelButton);
            soundPanelButton.onClick.RemoveListener(OnSoundPanelButton);
        }

        /// <summary>
        /// 初始化音量设置
        /// </summary>
        private void InitAudios()
        {
            // Setting value fires onValueChanged whenever it differs from the slider's current
            // value, and the listener is already attached. Each value read here can therefore be
            // written straight back through the matching Set...BySlider call.
            masterVolumeSlider.value = AudioMixerController.Instance.GetMasterVolumeSlider();
            musicVolumeSlider.value = AudioMixerController.Instance.GetMusicVolumeSlider();
            uiVolumeSlider.value = AudioMixerController.Instance.GetUIVolumeSlider();
            insectVolumeSlider.value = AudioMixerController.Instance.GetInsectVolumeSlider();
            envVolumeSlider.value = AudioMixerController.Instance.GetEnvVolumeSlider();
            // Setting isOn likewise fires OnMuteOnLostFocusToggle when the state actually changes.
            muteOnLostFocusToggle.isOn = AudioMixerController.Instance.GetIsMuteOnFocusLost();
        }

        /// <summary>
        /// 初始化分辨率下拉框
        /// </summary>
        private void InitResolutionDropdown()
        {
            // Cleared first so that repeated calls, including the one from OnWindowedButton, do
            // not add duplicate entries. On a null or empty list the dropdown is left empty after
            // the error is logged.
            resolutionDropdown.ClearOptions();
            List<Resolution> resolutions = ResolutionManager.Instance.GetResolutions();
            if (resolutions == null || resolutions.Count == 0)
            {
                Debug.LogError("[UIOptions] resolutions is null or empty");
                return;
            }
            List<string> options = new List<string>();
            foreach (var resolution in resolutions)
            {
                // Labels carry only width and height, so a 1920 by 1080 resolution reads
                // 1920x1080. Two entries that differ only in refresh rate would show identical
                // labels.
                options.Add(resolution.width + "x" + resolution.height);
            }
            resolutionDropdown.AddOptions(options);
            
            int currentIndex = ResolutionManager.Instance.GetCurrentResolutionIndex();
            // 兜底：防止索引越界 / 负数
            if (currentIndex < 0 || currentIndex >= options.Count)
            {
                // With three options, for example, an index of 3 or of -1 both fall back to 0, the
                // first entry.
                currentIndex = 0;
                Debug.LogWarning("[UIOptions] currentIndex is out of range, set to 0");
            }
            // The silent set keeps OnResolutionDropdown from firing, so opening the window does
            // not re-apply a resolution. RefreshShownValue redraws the caption for the chosen
            // entry.
            resolutionDropdown.SetValueWithoutNotify(currentIndex);
            resolutionDropdown.RefreshShownValue();
        }

        /// <summary>
        /// Matches the localisation manager's current language name exactly, including case,
        /// against six known names and passes the matching LanguageType to the initializer. Any
        /// other name logs an error and leaves the toggles as they were. Because the toggle
        /// listeners are already attached, if Init turns a toggle on, that toggle's handler invokes
        /// its language button.
        /// </summary>
        private void InitLanguageToggleGroup()
        {
            if (languageToggleGroupInitializer == null)
            {
                Debug.LogError("[UIOptions] languageToggleGroupInitializer is null");
                return;
            }
            string lang = I2.Loc.LocalizationManager.CurrentLanguage;
            if (lang == "English")
            {
                languageToggleGroupInitializer.Init(LanguageType.English);
            }
            else if (lang == "Chinese")
            {
                languageToggleGroupInitializer.Init(LanguageType.SimplifiedChinese);
            }
            else if (lang == "Japanese")
            {
                languageToggleGroupInitializer.Init(LanguageType.Japanese);
            }
            else if (lang == "Chinese (Traditional)")
            {
                languageToggleGroupInitializer.Init(LanguageType.TraditionalChinese);
            }
            else if (lang == "Korean")
            {
                languageToggleGroupInitializer.Init(LanguageType.Korean);
            }
            else if (lang == "Portuguese (Brazil)")
            {
                languageToggleGroupInitializer.Init(LanguageType.BrazilianPortuguese);
            }
            else
            {
                Debug.LogError("[UIOptions] currentLanguage is not supported");
            }
        }
        
        /// <summary>
        /// Runs every frame while the window is active. Escape is handled here, and the resolution
        /// row is shown only when the screen is not fullscreen and wallpaper mode is off, so it
        /// tracks mode changes without any event.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClose();
            }
            
            // 全屏时不现实分辨率下拉框
            resolutionGameObject.SetActive(!Screen.fullScreen && !BorderlessWindow.instance.isWallpaperMode);
            
            // 关闭按钮
            exportButton.interactable = !UIManager.instance.UILandscape.gameObject.activeSelf;
            // The four save buttons are disabled while the landscape view is active. Because this
            // check repeats every frame, they become usable again as soon as that view closes.
            openSaveFolderButton.interactable = !UIManager.instance.UILandscape.gameObject.activeSelf;
            resetButton.interactable = !UIManager.instance.UILandscape.gameObject.activeSelf;
            importDemoButton.interactable = !UIManager.instance.UILandscape.gameObject.activeSelf;
            
            // Quitting is blocked under the same landscape-view condition as the save buttons.
            quitButton.interactable = !UIManager.instance.UILandscape.gameObject.activeSelf;
        }

        /// <summary>
        /// Polled on the fixed timestep. The button shows only while the demo reward is unclaimed
        /// and a demo save file exists, so once OnImportDemoButton sets the claimed flag, the
        /// button disappears on the next fixed step.
        /// </summary>
        private void FixedUpdate()
        {
            // demo获取奖励按钮
            importDemoButton.gameObject.SetActive(
                !DataManager.instance.isDemoRewardClaimed && 
                SaveManager.instance.HasDemoSaveFile());
        }

        #region 音量

        /// <summary>
        /// Each volume handler passes the slider's raw value to the matching AudioMixerController
        /// setter; this class does no conversion of its own.
        /// </summary>
        private void OnMasterVolumeSlider(float value)
        {
            AudioMixerController.Instance.SetMasterVolumeBySlider(value);
        }
    
        private void OnMusicVolumeSlider(float value)
        {
            AudioMixerController.Instance.SetMusicVolumeBySlider(value);
        }
    
        private void OnUIVolumeSlider(float value)
        {
            AudioMixerController.Instance.SetUIVolumeBySlider(value);
        }
    
        private void OnInsectVolumeSlider(float value)
        {
            AudioMixerController.Instance.SetInsectVolumeBySlider(value);
        }
    
        private void OnEnvVolumeSlider(float value)
        {
            AudioMixerController.Instance.SetEnvVolumeBySlider(value);
        }
    
        /// <summary>
        /// Stores the new mute-on-focus-lost choice in the audio controller.
        /// </summary>
        private void OnMuteOnLostFocusToggle(bool value)
        {
            AudioMixerController.Instance.SetIsMuteOnFocusLost(value);
        }

        #endregion

        #region 分辨率
        
        /// <summary>
        /// In a build flagged as the wallpaper version, this starts the wallpaper coroutine.
        /// Otherwise it only shows a not-ready notice with no callbacks attached.
        /// </summary>
        private void OnWallpaperButton()
        {
            if (RM.instance.isWallpaperVersion)
            {
                // Started on this component, so the coroutine stops if this window's object is
                // deactivated before it finishes.
                StartCoroutine(BorderlessWindow.instance.SetWallpaperCoroutine());
            }
            else
            {
                UIManager.instance.UIModalPanel.Initialize(
                    LocHelper.GetTranslation("UIModalPanel_WallpaperNotReady"), 
                    null, null, true, false);
            }
        }
        
        private void OnFullscreenButton()
        {
            // Also runs on this component, so it is subject to the same deactivation rule as the
            // wallpaper coroutine.
            StartCoroutine(ResolutionManager.Instance.SetFullscreenCoroutine());
        }
    
        private void OnWindowedButton()
        {
            // The fullscreen flag is read before the switch begins. StartCoroutine returns at the
            // coroutine's first yield, so the dropdown below is rebuilt from whatever
            // ResolutionManager reports at that moment, not after the switch completes.
            StartCoroutine(ResolutionManager.Instance.SetBorderlessCoroutine(Screen.fullScreen));
            // 重新初始化分辨率下拉框
            InitResolutionDropdown();
        }
    
        private void OnResolutionDropdown(int index)
        {
            // The index is passed through unchanged because the dropdown entries were built in the
            // same order as ResolutionManager's list.
            ResolutionManager.Instance.ChangeResolutionByIndex(index);
        }

        #endregion
        
        #region 存档
        
        private void OnExportButton()
        {
            // Exports under a fixed file name. The notice that follows picks its success or
            // failure text from the returned bool alone and attaches no callbacks.
            bool success = SaveManager.instance.ExportSaveFile("SaveFile.es3");
            UIManager.instance.UIModalPanel.Initialize(
                success ? LocHelper.GetTranslation("UIModalPanel_SaveFileSuccess") : LocHelper.GetTranslation("UIModalPanel_SaveFileFail"), 
                null, null, true, false);
        }

        private void OnOpenSaveFolderButton()
        {
            SaveManager.instance.OpenSaveFolder();
        }
        
        private void OnResetButton()
        {
            // Nothing is reset until the player confirms this modal; the confirm callback then
            // starts ResetGame on this component.
            UIManager.instance.UIModalPanel.Initialize(
                LocHelper.GetTranslation("UIModalPanel_OnReset"), 
                () =>
                {
                    StartCoroutine(ResetGame());
                },
                null, true, true);
        }

        /// <summary>
        /// Turns the fade overlay on, waits one second of scaled game time, then resets. Because
        /// the coroutine runs on this component, deactivating the window during that second would
        /// stop it before the reset happens.
        /// </summary>
        private IEnumerator ResetGame()
        {
            UIManager.instance.UIFade.gameObject.SetActive(true);
            yield return new WaitForSeconds(1);
            SaveManager.instance.ResetGame();
        }
        
        private void OnImportDemoButton()
        {
            // Without a demo save, the not-found notice shows and the method returns before the
            // claimed flag is set, so the import can be tried again later.
            if (!SaveManager.instance.HasDemoSaveFile())
            {
                UIManager.instance.UIModalPanel.Initialize(
                    LocHelper.GetTranslation("UIModalPanel_DemoFileNotFound"),
                    null, null, true, false);
                return;
            }
            // An unlocked count of 15 or more also grants the extra landscape, which is added here
            // before the modal even appears. For example, 15 takes this branch and 14 gets the
            // plain message. Both branches pass ImportDemoTotalMoney as the confirm callback.
            if (SaveManager.instance.GetDemoUnlockedNumbers() >= 15)
            {
                LandscapesDataController.instance.AddDemoRewardLandscape(9101);
                UIManager.instance.UIModalPanel.Initialize(
                    LocHelper.GetTranslation("UIModalPanel_OnImportDemo"),
                    ImportDemoTotalMoney,
                    null, true, true);
            }
            else
            {
                UIManager.instance.UIModalPanel.Initialize(
                    LocHelper.GetTranslation("UIModalPanel_OnImportDemo2"),
                    ImportDemoTotalMoney,
                    null, true, true);
            }
            
            // Set as soon as either notice opens, before the player confirms; FixedUpdate then
            // hides the import button.
            DataManager.instance.isDemoRewardClaimed = true;
        }

        /// <summary>
        /// Runs only when the player confirms one of the import modals. A total of zero or less
        /// shows a failure hint and adds nothing. A positive total, for example 2500, is passed to
        /// AddMoney and also inserted into the success hint text.
        /// </summary>
        private void ImportDemoTotalMoney()
        {
            if (SaveManager.instance == null)
            {
                Debug.LogError("SaveManager.instance is null");
                return;
            }

            double totalMoney = SaveManager.instance.GetDemoTotalMoney();
            if (totalMoney <= 0)
            {
                UIManager.instance.UIHint.ShowHint(
                    LocHelper.GetTranslation("UIHint_ImportDemoMoneyFail"),
                    UIHint.ImageType.Money, UIHint.HintPosition.Normal);
                return;
            }

            DataManager.instance.AddMoney(totalMoney);
            
            UIManager.instance.UIHint.ShowHint(
                LocHelper.GetTranslation("UIHint_ImportDemoMoneySuccess", totalMoney),
                UIHint.ImageType.Money, UIHint.HintPosition.Normal);
        }

        #endregion

        private void OnQuitButton()
        {
            // Quitting happens only through the confirm callback. Application.Quit has no effect
            // while running in the editor.
            UIManager.instance.UIModalPanel.Initialize(
                LocalizationManager.GetTranslation("UIModalPanel_OnQuit"),
                Application.Quit,
                null, true, true);
        }
        
        private void OnCreditButton()
        {
            StartCoroutine(OnCreditButtonCoroutine());
        }

        /// <summary>
        /// The credit panel appears only after the fade overlay has been on for one second. In the
        /// meantime OnClose ignores Escape whenever UIManager reports an active fade.
        /// </summary>
        private IEnumerator OnCreditButtonCoroutine()
        {
            UIManager.instance.UIFade.gameObject.SetActive(true);
            yield return new WaitForSeconds(1);
            creditPanel.SetActive(true);
        }

        private void OnHintButton()
        {
            // Within this class, only OnEnable hides this panel again.
            hintPanel.SetActive(true);
        }
        
        #region 语言
        
        /// <summary>
        /// All six language buttons send the same OnLanguageChanged message with zero delay and no
        /// data, so nothing in the message names the language chosen.
        /// </summary>
        private void OnEnglishButton()
        {
            MessageDispatcher.SendMessage("OnLanguageChanged", 0f);
        }

        private void OnChineseButton()
        {
            MessageDispatcher.SendMessage("OnLanguageChanged", 0f);
        }
        
        private void OnJapaneseButton()
        {
            MessageDispatcher.SendMessage("OnLanguageChanged", 0f);
        }
        
        private void OnTraditionalChineseButton()
        {
            MessageDispatcher.SendMessage("OnLanguageChanged", 0f);
        }
        
        private void OnKoreanButton()
        {
            MessageDispatcher.SendMessage("OnLanguageChanged", 0f);
        }
        
        private void OnBrazilianPortugueseButton()
        {
            MessageDispatcher.SendMessage("OnLanguageChanged", 0f);
        }
        
        /// <summary>
        /// Only a toggle being turned on reacts; one turned off passes false and is ignored.
        /// Invoking onClick runs every listener on the button, including any set up in the
        /// Inspector, not only the handler added in OnEnable.
        /// </summary>
        private void OnEnglishToggle(bool value)
        {
            if (value)
            {
                englishButton.onClick.Invoke();
            }
        }
        
        private void OnChineseToggle(bool value)
        {
            if (value)
            {
                chineseButton.onClick.Invoke();
            }
        }
        
        private void OnJapaneseToggle(bool value)
        {
            if (value)
            {
                japaneseButton.onClick.Invoke();
            }
        }
        
        private void OnTraditionalChineseToggle(bool value)
        {
            if (value)
            {
                traditionalChineseButton.onClick.Invoke();
            }
        }
        
        private void OnKoreanToggle(bool value)
        {
            if (value)
            {
                koreanButton.onClick.Invoke();
            }
        }
        
        private void OnBrazilianPortugueseToggle(bool value)
        {
            if (value)
            {
                brazilianPortugueseButton.onClick.Invoke();
            }
        }

        #endregion
        
        #region 面板

        /// <summary>
        /// Each panel button shows exactly one of the four sub-panels, hides the main panel and
        /// swaps the quit button for return. The credit and hint panels are left as they are.
        /// </summary>
        private void OnFunctionPanelButton()
        {
            mainPanel.SetActive(false);
            functionPanel.SetActive(true);
            languagePanel.SetActive(false);
            graphicPanel.SetActive(false);
            soundPanel.SetActive(false);
            
            quitButton.gameObject.SetActive(false);
            returnButton.gameObject.SetActive(true);
            
            // The function panel is the only one whose opening also hides the fear panel.
            fearPanel.SetActive(false);
        }
        
        private void OnLanguagePanelButton()
        {
            mainPanel.SetActive(false);
            functionPanel.SetActive(false);
            languagePanel.SetActive(true);
            graphicPanel.SetActive(false);
            soundPanel.SetActive(false);
            
            quitButton.gameObject.SetActive(false);
            returnButton.gameObject.SetActive(true);
        }
        
        private void OnGraphicPanelButton()
        {
            mainPanel.SetActive(false);
            functionPanel.SetActive(false);
            languagePanel.SetActive(false);
            graphicPanel.SetActive(true);
            soundPanel.SetActive(false);
            
            quitButton.gameObject.SetActive(false);
            returnButton.gameObject.SetActive(true);
        }
        
        private void OnSoundPanelButton()
        {
            mainPanel.SetActive(false);
            functionPanel.SetActive(false);
            languagePanel.SetActive(false);
            graphicPanel.SetActive(false);
            soundPanel.SetActive(true);
            
            quitButton.gameObject.SetActive(false);
            returnButton.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Restores the main layout that OnEnable sets, except that the credit, hint and fear
        /// panels are left untouched.
        /// </summary>
        private void OnReturnButton()
        {
            mainPanel.SetActive(true);
            functionPanel.SetActive(false);
            languagePanel.SetActive(false);
            graphicPanel.SetActive(false);
            soundPanel.SetActive(false);
            
            quitButton.gameObject.SetActive(true);
            returnButton.gameObject.SetActive(false);
        }

        #endregion

        #region 退出
        
        /// <summary>
        /// Checks run in a fixed order: an active fade blocks everything, then an open credit panel
        /// is closed on its own, and only otherwise is the whole options window hidden. So with
        /// credits open, one Escape closes the credits and a second closes the window.
        /// </summary>
        public void OnClose()
        {
            if (UIManager.instance.IsFadeActive())
            {
                return;
            }
            // 仅关闭页面
            if (creditPanel.activeSelf)
            {
                creditPanel.SetActive(false);
                return;
            }
            // Any sub-panel that is open is not reset here; OnEnable restores the main layout the
            // next time the window opens.
            UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.Options);
        }

        #endregion
    }
}
