/*
 * Runs a shop screen with tabbed panels for idle creatures, landscape objects, tools and cards.
 * Each list is rebuilt by reusing a fixed pool of child objects under a holder transform. OnEnable
 * wires button and message handlers, then calls Init only when the data manager exists and is
 * initialized; otherwise it deactivates its own GameObject. Update polls every frame for the
 * Escape key, countdown and cost text, red dots, and selection highlights, reading the fields
 * _currentPanelIndex and _creatureType. The filter and sort buttons change _creatureType or
 * _isAscending and then call InitIdleItems, which reads both fields. The card unpack and select
 * panels replace the shop panels while they are open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UIShop : MonoBehaviour
    {
        [Header("面板")]
        [SerializeField] private Transform idleItemHolder;
        [SerializeField] private Transform landscapeItemHolder;
        [SerializeField] private Transform toolItemHolder;

        [Header("主按钮")]
        [SerializeField] private Button idlePanelButton;
        [SerializeField] private Button landscapePanelButton;
        [SerializeField] private Button toolPanelButton;
        [SerializeField] private Button cardPanelButton;
        [SerializeField] private Button switchToStorehouseButton;

        [Header("生物面板")]
        [SerializeField] private Button sortButton;
        [SerializeField] private GameObject ascendingIcon;
        [SerializeField] private GameObject descendingIcon;
        [SerializeField] private Button allIdleButton;
        [SerializeField] private Button landIdleButton;
        [SerializeField] private Button treeIdleButton;
        [SerializeField] private Button airIdleButton;
        [SerializeField] private Button waterIdleButton;
        [SerializeField] private Button underwaterIdleButton;
        
        [Header("造景物面板")]
        [SerializeField] private Button refreshButton;
        [SerializeField] private TextMeshProUGUI refreshCostText;
        [SerializeField] private TextMeshProUGUI countdownText;
        [SerializeField] private Button buyAllLandscapeButton;
        
        [Header("红点")]
        [SerializeField] private GameObject idleRedDot;
        [SerializeField] private GameObject allIdleRedDot;
        [SerializeField] private GameObject landIdleRedDot;
        [SerializeField] private GameObject treeIdleRedDot;
        [SerializeField] private GameObject airIdleRedDot;
        [SerializeField] private GameObject waterIdleRedDot;
        [SerializeField] private GameObject bottomIdleRedDot;
        [SerializeField] private GameObject shopRedDot;
        
        [Header("选中提示")]
        [SerializeField] private List<GameObject> panelSelectedGOs;
        [SerializeField] private List<GameObject> creatureTypeSelectedGOs;
        
        [Header("左下切换")]
        [SerializeField] private GameObject switchBgGameObject;
        [SerializeField] private GameObject switchGameObject;
        
        [Header("面板（开关控制）")]
        [SerializeField] private List<GameObject> shopPanels;
        [SerializeField] private GameObject cardUnpackPanel;
        [SerializeField] private GameObject cardSelectPanel;
        [SerializeField] private UICardUnpack cardUnpackPanelScript;
        [SerializeField] private UICardSelect cardSelectPanelScript;
        
        /// <summary>
        /// Current filter for the idle list; All means no filtering. Its value also picks which
        /// creatureTypeSelectedGOs entry is highlighted, and Init resets it to All.
        /// </summary>
        private CreatureType _creatureType = CreatureType.All;
        /// <summary>
        /// Sort direction of the idle list by id. Init resets it to true, so each reopen starts
        /// ascending.
        /// </summary>
        private bool _isAscending = true;
        /// <summary>
        /// Tab index from 0 to 3, set by the four panel buttons. Here it only drives the
        /// panelSelectedGOs highlights. Init does not reset it, so a reopened shop keeps the last
        /// highlighted tab.
        /// </summary>
        private int _currentPanelIndex;

        /// <summary>
        /// Every AddListener here has a matching RemoveListener in OnDisable with the same
        /// arguments, so each enable and disable cycle leaves at most one subscription per handler.
        /// </summary>
        private void OnEnable()
        {
            MessageDispatcher.AddListener("OnLandscapeRefreshed", OnInitLandscapeItems, true);
            idlePanelButton.onClick.AddListener(OnIdlePanelButtonClicked);
            landscapePanelButton.onClick.AddListener(OnLandscapePanelButtonClicked);
            toolPanelButton.onClick.AddListener(OnToolPanelButtonClicked);
            cardPanelButton.onClick.AddListener(OnCardPanelButtonClicked);
            switchToStorehouseButton.onClick.AddListener(OnSwitchToStorehouse);
            sortButton.onClick.AddListener(OnSortButtonClicked);
            refreshButton.onClick.AddListener(OnRefreshLandscapeButton);
            buyAllLandscapeButton.onClick.AddListener(OnBuyAllLandscapeButtonClicked);
            allIdleButton.onClick.AddListener(OnAllIdleButtonClicked);
            landIdleButton.onClick.AddListener(OnLandIdleButtonClicked);
            treeIdleButton.onClick.AddListener(OnTreeIdleButtonClicked);
            airIdleButton.onClick.AddListener(OnAirIdleButtonClicked);
            waterIdleButton.onClick.AddListener(OnWaterIdleButtonClicked);
            underwaterIdleButton.onClick.AddListener(OnUnderwaterIdleButtonClicked);

            // If data is not ready, the shop switches itself off instead of building lists from
            // missing data. Deactivating here also runs OnDisable, which unhooks the handlers just
            // added.
            if (DataManager.instance != null && DataManager.instance.IsInitialized)
            {
                Init();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("OnLandscapeRefreshed", OnInitLandscapeItems, true);
            idlePanelButton.onClick.RemoveListener(OnIdlePanelButtonClicked);
            landscapePanelButton.onClick.RemoveListener(OnLandscapePanelButtonClicked);
            toolPanelButton.onClick.RemoveListener(OnToolPanelButtonClicked);
            cardPanelButton.onClick.RemoveListener(OnCardPanelButtonClicked);
            switchToStorehouseButton.onClick.RemoveListener(OnSwitchToStorehouse);
            sortButton.onClick.RemoveListener(OnSortButtonClicked);
            refreshButton.onClick.RemoveListener(OnRefreshLandscapeButton);
            buyAllLandscapeButton.onClick.RemoveListener(OnBuyAllLandscapeButtonClicked);
            allIdleButton.onClick.RemoveListener(OnAllIdleButtonClicked);
            landIdleButton.onClick.RemoveListener(OnLandIdleButtonClicked);
            treeIdleButton.onClick.RemoveListener(OnTreeIdleButtonClicked);
            airIdleButton.onClick.RemoveListener(OnAirIdleButtonClicked);
            waterIdleButton.onClick.RemoveListener(OnWaterIdleButtonClicked);
            underwaterIdleButton.onClick.RemoveListener(OnUnderwaterIdleButtonClicked);
        }

        /// <summary>
        /// The text, red dots and highlights are recomputed every frame rather than on events.
        /// Button handlers that only change a field, such as the tab buttons, therefore show their
        /// effect on the next frame.
        /// </summary>
        private void Update()
        {
            CheckKeyDown();
            UpdateLandscapeText();
            UpdateRedDots();
            UpdateSelectedGOs();
        }
        
        private void CheckKeyDown()
        {
            // Escape is ignored while the tutorial mask reports active.
            if (Input.GetKeyDown(KeyCode.Escape) && !UITutorialMask.Instance.IsMaskActive())
            {
                OnClose();
            }
        }
        
        private void UpdateLandscapeText()
        {
            if (DataManager.instance != null && DataManager.instance.IsInitialized)
            {
                // The remaining time is treated as whole seconds and shown as minutes:seconds. For
                // example, 125 gives 125/60 = 2 and 125%60 = 5, shown as "02:05". D2 is only a
                // minimum width, so 6000 gives "100:00".
                int refreshTimeLeft = DataManager.instance.GetLandscapeRefreshTimeLeft();
                if (refreshTimeLeft > 0)
                {
                    countdownText.text = LocHelper.GetTranslation("UIShop_Remain") + " " +
                                         $"{refreshTimeLeft / 60:D2}" + ":" + $"{refreshTimeLeft % 60:D2}";
                }
                else
                {
                    // Zero or negative time left always shows 00:00 rather than a negative value.
                    countdownText.text = LocHelper.GetTranslation("UIShop_Remain") + " " + "00:00";
                }
                var cost = DataManager.instance.GetLandscapeRefreshCost();
                // The label is built as the translated text, a newline, a "$ " prefix, and then
                // the cost formatted by NumberFormatter.
                refreshCostText.text = LocHelper.GetTranslation("UIShop_Update") +
                                       "\n" +
                                       "$ " +
                                       NumberFormatter.NumberFormatThreeDigits(cost, false, true, true);
            }
        }

        private void UpdateRedDots()
        {
            var newUnlockedIds = DataManager.instance.newUnlockedInsectIndexList;
            // When the list is null, an error is logged on every frame and all dots keep whatever
            // state they last had.
            if (newUnlockedIds == null)
            {
                Debug.LogError("[UIShop] newUnlockedInsectIndexList is null");
                return;
            }
            // The top-level idle dot and the All dot both light up whenever any new unlocked index
            // exists. Each per-type dot is decided by IdleDatabase from its CreatureType and the
            // same list; the underwater button's dot is bottomIdleRedDot with 底栖.
            idleRedDot.SetActive(newUnlockedIds.Count > 0);
            allIdleRedDot.SetActive(newUnlockedIds.Count > 0);
            landIdleRedDot.SetActive(IdleDatabase.instance.HasCertainSellableIdleObjects(CreatureType.陆行, newUnlockedIds));
            treeIdleRedDot.SetActive(IdleDatabase.instance.HasCertainSellableIdleObjects(CreatureType.树栖, newUnlockedIds));
            airIdleRedDot.SetActive(IdleDatabase.instance.HasCertainSellableIdleObjects(CreatureType.飞行, newUnlockedIds));
            waterIdleRedDot.SetActive(IdleDatabase.instance.HasCertainSellableIdleObjects(CreatureType.游动, newUnlockedIds));
            bottomIdleRedDot.SetActive(IdleDatabase.instance.HasCertainSellableIdleObjects(CreatureType.底栖, newUnlockedIds));
            // The shop dot mirrors the HUD's own shop red-dot state.
            shopRedDot.SetActive(UIManager.instance.UIHud.GetShopRedDotActive());
        }

        private void UpdateSelectedGOs()
        {
            // Exactly the entry whose position equals _currentPanelIndex is active, so
            // panelSelectedGOs must be ordered idle, landscape, tool, card to match the tab
            // handlers.
            for (int i = 0; i < panelSelectedGOs.Count; i++)
            {
                panelSelectedGOs[i].SetActive(i == _currentPanelIndex);
            }
            
            // The switch maps the filter to a highlight position. For example, 飞行 gives 3, so only
            // the fourth entry lights up. An unmapped value leaves -1, which turns every highlight
            // off after logging.
            int index = -1;
            switch (_creatureType)
            {
                case CreatureType.All:
                    index = 0;
                    break;
                case CreatureType.陆行:
                    index = 1;
                    break;
                case CreatureType.树栖:
                    index = 2;
                    break;
                case CreatureType.飞行:
                    index = 3;
                    break;
                case CreatureType.游动:
                    index = 4;
                    break;
                case CreatureType.底栖:
                    index = 5;
                    break;
                default:
                    Debug.LogError("Invalid CreatureType");
                    break;
            }
            for (int i = 0; i < creatureTypeSelectedGOs.Count; i++)
            {
                creatureTypeSelectedGOs[i].SetActive(i == index);
            }
        }
        
        /// <summary>
        /// Restores the default layout: all shop panels on, both card panels off, and the filter
        /// and sort reset before the three lists are rebuilt. Because it runs from OnEnable,
        /// reopening also undoes any card panel left open.
        /// </summary>
        private void Init()
        {
            foreach (var shopPanel in shopPanels)
            {
                shopPanel.SetActive(true);
            }
            cardUnpackPanel.SetActive(false);
            cardSelectPanel.SetActive(false);
            _creatureType = CreatureType.All;
            _isAscending = true;
            InitIdleItems();
            InitLandscapeItems();
            InitToolItems();
            // The card tab is visible only when ArchiveManager reports all archives completed.
            cardPanelButton.gameObject.SetActive(ArchiveManager.instance.IsAllArchiveCompleted());
            // The storehouse switch stays hidden until tutorial step 12 is completed. A value of
            // 11 hides it; 12 or more shows it.
            if (DataManager.instance.completedTutorialStepIndex < 12)
            {
                switchGameObject.SetActive(false);
                switchBgGameObject.SetActive(false);
            }
            else
            {
                switchGameObject.SetActive(true);
                switchBgGameObject.SetActive(true);
            }
        }

        public void InitIdleItems()
        {
            // Every pooled child is hidden first, so entries left over from a longer previous list
            // do not stay visible.
            foreach (Transform child in idleItemHolder)
            {
                child.gameObject.SetActive(false);
            }
            var idleObjects = DataManager.instance.GetShopIdleObjects();
            // The filter compares the creature type of each item's adult idle object, looked up by
            // adultIdleID, with the current filter.
            if (_creatureType != CreatureType.All)
            {
                //按生物生态类型筛选
                idleObjects =
                    idleObjects.Where(x => IdleDatabase.instance.GetIdleObjectById(x.adultIdleID).creatureType ==
                                           _creatureType).ToList();
            }
            //按ID排序
            if (_isAscending)
            {
                idleObjects = idleObjects.OrderBy(x => x.id).ToList();
            }
            else
            {
                idleObjects = idleObjects.OrderByDescending(x => x.id).ToList();
            }
            // Item i goes into the holder's i-th child. If there are more items than children, an
            // error is logged and the extra items are not shown.
            for (int i = 0; i < idleObjects.Count; i++)
            {
                if (i >= idleItemHolder.childCount)
                {
                    Debug.LogError("ShopItemHolder is not enough");
                    break;
                }
                var item = idleItemHolder.GetChild(i).gameObject;
                item.SetActive(true);
                item.GetComponent<UIShopItem>().Init(idleObjects[i]);
            }
            // The icon is refreshed here, so every path that rebuilds the list also keeps the
            // arrow in sync.
            RefreshSortButtonIcon();
        }

        private void RefreshSortButtonIcon()
        {
            if (_isAscending)
            {
                ascendingIcon.SetActive(true);
                descendingIcon.SetActive(false);
            }
            else
            {
                ascendingIcon.SetActive(false);
                descendingIcon.SetActive(true);
            }
        }
        
        private void OnSortButtonClicked()
        {
            // Only the direction flips; the current creature filter is kept when the list is
            // rebuilt.
            _isAscending = !_isAscending;
            InitIdleItems();
        }
        
        private void OnRefreshLandscapeButton()
        {
            // The returned result is not used, and the list is not rebuilt here. The landscape
            // list is rebuilt when an OnLandscapeRefreshed message arrives through
            // OnInitLandscapeItems.
            DataManager.instance.TryBuyLandscapeRefresh();
        }
        
        private void OnBuyAllLandscapeButtonClicked()
        {
            (bool success, string hint) = DataManager.instance.TryBuyAllLandScapeObject();
            // The hint text and its success flag come straight from the purchase attempt.
            UIManager.instance.UIHint.ShowHint(hint, success, UIHint.HintPosition.Normal);
            // The landscape list is rebuilt through UIManager's shop reference whether or not the
            // purchase succeeded.
            UIManager.instance.UIShop.InitLandscapeItems();
        }

        /// <summary>
        /// Adapts the message callback to InitLandscapeItems and ignores the message contents.
        /// </summary>
        private void OnInitLandscapeItems(IMessage message)
        {
            InitLandscapeItems();
        }

        public void InitLandscapeItems()
        {
            // The list is read fresh on each call, then shown with the same hide-all-then-fill
            // pooling as the idle list.
            var landscapeObjects = DataManager.instance.randomLandscapeObjects;
            foreach (Transform child in landscapeItemHolder)
            {
                child.gameObject.SetActive(false);
            }
            for (int i = 0; i < landscapeObjects.Count; i++)
            {
                if (i >= landscapeItemHolder.childCount)
                {
                    Debug.LogError("ShopItemHolder is not enough");
                    break;
                }
                var item = landscapeItemHolder.GetChild(i).gameObject;
                item.SetActive(true);
                item.GetComponent<UIShopLandscape>().Init(landscapeObjects[i]);
            }
        }
        
        // 工具商品初始化
        public void InitToolItems()
        {
            // Same pooling scheme as the other lists, with one pooled child per tool model in
            // ToolManager's order.
            foreach (Transform child in toolItemHolder)
            {
                child.gameObject.SetActive(false);
            }

            var toolModels = ToolManager.Instance.GetToolModels();
            for (int i = 0; i < toolModels.Count; i++)
            {
                if (i >= toolItemHolder.childCount) 
                {
                    Debug.LogError("ToolItemHolder is not enough");
                    break;
                }
                var item = toolItemHolder.GetChild(i).gameObject;
                item.SetActive(true);
                item.GetComponent<UIShopItemTool>().Init(toolModels[i]);
            }
        }

        public void OnClose()
        {
            // Closes through the HUD's normal hide path. OnSwitchToStorehouse and the card-select
            // close use the no-animation variant instead.
            UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.Shop);
        }
        
        /// <summary>
        /// Each filter button sets one type and rebuilds the list; the sort direction is left
        /// unchanged.
        /// </summary>
        private void OnAllIdleButtonClicked()
        {
            _creatureType = CreatureType.All;
            InitIdleItems();
        }
        
        private void OnLandIdleButtonClicked()
        {
            _creatureType = CreatureType.陆行;
            InitIdleItems();
        }
        
        private void OnTreeIdleButtonClicked()
        {
            _creatureType = CreatureType.树栖;
            InitIdleItems();
        }
        
        private void OnAirIdleButtonClicked()
        {
            _creatureType = CreatureType.飞行;
            InitIdleItems();
        }
        
        private void OnWaterIdleButtonClicked()
        {
            _creatureType = CreatureType.游动;
            InitIdleItems();
        }
        
        private void OnUnderwaterIdleButtonClicked()
        {
            _creatureType = CreatureType.底栖;
            InitIdleItems();
        }

        /// <summary>
        /// The tab buttons only store the index; UpdateSelectedGOs applies the highlight on the
        /// next frame.
        /// </summary>
        private void OnIdlePanelButtonClicked()
        {
            _currentPanelIndex = 0;
        }
        
        private void OnLandscapePanelButtonClicked()
        {
            _currentPanelIndex = 1;
        }
        
        private void OnToolPanelButtonClicked()
        {
            _currentPanelIndex = 2;
        }
        
        private void OnCardPanelButtonClicked()
        {
            _currentPanelIndex = 3;
        }
        
        private void OnSwitchToStorehouse()
        {
            // The shop is hidden without animation before the storehouse is shown.
            UIManager.instance.UIHud.OnHidePanelNoAnimation(UIManager.UINames.Shop);
            UIManager.instance.ShowPanel(UIManager.UINames.Storehouse);
        }
        
        public void OpenCardUnpackPanel(int count, UIShopCard.CardType cardType)
        {
            // The unpack script is initialized before the panel is activated. The shop panels are
            // then hidden, and the unpack and select panels are kept mutually exclusive.
            cardUnpackPanelScript.Init(count, cardType);
            
            foreach (var shopPanel in shopPanels)
            {
                shopPanel.SetActive(false);
            }
            cardUnpackPanel.SetActive(true);
            cardSelectPanel.SetActive(false);
        }
        
        public void OpenCardSelectPanel()
        {
            // Mirrors OpenCardUnpackPanel, showing the select panel and hiding the unpack panel.
            cardSelectPanelScript.Init();
            
            foreach (var shopPanel in shopPanels)
            {
                shopPanel.SetActive(false);
            }
            cardUnpackPanel.SetActive(false);
            cardSelectPanel.SetActive(true);
        }
        
        public bool IsCardPanelActive()
        {
            // activeInHierarchy is false whenever the shop itself is inactive, even if a card
            // panel's own active flag is still set.
            return cardUnpackPanel.activeInHierarchy || cardSelectPanel.activeInHierarchy;
        }
        
        /// <summary>
        /// Reinitializes the select script without changing which panels are visible.
        /// </summary>
        public void InitUICardSelect()
        {
            cardSelectPanelScript.Init();
        }

        public void CloseUICardSelect()
        {
            // Hiding is deferred to a coroutine, so it needs this component to be active and
            // enabled when called.
            StartCoroutine(CloseUICardSelectCoroutine());
            
        }
        
        private IEnumerator CloseUICardSelectCoroutine()
        {
            // Waits one frame before hiding the shop without animation. The shop panels are not
            // restored here; Init restores them the next time the shop is enabled.
            yield return null;
            UIManager.instance.UIHud.OnHidePanelNoAnimation(UIManager.UINames.Shop);
        }
    }
}
