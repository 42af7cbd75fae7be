/*
 * Drives the main heads-up display. Every frame it copies money, income, capacity and button
 * visibility from DataManager into the UI, and a one-second coroutine refreshes the red-dot
 * badges. Panel buttons route through OnOpenPanel and OnHidePanel into coroutines. These activate
 * a transition helper, call UIManager to show or hide the panel partway through, broadcast
 * MessageDispatcher notices, and update currentPanel and the button highlights. The isAnimating
 * flag is the shared state that rejects new open or hide requests while a transition runs.
 * Listeners are added in OnEnable and removed in OnDisable, and data-dependent setup waits for the
 * OnDataInitDone message.
 */
using System.Collections;
using System.Collections.Generic;
using ModelShark;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// Serialized references are set in the Inspector and used directly, so each one must be
    /// assigned before the object is enabled.
    /// </summary>
    public class UIHud : MonoBehaviour
    {
        #region Basic Data

        /// <summary>
        /// Rewritten every frame by UpdateMoney from DataManager's total money.
        /// </summary>
        [Header("数据")] [SerializeField] private TextMeshProUGUI moneyText;
        /// <summary>
        /// Shows income per day, hour or second depending on the duration field.
        /// </summary>
        [SerializeField] private TextMeshProUGUI incomeText;
        /// <summary>
        /// Shows the active box as count slash capacity, refreshed every frame.
        /// </summary>
        [SerializeField] private TextMeshProUGUI capacityText;
        /// <summary>
        /// Active whenever DataManager's incomeMultiplier is greater than 1, checked every frame.
        /// </summary>
        [SerializeField] private GameObject doubleIncomeEffect;

        #endregion

        #region Buttons and Panels

        // Changes to Shop, Storehouse, MateBox
        [Header("按钮")] [SerializeField] private Button shopButton;
        [SerializeField] private Button storehouseButton;
        [SerializeField] private Button mateBoxButton;
        [SerializeField] private Button landscapeButton;
        [SerializeField] private Button archiveButton;
        [SerializeField] private Button weatherButton;
        [SerializeField] private Button tutorialButton;
        [SerializeField] private Button optionsButton;
        [SerializeField] private Button pomodoroButton;
        [Header("小功能")]
        [SerializeField] private Button sellButton;
        /// <summary>
        /// Visible only while sell mode is off, so the icon disappears while selling.
        /// </summary>
        [SerializeField] private GameObject sellIcon;
        /// <summary>
        /// Visible only while cheatCount is below 3, completedTutorialStepIndex is at least 16 and
        /// the landscape view is not active.
        /// </summary>
        [SerializeField] private Button addOneHourButton; // make player wait 1 hour
        /// <summary>
        /// Toggled off and on by ShowSaveHint each time a save starts.
        /// </summary>
        [SerializeField] private GameObject saveHint; // Hint: autosave is performed.
        [SerializeField] private Button changeDurationButton; // change from day to hour and second, and vice verse
        
        [Header("模块")] 
        [SerializeField] private UISelectorButtonGroup ecoBoxSelector;
        /// <summary>
        /// Shown only when an incoming message carries an IdleObject, otherwise hidden.
        /// </summary>
        [SerializeField] private UIIdleInfoPanel idleInfoPanel;
        
        /// <summary>
        /// Each trigger is force-hidden when Init runs after data loading.
        /// </summary>
        [SerializeField] private List<TooltipTrigger> tooltipTriggers;

        /// <summary>
        /// Active in the show and wallpaper layouts, inactive in the hidden layout.
        /// </summary>
        [SerializeField] private GameObject miscPanel;
        [SerializeField] private GameObject wallpaperBottomImage;
        #endregion

        #region RedDots

        [Header("红点")] 
        [SerializeField] private GameObject shopRedDot;
        [SerializeField] private GameObject mateBoxRedDot;
        [SerializeField] private GameObject archiveRedDot;

        #endregion

        #region Show or Hide

        /// <summary>
        /// The show and hide transforms give world positions that ShowBottomUI and HideBottomUI
        /// copy onto bottomImage and bottomHolder.
        /// </summary>
        [Header("位置")]
        public Transform infoLeftPosition;
        public Transform infoRightPosition;
        public Transform bottomImage;
        public Transform bottomHolder;
        public Transform bottomImageShowPos;
        public Transform bottomHolderShowPos;
        public Transform bottomImageHidePos;
        public Transform bottomHolderHidePos;
        public Transform bottomImageUpPos;
        public Transform bottomHolderUpPos;

        #endregion

        #region Button Animations

        [Header("按钮动画")]
        [SerializeField] private UIHudButtonHelper shopButtonHelper;
        [SerializeField] private UIHudButtonHelper storehouseButtonHelper;
        [SerializeField] private UIHudButtonHelper mateBoxButtonHelper;
        [SerializeField] private UIHudButtonHelper landscapeButtonHelper;
        [SerializeField] private UIHudButtonHelper archiveButtonHelper;
        [SerializeField] private UIHudButtonHelper weatherButtonHelper;
        [SerializeField] private UIHudButtonHelper tutorialButtonHelper;
        [SerializeField] private UIHudButtonHelper optionsButtonHelper;
        [SerializeField] private UIHudButtonHelper pomodoroButtonHelper;

        #endregion

        #region Transition Animations

        /// <summary>
        /// Activating a helper's GameObject plays it; transitionTime is when the panel swap happens
        /// and totalTime is when the transition counts as finished.
        /// </summary>
        [Header("切换动画")]
        [SerializeField] private UITransitionHelper shopShowAnimation;
        [SerializeField] private UITransitionHelper shopHideAnimation;
        [SerializeField] private UITransitionHelper storeShowAnimation;
        [SerializeField] private UITransitionHelper storeHideAnimation;
        [SerializeField] private UITransitionHelper mateBoxShowAnimation;
        [SerializeField] private UITransitionHelper mateBoxHideAnimation;
        [SerializeField] private UITransitionHelper landscapeShowAnimation;
        [SerializeField] private UITransitionHelper landscapeHideAnimation;
        [SerializeField] private UITransitionHelper archiveShowAnimation;
        [SerializeField] private UITransitionHelper archiveHideAnimation;
        [SerializeField] private UITransitionHelper optionsShowAnimation;
        [SerializeField] private UITransitionHelper optionsHideAnimation;

        #endregion

        #region Dynamic Data

        [Header("动态数据")]
        [SerializeField] private UIManager.UINames currentPanel;
        /// <summary>
        /// True from the start of an animated transition until its totalTime has elapsed; while
        /// true, OnOpenPanel and OnHidePanel ignore requests.
        /// </summary>
        [SerializeField] private bool isAnimating;
        /// <summary>
        /// True only after HideBottomUI; ShowBottomUI and WallpaperBottomUI clear it.
        /// </summary>
        public bool isHideUI;
        /// <summary>
        /// Unit for the income readout, cycled by changeDurationButton.
        /// </summary>
        public enum Duration
        {
            Day,Hour,Second
        }
        public Duration duration;

        /// <summary>
        /// Kept so OnDisable can stop the polling loop started in OnEnable.
        /// </summary>
        private Coroutine redDotCoroutine;

        #endregion

        #region Unity Message Handler

        /// <summary>
        /// Every listener added here has a matching RemoveListener in OnDisable with the same
        /// arguments. OnBoxChanged has two handlers, so a box change both rebuilds the selector and
        /// refreshes the idle panel.
        /// </summary>
        private void OnEnable()
        {
            shopButton.onClick.AddListener(OnShopButton);
            storehouseButton.onClick.AddListener(OnStorehouseButton);
            mateBoxButton.onClick.AddListener(OnMateBoxButton);
            landscapeButton.onClick.AddListener(OnLandscapeButton);
            archiveButton.onClick.AddListener(OnArchiveButton);
            weatherButton.onClick.AddListener(OnWeatherButton);
            tutorialButton.onClick.AddListener(OnTutorialButton);
            optionsButton.onClick.AddListener(OnOptionsButton);
            pomodoroButton.onClick.AddListener(OnPomodoroButton);
            
            sellButton.onClick.AddListener(OnSellButton);
            addOneHourButton.onClick.AddListener(OnAddOneHourButtonClick);

            ecoBoxSelector.onValueChanged.AddListener(OnEcoBoxSelectorValueChanged);
            changeDurationButton.onClick.AddListener(OnChangeDurationClicked);
            
            // Until this message arrives, Update returns early, so nothing data-driven is drawn
            // before loading completes.
            MessageDispatcher.AddListener("OnDataInitDone", Init, true);
            MessageDispatcher.AddListener("OnBoxChanged", InitEcoBoxSelector, true);
            MessageDispatcher.AddListener("OnBoxChanged", InitIdleInfoPanel, true);
            MessageDispatcher.AddListener("OnIdle2DSelected", InitIdleInfoPanel, true);
            MessageDispatcher.AddListener("OnLanguageChanged", InitEcoBoxSelector, true);
            MessageDispatcher.AddListener("OnSaveStart", ShowSaveHint, true);
            
            // A new polling coroutine starts on every enable; the handle replaces any earlier one.
            redDotCoroutine = StartCoroutine(UpdateRedDots());
        }

        /// <summary>
        /// Removal must mirror OnEnable exactly, or handlers on a disabled HUD would keep firing
        /// from MessageDispatcher.
        /// </summary>
        private void OnDisable()
        {
            shopButton.onClick.RemoveListener(OnShopButton);
            storehouseButton.onClick.RemoveListener(OnStorehouseButton);
            mateBoxButton.onClick.RemoveListener(OnMateBoxButton);
            landscapeButton.onClick.RemoveListener(OnLandscapeButton);
            archiveButton.onClick.RemoveListener(OnArchiveButton);
            weatherButton.onClick.RemoveListener(OnWeatherButton);
            tutorialButton.onClick.RemoveListener(OnTutorialButton);
            optionsButton.onClick.RemoveListener(OnOptionsButton);
            pomodoroButton.onClick.RemoveListener(OnPomodoroButton);
            
            sellButton.onClick.RemoveListener(OnSellButton);
            addOneHourButton.onClick.RemoveListener(OnAddOneHourButtonClick);
            
            ecoBoxSelector.onValueChanged.RemoveListener(OnEcoBoxSelectorValueChanged);
            changeDurationButton.onClick.RemoveListener(OnChangeDurationClicked);
            
            MessageDispatcher.RemoveListener("OnDataInitDone", Init, true);
            MessageDispatcher.RemoveListener("OnBoxChanged", InitEcoBoxSelector, true);
            MessageDispatcher.RemoveListener("OnBoxChanged", InitIdleInfoPanel, true);
            MessageDispatcher.RemoveListener("OnIdle2DSelected", InitIdleInfoPanel, true);
            MessageDispatcher.RemoveListener("OnLanguageChanged", InitEcoBoxSelector, true);
            MessageDispatcher.RemoveListener("OnSaveStart", ShowSaveHint, true);
            
            // Clearing the handle lets the next OnEnable start a fresh loop without stopping a
            // stale one.
            if (redDotCoroutine != null)
            {
                StopCoroutine(redDotCoroutine);
                redDotCoroutine = null;
            }
        }

        #endregion

        #region Info UI

        /// <summary>
        /// Resets the HUD to no open panel and clears isAnimating, so later clicks are not blocked
        /// by a flag left from before loading.
        /// </summary>
        private void Init(IMessage message)
        {
            currentPanel = UIManager.UINames.Hud;
            isAnimating = false;
            
            // The same message is passed on; if its Data is not an IdleObject, InitIdleInfoPanel
            // hides the idle panel.
            InitEcoBoxSelector(message);
            InitIdleInfoPanel(message);
            CloseTooltips();
        }

        /// <summary>
        /// Clears and refills the selector with one item per unlocked box. For example, three
        /// unlocked boxes give items 0, 1 and 2, each with the translated box name. A missing
        /// translation becomes an empty label.
        /// </summary>
        private void InitEcoBoxSelector(IMessage message)
        {
            ecoBoxSelector.gameObject.SetActive(false);
            ecoBoxSelector.selectorItems.Clear();
            for (int i = 0; i < DataManager.instance.unlockedBoxes.Count; i++)
            {
                var exhibitData = DataManager.instance.unlockedBoxes[i];
                var item = new SelectorItem(LocHelper.GetTranslation(exhibitData.boxName)??"",i);
                ecoBoxSelector.selectorItems.Add(item);
                
            }
            ecoBoxSelector.gameObject.SetActive(true);
            // Selects the item whose index matches DataManager.activeBoxIndex, keeping the
            // selector in step with the box shown.
            ecoBoxSelector.SetIndex(DataManager.instance.activeBoxIndex);
            
        }

        /// <summary>
        /// Used both for box changes and for idle selection messages. An 'as' cast yields null for
        /// missing or non-IdleObject data, which hides the panel.
        /// </summary>
        private void InitIdleInfoPanel(IMessage message)
        {
            var idle =message.Data as IdleObject;
            if (idle == null)
            {
                idleInfoPanel.gameObject.SetActive(false);
                return;
            }
            idleInfoPanel.gameObject.SetActive(true);
            idleInfoPanel.Init(idle);
        }
        

        #endregion

        // Update is called once per frame
        void Update()
        {
            // Both guards keep every Update step below from reading DataManager before it exists
            // and has loaded.
            if (DataManager.instance == null) return;
            if(!DataManager.instance.IsInitialized) return;
            
            UpdateMoney();
            UpdateIncome();
            UpdateCapacity();
            UpdateSellIcon();
            UpdateAddAnHourButton();
            UpdatePanelButtons();
            
            // Go to OptionPanel when player presses Esc
            if (Input.GetKeyDown(KeyCode.Escape) && !UIManager.instance.IsUpperUIActive() && !UITutorialMask.Instance.IsMaskActive() && !UIManager.instance.UIQuickTimeEvent.IsAnyQteActive() && !UIManager.instance.IsTitleActive() && !UIManager.instance.IsFadeActive())
            {
                OnOptionsButton();
            }

            // Evaluated every frame, so the effect follows multiplier changes without any message.
            doubleIncomeEffect.SetActive(DataManager.instance.incomeMultiplier > 1);

        }
        /// <summary>
        /// Prefixes the formatted total with a dollar sign; the formatter's flags differ from the
        /// income call only in the second argument.
        /// </summary>
        private void UpdateMoney()
        {
            double money = DataManager.instance.GetTotalMoney();
            moneyText.text = "$ " + NumberFormatter.NumberFormatSixDigitsSpecial(money, false, true, true);
        }

        /// <summary>
        /// Starts from the per-day figure and divides it for smaller units. For example, 86,400 per
        /// day shows as 3,600 per hour (÷24) and 1 per second (÷24÷3600). The unit suffix comes
        /// from localisation keys.
        /// </summary>
        private void UpdateIncome()
        {
            double income = DataManager.instance.GetIncomePerDay();
            if (duration == Duration.Day)
            {
                incomeText.text = "$ " + NumberFormatter.NumberFormatSixDigitsSpecial(income, true, true, true) +
                                  LocHelper.GetTranslation("UIHud_Day");
            }
            else if (duration == Duration.Hour)
            {
                incomeText.text = "$ " + NumberFormatter.NumberFormatSixDigitsSpecial(income / 24d, true, true, true) +
                                  LocHelper.GetTranslation("UIHud_Hour");
            }
            else if (duration == Duration.Second)
            {
                incomeText.text = "$ " + NumberFormatter.NumberFormatSixDigitsSpecial(income / 24d / 3600d, true, true, true) +
                                  LocHelper.GetTranslation("UIHud_Second");
            }
        }

        /// <summary>
        /// Uses the active box's current count and capacity field; for example, 7 items in a box of
        /// 20 shows "7/20".
        /// </summary>
        private void UpdateCapacity()
        {
            BoxData box = DataManager.instance.GetActiveBox();
            capacityText.text = box.GetCount() + "/" + box.capacity;
        }

        private void UpdateSellIcon()
        {
            sellIcon.SetActive(!CursorManager.instance.isSellMode);
        }

        /// <summary>
        /// Recomputed each frame, so the button hides as soon as the third use is counted or the
        /// landscape opens.
        /// </summary>
        private void UpdateAddAnHourButton()
        {
            addOneHourButton.gameObject.SetActive(DataManager.instance.cheatCount < 3 && DataManager.instance.completedTutorialStepIndex >= 16 && !UIManager.instance.IsLandscapeActive());
        }

        #region RedDot
        
        /// <summary>
        /// Polls the badge conditions once a second instead of every frame. Before data is ready it
        /// logs each second and sets nothing. The loop never exits by itself and ends only when
        /// OnDisable stops it.
        /// </summary>
        private IEnumerator UpdateRedDots()
        {
            while (true)
            {
                if (DataManager.instance != null && DataManager.instance.IsInitialized)
                {
                    shopRedDot.SetActive(DataManager.instance.newUnlockedInsectIndexList.Count > 0);
                    mateBoxRedDot.SetActive(DataManager.instance.mateBoxController.HasNewMessage());
                    archiveRedDot.SetActive(ArchiveManager.instance.AnyHasBeenRaisedDirty());
                }
                else
                {
                    Debug.Log("[UIHud] DataManager is not initialized yet.");
                }
                

                yield return new WaitForSeconds(1f);
            }
        }
        #endregion

        #region PanelButtonEffect

        /// <summary>
        /// Runs every frame, so buttons appear as soon as the relevant toolLevels entries become
        /// non-zero.
        /// </summary>
        private void UpdatePanelButtons()
        {
            // Display the lab when purchasing the Mate Box tool, otherwise, hide it
            if (DataManager.instance.toolLevels[10] == 0)
            {
                mateBoxButton.gameObject.SetActive(false);
            }
            else
            {
                mateBoxButton.gameObject.SetActive(true);
            }
            
            // Display the weather panel when purchasing the Market Survey or Environmental Monitoring tool, otherwise, hide it
            if (DataManager.instance.toolLevels[5] == 0 && DataManager.instance.toolLevels[6] == 0)
            {
                weatherButton.gameObject.SetActive(false);
            }
            else
            {
                weatherButton.gameObject.SetActive(true);
            }
        }
        #endregion

        #region Hide/Show UI
        /// <summary>
        /// Snaps both bottom elements to their show positions with no tween, then shows the misc
        /// panel without the wallpaper backdrop.
        /// </summary>
        public void ShowBottomUI()
        {
            isHideUI = false;
            bottomImage.position = bottomImageShowPos.position;
            bottomHolder.position = bottomHolderShowPos.position;
            
            miscPanel.SetActive(true);
            wallpaperBottomImage.SetActive(false);
        }

        /// <summary>
        /// Moves both bottom elements to their hide positions and turns off both the misc panel and
        /// the wallpaper backdrop.
        /// </summary>
        public void HideBottomUI()
        {
            isHideUI = true;
            bottomImage.position = bottomImageHidePos.position;
            bottomHolder.position = bottomHolderHidePos.position;

            miscPanel.SetActive(false);
            wallpaperBottomImage.SetActive(false);
        }
        
        /// <summary>
        /// Sets only the anchored y of both elements to the value from ComputePosition, leaving x
        /// unchanged, then shows the misc panel and the wallpaper backdrop.
        /// </summary>
        public void WallpaperBottomUI()
        {
            isHideUI = false;
            RectTransform bottomImageRect = bottomImage.GetComponent<RectTransform>();
            Vector2 imageAnchoredPosition = bottomImageRect.anchoredPosition;
            imageAnchoredPosition.y = ComputePosition();
            bottomImageRect.anchoredPosition = imageAnchoredPosition;
            
            RectTransform bottomHolderRect = bottomHolder.GetComponent<RectTransform>();
            Vector2 holderAnchoredPosition = bottomHolderRect.anchoredPosition;
            holderAnchoredPosition.y = ComputePosition();
            bottomHolderRect.anchoredPosition = holderAnchoredPosition;
            
            miscPanel.SetActive(true);
            wallpaperBottomImage.SetActive(true);
        }

        /// <summary>
        /// Measures the OS taskbar as the primary screen's full height minus its working-area
        /// height, converts it to canvas units by dividing by the Canvas scaleFactor, and clamps it
        /// to 0–80. For example, 1080 − 1040 = 40 pixels at scale 2 gives 20. The scale is floored
        /// at 0.01, and 1 is used when no Canvas is on this object.
        /// </summary>
        private float ComputePosition()
        {
            int screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            int screenWorkingHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;

            // compute canvas scale
            var canvas = GetComponent<Canvas> ();
            float scale;
            if (canvas != null) {
                scale=canvas.scaleFactor ;

                if (scale < 0.01f) {
                    scale = 0.01f;
                }
            } else {
                scale=1f;
            }

            float taskBarHeight = screenHeight - screenWorkingHeight;
            taskBarHeight /= scale;

            return Mathf.Clamp(taskBarHeight, 0f, 80f); 
        }
        #endregion
        
        /// <summary>
        /// Clicks during a transition are dropped, not queued. Opening Landscape first stops
        /// interval autosave and saves it synchronously, before the transition starts.
        /// </summary>
        private void OnOpenPanel(UIManager.UINames panelName)
        {
            if(isAnimating) return;
            // Attention !!!
            // Save file and stop auto save when player opens landscape panel
            if (panelName == UIManager.UINames.Landscape)
            {
                SaveManager.instance.StopAutoSaveOnInterval();
                SaveManager.instance.SaveLandscapeManager("SaveFile.es3");
            }
            
            StartCoroutine(OpenPanel(panelName));
        }
        
        /// <summary>
        /// Public entry point for closing a panel with its hide transition; it is ignored while
        /// another transition runs.
        /// </summary>
        public void OnHidePanel(UIManager.UINames panelName)
        {
            if (isAnimating) {
                return;
            }

            StartCoroutine(HidePanel(panelName));
        }
        
        /// <summary>
        /// Closes immediately without checking or setting isAnimating. It sends the same close
        /// messages as HidePanel, then resets the highlights to Hud.
        /// </summary>
        public void OnHidePanelNoAnimation(UIManager.UINames panelName)
        {
            if (panelName != UIManager.UINames.Landscape)
            {
                SFXManager.Main.Play(RM.instance.closeWindowSfx);
            }

            UIManager.instance.HidePanel(panelName);
            if(panelName == UIManager.UINames.Shop)
            {
                MessageDispatcher.SendMessage("OnShopClose");
            }
            if(panelName == UIManager.UINames.MateBox)
            {
                MessageDispatcher.SendMessage("OnMateBoxClose");
            }
            if(panelName == UIManager.UINames.Landscape)
            {
                MessageDispatcher.SendMessage("OnUILandscapeClose");
            }
            if(panelName == UIManager.UINames.Options)
            {
                MessageDispatcher.SendMessage("OnUIOptionClose");
            }

            ChangeCurrentPanel();
        }
        #region Panel
        /// <summary>
        /// Each panel button only forwards its panel name to OnOpenPanel; the isAnimating check and
        /// Landscape saving happen there.
        /// </summary>
        private void OnShopButton()
        {
            OnOpenPanel(UIManager.UINames.Shop);
        }

        private void OnStorehouseButton()
        {
            OnOpenPanel(UIManager.UINames.Storehouse);
        }

        private void OnMateBoxButton()
        {
            OnOpenPanel(UIManager.UINames.MateBox);
        }

        private void OnLandscapeButton()
        {
            OnOpenPanel(UIManager.UINames.Landscape);
        }

        private void OnArchiveButton()
        {
            OnOpenPanel(UIManager.UINames.Archive);
        }

        private void OnWeatherButton()
        {
            OnOpenPanel(UIManager.UINames.Weather);
        }
        
        private void OnTutorialButton()
        {
            OnOpenPanel(UIManager.UINames.Tutorial);
        }
        
        private void OnOptionsButton()
        {
            OnOpenPanel(UIManager.UINames.Options);
        }
        
        private void OnPomodoroButton()
        {
            OnOpenPanel(UIManager.UINames.Pomodoro);
        }

        #endregion

        /// <summary>
        /// Toggles sell mode; UpdateSellIcon shows the result on the next frame.
        /// </summary>
        private void OnSellButton()
        {
            CursorManager.instance.ToggleSellMode();
        }

        /// <summary>
        /// Broadcasts OnLoadDone with 3600 as a long payload, then counts one cheat use toward the
        /// limit checked in UpdateAddAnHourButton.
        /// </summary>
        private void OnAddOneHourButtonClick()
        {
            MessageDispatcher.SendMessageData("OnLoadDone", 3600L);
            DataManager.instance.AddCheatCount();
        }
        
        /// <summary>
        /// The index is the selector item's value, which InitEcoBoxSelector set to the box's
        /// position in unlockedBoxes; any special cursor mode is also cancelled.
        /// </summary>
        private void OnEcoBoxSelectorValueChanged(int index)
        {
            DataManager.instance.ChangeActiveBox(index);
            CursorManager.instance.DisableSpecialCursorMode();
        }

        #region Panel Animation

        /// <summary>
        /// Plays the open sound except for Landscape and MateBox, cancels special cursor modes, and
        /// highlights the button before anything is shown. Without an animation the panel appears
        /// at once and isAnimating is left alone. With one, for example transitionTime 0.3 and
        /// totalTime 0.8, the panel appears at 0.3s and isAnimating clears at 0.8s.
        /// </summary>
        private IEnumerator OpenPanel(UIManager.UINames panelName)
        {
            if (panelName != UIManager.UINames.Landscape && panelName!=UIManager.UINames.MateBox)
            {
                SFXManager.Main.Play(RM.instance.openWindowSfx);
            }
            CursorManager.instance.DisableSpecialCursorMode();
            ChangeCurrentPanel(panelName);

            UITransitionHelper showAnimation = GetShowAnimation(panelName);
            if (showAnimation == null)
            {
                UIManager.instance.ShowPanel(panelName);
                MessageDispatcher.SendMessage("OnUIPanelShow");
                if(panelName == UIManager.UINames.Landscape) MessageDispatcher.SendMessage("OnUILandscapeShow");
                yield break;
            }
            
            isAnimating = true;
            // Enabling the helper object starts its animation; AreAllShowAnimationsClosed later
            // reads this object's activeSelf.
            showAnimation.gameObject.SetActive(true);
            yield return new WaitForSeconds(showAnimation.transitionTime);
            UIManager.instance.ShowPanel(panelName);
            MessageDispatcher.SendMessage("OnUIPanelShow");
            if(panelName == UIManager.UINames.Landscape) MessageDispatcher.SendMessage("OnUILandscapeShow");
            yield return new WaitForSeconds(showAnimation.totalTime - showAnimation.transitionTime);
            
            isAnimating = false;
        }

        /// <summary>
        /// Mirrors OpenPanel for closing. In the animated path, isAnimating clears and the
        /// highlight returns to Hud only after totalTime, after the close messages have been sent.
        /// </summary>
        private IEnumerator HidePanel(UIManager.UINames panelName)
        {
            if (panelName != UIManager.UINames.Landscape)
            {
                SFXManager.Main.Play(RM.instance.closeWindowSfx);
            }
            UITransitionHelper hideAnimation = GetHideAnimation(panelName);

            if (hideAnimation == null)
            {
                UIManager.instance.HidePanel(panelName);
                if(panelName == UIManager.UINames.Shop)
                {
                    MessageDispatcher.SendMessage("OnShopClose");
                }
                if(panelName == UIManager.UINames.MateBox)
                {
                    MessageDispatcher.SendMessage("OnMateBoxClose");
                }
                if(panelName == UIManager.UINames.Landscape)
                {
                    MessageDispatcher.SendMessage("OnUILandscapeClose");
                }
                if(panelName == UIManager.UINames.Options)
                {
                    MessageDispatcher.SendMessage("OnUIOptionClose");
                }
                ChangeCurrentPanel();
                yield break;
            }
            
            isAnimating = true;
            hideAnimation.gameObject.SetActive(true);
            yield return new WaitForSeconds(hideAnimation.transitionTime);
            UIManager.instance.HidePanel(panelName);
            if(panelName == UIManager.UINames.Shop)
            {
                MessageDispatcher.SendMessage("OnShopClose");
            }
            if(panelName == UIManager.UINames.MateBox)
            {
                MessageDispatcher.SendMessage("OnMateBoxClose");
            }
            if(panelName == UIManager.UINames.Landscape)
            {
                MessageDispatcher.SendMessage("OnUILandscapeClose");
            }
            if(panelName == UIManager.UINames.Options)
            {
                MessageDispatcher.SendMessage("OnUIOptionClose");
            }
            yield return new WaitForSeconds(hideAnimation.totalTime - hideAnimation.transitionTime);
            isAnimating = false;
            ChangeCurrentPanel();
        }

        /// <summary>
        /// Weather, Tutorial, Pomodoro and any other panel fall to default and return null, so they
        /// open instantly.
        /// </summary>
        private UITransitionHelper GetShowAnimation(UIManager.UINames panelName)
        {
            switch (panelName)
            {
                case UIManager.UINames.Shop: return shopShowAnimation;
                case UIManager.UINames.Storehouse: return storeShowAnimation;
                case UIManager.UINames.MateBox: return mateBoxShowAnimation;
                case UIManager.UINames.Landscape: return landscapeShowAnimation;
                case UIManager.UINames.Archive: return archiveShowAnimation;
                case UIManager.UINames.Options: return optionsShowAnimation;
                default: return null;
            }
        }
        
        private UITransitionHelper GetHideAnimation(UIManager.UINames panelName)
        {
            switch (panelName)
            {
                case UIManager.UINames.Shop: return shopHideAnimation;
                case UIManager.UINames.Storehouse: return storeHideAnimation;
                // MateBox has a show animation but no hide one, so it always closes through the
                // instant path.
                case UIManager.UINames.MateBox: return null;
                case UIManager.UINames.Landscape: return landscapeHideAnimation;
                case UIManager.UINames.Archive: return archiveHideAnimation;
                case UIManager.UINames.Options: return optionsHideAnimation;
                default: return null;
            }
        }

        /// <summary>
        /// Forces every listed tooltip closed so none stays on screen after data initialisation.
        /// </summary>
        private void CloseTooltips()
        {
            foreach (TooltipTrigger trigger in tooltipTriggers)
            {
                trigger.ForceHideTooltip();
            }
        }

        /// <summary>
        /// Records the panel and highlights only its button; with the default Hud, every button is
        /// deselected.
        /// </summary>
        private void ChangeCurrentPanel(UIManager.UINames panelName = UIManager.UINames.Hud)
        {
            currentPanel = panelName;
            
            shopButtonHelper.SetSelected(panelName == UIManager.UINames.Shop);
            storehouseButtonHelper.SetSelected(panelName == UIManager.UINames.Storehouse);
            mateBoxButtonHelper.SetSelected(panelName == UIManager.UINames.MateBox);
            landscapeButtonHelper.SetSelected(panelName == UIManager.UINames.Landscape);
            archiveButtonHelper.SetSelected(panelName== UIManager.UINames.Archive);
            weatherButtonHelper.SetSelected(panelName == UIManager.UINames.Weather);
            tutorialButtonHelper.SetSelected(panelName == UIManager.UINames.Tutorial);
            optionsButtonHelper.SetSelected(panelName == UIManager.UINames.Options);
            pomodoroButtonHelper.SetSelected(panelName == UIManager.UINames.Pomodoro);
        }

        /// <summary>
        /// Lets other code check whether a HUD transition is running before acting.
        /// </summary>
        public bool GetIsAnimating() {
            return isAnimating;
        }

        public UIIdleInfoPanel GetIdleInfoPanel()
        {
            return idleInfoPanel;
        }
        #endregion
        
        #region Save Hint
        /// <summary>
        /// Turning the hint off and then on fires its disable and enable callbacks again, so a hint
        /// that is already showing restarts for each new save.
        /// </summary>
        private void ShowSaveHint(IMessage message)
        {
            saveHint.SetActive(false);
            saveHint.SetActive(true);
        }
        #endregion

        #region redDots
        /// <summary>
        /// Reports the badge as last set by the polling loop, so it can lag the data by up to a
        /// second.
        /// </summary>
        public bool GetShopRedDotActive()
        {
            return shopRedDot.activeSelf;
        }
        #endregion

        #region ChangeDuration

        /// <summary>
        /// Cycles Day → Hour → Second → Day; UpdateIncome uses the new unit on the next frame.
        /// </summary>
        private void OnChangeDurationClicked()
        {
            if (duration == Duration.Day)
            {
                duration = Duration.Hour;
            }
            else if (duration == Duration.Hour)
            {
                duration = Duration.Second;
            }
            else if (duration == Duration.Second)
            {
                duration = Duration.Day;
            }
        }
        

        #endregion

        /// <summary>
        /// True when none of the six show-transition objects is active; hide transitions and panels
        /// without a show helper are not considered.
        /// </summary>
        public bool AreAllShowAnimationsClosed()
        {
            return !shopShowAnimation.gameObject.activeSelf && !storeShowAnimation.gameObject.activeSelf
                && !mateBoxShowAnimation.gameObject.activeSelf && !landscapeShowAnimation.gameObject.activeSelf && !archiveShowAnimation.gameObject.activeSelf
                && !optionsShowAnimation.gameObject.activeSelf;
        }
    }
}
