/*
 * Keeps one scene-wide UIManager reachable through the static instance field, and holds
 * Inspector-assigned references to the UI panel components. Awake registers the singleton and logs
 * an error for each reference left empty. ShowPanel and HidePanel map a UINames value to one of
 * the ten panels named in the enum and switch that panel's GameObject on or off. The Is...Active
 * queries read each GameObject's own active flag. Panels are controlled purely by GameObject
 * activation, and this class keeps no other record of which panel is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 负责管理UI界面
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Panel references are plain public fields filled in the Inspector. Nothing in this class
        /// looks them up at runtime, so an empty slot stays null.
        /// </summary>
        [Header("主界面")]
        public UIHud UIHud;

        /// <summary>
        /// These nine function panels are exactly the set that IsUpperUIActive checks.
        /// </summary>
        [Header("功能界面")]
        public UIShop UIShop;
        public UIStorehouse UIStorehouse;
        public UIMateBox UIMateBox;
        public UILandscape UILandscape;
        public UIArchive UIArchive;
        public UIWeather UIWeather;
        public UITutorial UITutorial;
        public UIOptions UIOptions;
        public UIPomodoro UIPomodoro;

        /// <summary>
        /// The quick time event, modal, popup, hint, title and fade components have no UINames
        /// entry, so ShowPanel and HidePanel cannot toggle them. Only UITitle and UIFade have an
        /// activity query.
        /// </summary>
        [Header("其他")] 
        public UIQuickTimeEvent UIQuickTimeEvent;

        public UIModalPanel UIModalPanel;
        public UIPopupPanel UIPopupPanel;
        public UIHint UIHint;
        public UITitle UITitle;
        public UIFade UIFade;
        
        /// <summary>
        /// Set by the first UIManager whose Awake runs; later copies leave it unchanged.
        /// </summary>
        public static UIManager instance;
        
        /// <summary>
        /// 注册单例
        /// </summary>
        private void Awake()
        {
            // The first instance to wake claims the singleton slot. A second UIManager destroys
            // its whole GameObject, not just this component.
            if (instance == null)
            {
                instance = this;
            } 
            else if (instance != this)
            {
                // Destroy is deferred until the end of the frame, so the duplicate still runs
                // through the reference checks below.
                Destroy(gameObject);
            }
            
            // Missing references are only logged here. Any later call that reaches an unassigned
            // panel fails with a null reference at that point.
            if (UIHud == null)
            {
                Debug.LogError("UIHud not found");
            }
            if (UIShop == null)
            {
                Debug.LogError("UIShop not found");
            }
            if (UIStorehouse == null)
            {
                Debug.LogError("UIStorehouse not found");
            }
            if (UIMateBox == null)
            {
                Debug.LogError("UIMateBox not found");
            }
            if (UILandscape == null)
            {
                Debug.LogError("UILandscape not found");
            }
            if (UIArchive == null)
            {
                Debug.LogError("UIArchive not found");
            }
            if (UIWeather == null)
            {
                Debug.LogError("UIWeather not found");
            }
            if (UITutorial == null)
            {
                Debug.LogError("UITutorial not found");
            }
            if (UIOptions == null)
            {
                Debug.LogError("UIOptions not found");
            }
            if (UIPomodoro == null)
            {
                Debug.LogError("UIPomodoro not found");
            }
            if (UIQuickTimeEvent == null)
            {
                Debug.LogError("UIQuickTimeEvent not found");
            }
            if (UIModalPanel == null)
            {
                Debug.LogError("UIModalPanel not found");
            }
            if (UIPopupPanel == null)
            {
                Debug.LogError("UIPopupPanel not found");
            }
            if (UIHint == null)
            {
                Debug.LogError("UIHint not found");
            }
            if (UITitle == null)
            {
                Debug.LogError("UITitle not found");
            }
            if (UIFade == null)
            {
                Debug.LogError("UIFade not found");
            }
        }
        
        /// <summary>
        /// 显示界面
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void ShowPanel(UINames panelName)
        {
            // Each case only activates the GameObject, and a panel that is already active stays as
            // it is. Activation is what lets that panel's own enable callbacks run. The default
            // branch is reached only by values outside the ten named members, such as an
            // out-of-range integer cast to UINames.
            switch (panelName)
            {
                case UINames.Hud:
                    UIHud.gameObject.SetActive(true);
                    break;
                case UINames.Shop:
                    UIShop.gameObject.SetActive(true);
                    break;
                case UINames.Storehouse:
                    UIStorehouse.gameObject.SetActive(true);
                    break;
                case UINames.MateBox:
                    UIMateBox.gameObject.SetActive(true);
                    break;
                case UINames.Landscape:
                    UILandscape.gameObject.SetActive(true);
                    break;
                case UINames.Archive:
                    UIArchive.gameObject.SetActive(true);
                    break;
                case UINames.Weather:
                    UIWeather.gameObject.SetActive(true);
                    break;
                case UINames.Tutorial:
                    UITutorial.gameObject.SetActive(true);
                    break;
                case UINames.Options:
                    UIOptions.gameObject.SetActive(true);
                    break;
                case UINames.Pomodoro:
                    UIPomodoro.gameObject.SetActive(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(panelName), panelName, null);
            }
        }
        
        /// <summary>
        /// 隐藏界面
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void HidePanel(UINames panelName)
        {
            // Mirrors ShowPanel with SetActive(false). Hiding an already hidden panel changes
            // nothing, and the Hud can be hidden through this same path.
            switch (panelName)
            {
                case UINames.Hud:
                    UIHud.gameObject.SetActive(false);
                    break;
                case UINames.Shop:
                    UIShop.gameObject.SetActive(false);
                    break;
                case UINames.Storehouse:
                    UIStorehouse.gameObject.SetActive(false);
                    break;
                case UINames.MateBox:
                    UIMateBox.gameObject.SetActive(false);
                    break;
                case UINames.Landscape:
                    UILandscape.gameObject.SetActive(false);
                    break;
                case UINames.Archive:
                    UIArchive.gameObject.SetActive(false);
                    break;
                case UINames.Weather:
                    UIWeather.gameObject.SetActive(false);
                    break;
                case UINames.Tutorial:
                    UITutorial.gameObject.SetActive(false);
                    break;
                case UINames.Options:
                    UIOptions.gameObject.SetActive(false);
                    break;
                case UINames.Pomodoro:
                    UIPomodoro.gameObject.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(panelName), panelName, null);
            }
        }

        #region 是否激活
        
        /// <summary>
        /// 是否有激活的上层UI
        /// </summary>
        public bool IsUpperUIActive()
        {
            // Leaves out the Hud and the components under the other header, so an active Hud on
            // its own yields false. activeSelf reflects each GameObject's own flag, so a panel
            // switched on under an inactive parent still counts as active. The || chain stops at
            // the first active panel.
            return UIShop.gameObject.activeSelf || UIStorehouse.gameObject.activeSelf || 
                   UIMateBox.gameObject.activeSelf || UILandscape.gameObject.activeSelf || 
                   UIArchive.gameObject.activeSelf || UIWeather.gameObject.activeSelf || 
                   UITutorial.gameObject.activeSelf || UIOptions.gameObject.activeSelf || 
                   UIPomodoro.gameObject.activeSelf;
        }

        /// <summary>
        /// UIShop是否激活
        /// </summary>
        public bool IsShopActive()
        {
            // Each query in this region reads one GameObject's own activeSelf flag, using the same
            // rule as IsUpperUIActive.
            return UIShop.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UIStorehouse是否激活
        /// </summary>
        public bool IsStorehouseActive()
        {
            return UIStorehouse.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UIMateBox是否激活
        /// </summary>
        public bool IsMateBoxActive()
        {
            return UIMateBox.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UILandscape是否激活
        /// </summary>
        public bool IsLandscapeActive()
        {
            return UILandscape.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UIArchive是否激活
        /// </summary>
        public bool IsArchiveActive()
        {
            return UIArchive.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UIWeather是否激活
        /// </summary>
        public bool IsWeatherActive()
        {
            return UIWeather.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UITutorial是否激活
        /// </summary>
        public bool IsTutorialActive()
        {
            return UITutorial.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UIOptions是否激活
        /// </summary>
        public bool IsOptionsActive()
        {
            return UIOptions.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UIPomodoro是否激活
        /// </summary>
        public bool IsPomodoroActive()
        {
            return UIPomodoro.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UITitle是否激活
        /// </summary>
        public bool IsTitleActive()
        {
            // UITitle and UIFade are not in UINames, so this class can only read their state, not
            // toggle it.
            return UITitle.gameObject.activeSelf;
        }
        
        /// <summary>
        /// UIFade是否激活
        /// </summary>
        public bool IsFadeActive()
        {
            return UIFade.gameObject.activeSelf;
        }

        #endregion
        
        /// <summary>
        /// 界面枚举名称
        /// </summary>
        public enum UINames
        {
            /// <summary>
            /// Members take the default values 0 through 9 in this order, which makes Hud the
            /// default UINames value. Adding a member needs matching cases in ShowPanel and
            /// HidePanel, or those methods throw for it.
            /// </summary>
            Hud,
            Shop,
            Storehouse,
            MateBox,
            Landscape,
            Archive,
            Weather,
            Tutorial,
            Options,
            Pomodoro
        }
    }
}
