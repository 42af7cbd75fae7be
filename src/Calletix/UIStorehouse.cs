/*
 * Drives a storage screen with four sub-panels: creature groups shown as rows, landscape pieces,
 * unlocked skin materials, and a stats panel whose content is not built here. Each list is
 * filtered by a category enum held in a field. A category button stores its value and rebuilds
 * that list by reusing the child rows under a holder, creating more from a prefab only when there
 * are too few. The creature list also depends on a box index and two sort directions, which are
 * passed to DataManager before its groups are read. Init runs on each enable once DataManager
 * reports it is initialized, and Update mirrors the current panel and filters onto highlight
 * objects every frame.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;

using System.Collections.Generic;

using ModelShark;



namespace Calletix

{

    /// <summary>
    /// Button and dropdown listeners are added in OnEnable and removed in OnDisable, so every
    /// handler below is live only while this object is active.
    /// </summary>
    public class UIStorehouse : MonoBehaviour

    {

        /// <summary>
        /// The active state of these four panels is read every frame to light the matching entry of
        /// panelSelectedEffects; nothing in this class switches between them.
        /// </summary>
        [Header("面板")]

        [SerializeField] private GameObject idlePanel;

        [SerializeField] private GameObject landscapePanel;

        [SerializeField] private GameObject skinPanel;

        [SerializeField] private GameObject statsPanel;



        /// <summary>
        /// Rows are pooled children of these holders: a rebuild activates and fills the first N
        /// children and leaves the rest inactive, so a holder never loses children, it only grows.
        /// </summary>
        [Header("容器")]

        [SerializeField] private Transform idleItemHolder;

        [SerializeField] private Transform landscapeItemHolder;

        [SerializeField] private Transform skinItemHolder;



        /// <summary>
        /// Each creature filter button maps to one CreatureType in the click handlers below. Their
        /// highlight objects belong in creatureTypeSelectedEffects at indices 0 to 5, in the order
        /// All, 陆行, 树栖, 飞行, 游动, 底栖.
        /// </summary>
        [Header("昆虫面板")]

        [SerializeField] private GameObject idleItemPrefab;

        [SerializeField] private Button allIdleButton;

        [SerializeField] private Button landIdleButton;

        [SerializeField] private Button treeIdleButton;

        [SerializeField] private Button airIdleButton;

        [SerializeField] private Button waterIdleButton;

        [SerializeField] private Button underwaterIdleButton;



        /// <summary>
        /// Size filter buttons for landscape pieces; highlights go in
        /// landscapeSizeLevelSelectedEffects at indices 0 to 4 for All, S, M, L, XL.
        /// </summary>
        [Header("造景物面板")]

        [SerializeField] private GameObject landscapeItemPrefab;

        [SerializeField] private Button allLandscapeButton;

        [SerializeField] private Button smallLandscapeButton;

        [SerializeField] private Button mediumLandscapeButton;

        [SerializeField] private Button largeLandscapeButton;

        [SerializeField] private Button extraLargeLandscapeButton;



        /// <summary>
        /// Skin filter buttons; highlight indices 0 to 3 are All, Ground, Water, Wallpaper. The
        /// land button selects SkinType.Ground.
        /// </summary>
        [Header("皮肤面板")]

        [SerializeField] private GameObject skinItemPrefab;

        [SerializeField] private Button allSkinButton;

        [SerializeField] private Button landSkinButton;

        [SerializeField] private Button waterSkinButton;

        [SerializeField] private Button wallpaperSkinButton;



        /// <summary>
        /// Two independent sort directions, each shown by an icon pair of which exactly one is
        /// active. The dropdown picks the box, and the two sell buttons act only on creature rows
        /// that are currently visible.
        /// </summary>
        [Header("昆虫面板功能")]

        [SerializeField] private Button sortButton;

        [SerializeField] private GameObject ascendingIcon;

        [SerializeField] private GameObject descendingIcon;

        [SerializeField] private Button sortColorButton;

        [SerializeField] private GameObject ascendingColorIcon;

        [SerializeField] private GameObject descendingColorIcon;

        [SerializeField] private TMP_Dropdown boxDropdown;

        [SerializeField] private Button sellAllMatureButton;

        [SerializeField] private Button sellAllRepeatButton;



        /// <summary>
        /// Entries must follow the index order used by the Update...SelectedEffects methods. Only
        /// panelSelectedEffects is count-checked (exactly four); in the other lists an entry beyond
        /// the mapped indices simply stays hidden.
        /// </summary>
        [Header("选中效果")]

        [SerializeField] private List<GameObject> panelSelectedEffects;

        [SerializeField] private List<GameObject> creatureTypeSelectedEffects;

        [SerializeField] private List<GameObject> landscapeSizeLevelSelectedEffects;

        [SerializeField] private List<GameObject> skinTypeSelectedEffects;



        /// <summary>
        /// Each trigger is force-hidden on every Init, so no tooltip stays open when the screen is
        /// reopened.
        /// </summary>
        [Header("其他")]

        [SerializeField] private List<TooltipTrigger> tooltipTriggers;

        [SerializeField] private Button switchToShopButton;



        /// <summary>
        /// Both objects are shown only once completedTutorialStepIndex reaches 12; see Init.
        /// </summary>
        [Header("左下切换")]

        [SerializeField] private GameObject switchBgGameObject;

        [SerializeField] private GameObject switchGameObject;



        /// <summary>
        /// Current filters. InitData resets all three to All on every Init, so reopening the screen
        /// forgets the last category chosen.
        /// </summary>
        private CreatureType _creatureType = CreatureType.All;

        private LandscapeSizeLevel _landscapeSizeLevel = LandscapeSizeLevel.All;

        private SkinType _skinType = SkinType.All;

        /// <summary>
        /// The sort flags are set only here and in Awake and by the sort buttons, so they survive
        /// disable and enable. _isSortIdFirst records which sort button was pressed last: true
        /// after the ID sort, false after the colour sort.
        /// </summary>
        private bool _isAscending = true;

        private bool _isColorAscending = true;

        private bool _isSortIdFirst = true;

        /// <summary>
        /// -1 means all boxes; otherwise it is the position of an unlocked box. It is reloaded from
        /// activeBoxIndex on each Init and changed by the dropdown.
        /// </summary>
        private int _boxIndex = -1;



        /// <summary>
        /// Read-only view of the box filter used for the creature list.
        /// </summary>
        public int BoxIndex => _boxIndex;



        // -------------------- 生命周期 --------------------

        private void Awake()

        {

            _isAscending = true;

            _isColorAscending = true;

            _isSortIdFirst = true;

        }



        /// <summary>
        /// Listeners are attached first, then the screen is built. If DataManager is missing or not
        /// yet initialized the object deactivates itself; Unity then calls OnDisable, which removes
        /// the listeners just added, and the object must be enabled again once data is ready.
        /// </summary>
        private void OnEnable()

        {

            allIdleButton.onClick.AddListener(OnAllIdleButtonClicked);

            landIdleButton.onClick.AddListener(OnLandIdleButtonClicked);

            treeIdleButton.onClick.AddListener(OnTreeIdleButtonClicked);

            airIdleButton.onClick.AddListener(OnAirIdleButtonClicked);

            waterIdleButton.onClick.AddListener(OnWaterIdleButtonClicked);

            underwaterIdleButton.onClick.AddListener(OnUnderwaterIdleButtonClicked);



            allLandscapeButton.onClick.AddListener(OnAllLandscapeButtonClicked);

            smallLandscapeButton.onClick.AddListener(OnSmallLandscapeButtonClicked);

            mediumLandscapeButton.onClick.AddListener(OnMediumLandscapeButtonClicked);

            largeLandscapeButton.onClick.AddListener(OnLargeLandscapeButtonClicked);

            extraLargeLandscapeButton.onClick.AddListener(OnExtraLargeLandscapeButtonClicked);



            allSkinButton.onClick.AddListener(OnAllSkinButtonClicked);

            landSkinButton.onClick.AddListener(OnGroundSkinButtonClicked);

            waterSkinButton.onClick.AddListener(OnWaterSkinButtonClicked);

            wallpaperSkinButton.onClick.AddListener(OnWallpaperSkinButtonClicked);



            sortButton.onClick.AddListener(OnSortButtonClicked);

            sortColorButton.onClick.AddListener(OnSortColorButtonClicked);



            boxDropdown.onValueChanged.AddListener(OnBoxDropdownValueChanged);

            sellAllMatureButton.onClick.AddListener(OnSellAllMatureButtonClicked);

            sellAllRepeatButton.onClick.AddListener(OnSellAllRepeatButtonClicked);

            switchToShopButton.onClick.AddListener(OnSwitchToShop);



            if (DataManager.instance != null && DataManager.instance.IsInitialized)

            {

                // DataManager 已经初始化完成，可以直接初始化

                Init();

            }

            else

            {
                gameObject.SetActive(false);
            }

        }



        private void OnDisable()

        {

            allIdleButton.onClick.RemoveListener(OnAllIdleButtonClicked);

            landIdleButton.onClick.RemoveListener(OnLandIdleButtonClicked);

            treeIdleButton.onClick.RemoveListener(OnTreeIdleButtonClicked);

            airIdleButton.onClick.RemoveListener(OnAirIdleButtonClicked);

            waterIdleButton.onClick.RemoveListener(OnWaterIdleButtonClicked);

            underwaterIdleButton.onClick.RemoveListener(OnUnderwaterIdleButtonClicked);



            allLandscapeButton.onClick.RemoveListener(OnAllLandscapeButtonClicked);

            smallLandscapeButton.onClick.RemoveListener(OnSmallLandscapeButtonClicked);

            mediumLandscapeButton.onClick.RemoveListener(OnMediumLandscapeButtonClicked);

            largeLandscapeButton.onClick.RemoveListener(OnLargeLandscapeButtonClicked);

            extraLargeLandscapeButton.onClick.RemoveListener(OnExtraLargeLandscapeButtonClicked);



            allSkinButton.onClick.RemoveListener(OnAllSkinButtonClicked);

            landSkinButton.onClick.RemoveListener(OnGroundSkinButtonClicked);

            waterSkinButton.onClick.RemoveListener(OnWaterSkinButtonClicked);

            wallpaperSkinButton.onClick.RemoveListener(OnWallpaperSkinButtonClicked);



            sortButton.onClick.RemoveListener(OnSortButtonClicked);

            sortColorButton.onClick.RemoveListener(OnSortColorButtonClicked);



            boxDropdown.onValueChanged.RemoveListener(OnBoxDropdownValueChanged);

            sellAllMatureButton.onClick.RemoveListener(OnSellAllMatureButtonClicked);

            sellAllRepeatButton.onClick.RemoveListener(OnSellAllRepeatButtonClicked);

            switchToShopButton.onClick.RemoveListener(OnSwitchToShop);

        }



        private void Update()

        {

            if (Input.GetKeyDown(KeyCode.Escape))

            {

                // Escape is ignored while the tutorial mask is active; otherwise it closes the
                // screen through the same animated path as OnClose.
                if (!UITutorialMask.Instance.IsMaskActive())

                {

                    OnClose();

                }

            }



            // Highlights are recomputed every frame instead of in the click handlers, so they also
            // follow panel changes made outside this class.
            UpdatePanelSelectedEffects();

            UpdateCreatureTypeSelectedEffects();

            UpdateLandscapeSizeLevelSelectedEffects();

            UpdateSkinTypeSelectedEffects();

        }



        private void UpdatePanelSelectedEffects()

        {

            // Exactly four entries are required, in the order idle, landscape, skin, stats;
            // otherwise an error is logged every frame and no highlight changes.
            if (panelSelectedEffects == null || panelSelectedEffects.Count != 4)

            {

                Debug.LogError("[UIStorehouse] panelSelectedEffects is null or count is not 4");

                return;

            }

            panelSelectedEffects[0].SetActive(idlePanel.activeSelf);

            panelSelectedEffects[1].SetActive(landscapePanel.activeSelf);

            panelSelectedEffects[2].SetActive(skinPanel.activeSelf);

            panelSelectedEffects[3].SetActive(statsPanel.activeSelf);

        }



        /// <summary>
        /// Maps the current filter to a fixed slot. An unmapped value logs an error and leaves
        /// index at -1, and the loop then turns every highlight off.
        /// </summary>
        private void UpdateCreatureTypeSelectedEffects()

        {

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

                    Debug.LogError("[UIStorehouse] Invalid CreatureType");

                    break;

            }



            // Example: with _creatureType set to 飞行, index is 3, so only element 3 is active and
            // all others are turned off.
            for (int i = 0; i < creatureTypeSelectedEffects.Count; i++)

            {

                creatureTypeSelectedEffects[i].SetActive(i == index);

            }

        }



        /// <summary>
        /// Same scheme for size levels; for example L gives index 3.
        /// </summary>
        private void UpdateLandscapeSizeLevelSelectedEffects()

        {

            int index = -1;

            switch (_landscapeSizeLevel)

            {

                case LandscapeSizeLevel.All:

                    index = 0;

                    break;

                case LandscapeSizeLevel.S:

                    index = 1;

                    break;

                case LandscapeSizeLevel.M:

                    index = 2;

                    break;

                case LandscapeSizeLevel.L:

                    index = 3;

                    break;

                case LandscapeSizeLevel.XL:

                    index = 4;

                    break;

                default:

                    Debug.LogError("[UIStorehouse] Invalid LandscapeSizeLevel");

                    break;

            }



            for (int i = 0; i < landscapeSizeLevelSelectedEffects.Count; i++)

            {

                landscapeSizeLevelSelectedEffects[i].SetActive(i == index);

            }

        }



        /// <summary>
        /// Same scheme for skin filters; for example Water gives index 2.
        /// </summary>
        private void UpdateSkinTypeSelectedEffects()

        {

            int index = -1;

            switch (_skinType)

            {

                case SkinType.All:

                    index = 0;

                    break;

                case SkinType.Ground:

                    index = 1;

                    break;

                case SkinType.Water:

                    index = 2;

                    break;

                case SkinType.Wallpaper:

                    index = 3;

                    break;

                default:

                    Debug.LogError("[UIStorehouse] Invalid SkinType");

                    break;

            }



            for (int i = 0; i < skinTypeSelectedEffects.Count; i++)

            {

                skinTypeSelectedEffects[i].SetActive(i == index);

            }



        }



        /// <summary>
        /// InitData must run first: InitIdles reads _boxIndex, and InitBoxDropdown selects option
        /// _boxIndex + 1.
        /// </summary>
        private void Init()

        {

            InitData();



            InitSortButton();

            InitSortColorButton();

            InitBoxDropdown();



            // All three lists are rebuilt with the All filter, matching the values InitData just
            // set.
            InitIdles(CreatureType.All);

            InitLandscapes(LandscapeSizeLevel.All);

            InitSkins(SkinType.All);



            InitTooltip();



            // Values below 12 hide the bottom-left switch; 12 and above show it.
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



        /// <summary>
        /// The activeSelf check is needed because Unity cannot start a coroutine on an inactive
        /// object; when inactive the rebuild is skipped, and Init rebuilds the list on the next
        /// enable anyway.
        /// </summary>
        public void DelayedInitIdles()

        {

            if (this.gameObject.activeSelf)

            {

                StartCoroutine(DelayedInitIdlesCoroutine());

            }

        }



        public System.Collections.IEnumerator DelayedInitIdlesCoroutine()

        {

            // Waits one frame, then rebuilds the creature list with whatever filter is current at
            // that moment.
            yield return null;

            InitIdles();

        }



        /// <summary>
        /// Public rebuild that keeps the current creature filter, box and sort order.
        /// </summary>
        public void InitIdles()

        {

            InitIdles(_creatureType);

        }



        private void InitData()

        {

            _creatureType = CreatureType.All;

            _landscapeSizeLevel = LandscapeSizeLevel.All;

            _skinType = SkinType.All;

            _boxIndex = DataManager.instance.activeBoxIndex;

        }



        /// <summary>
        /// Stores the filter, has DataManager refresh its groups, copies the matching groups in
        /// DataManager's order, then maps them onto pooled rows.
        /// </summary>
        private void InitIdles(CreatureType creatureType)

        {

            _creatureType = creatureType;



            List<IdleObjectGroup> idleObjectGroups = new List<IdleObjectGroup>();

            // Called on every rebuild with the current box and both sort flags;
            // DataManager.instance.idleObjectGroups is read only after this call.
            DataManager.instance.RefreshIdleObjectGroups(_boxIndex, _isAscending, _isColorAscending, _isSortIdFirst);



            if (_creatureType == CreatureType.All)

            {

                idleObjectGroups.AddRange(DataManager.instance.idleObjectGroups);

            }

            else

            {

                foreach (var group in DataManager.instance.idleObjectGroups)

                {

                    // A group's creature type is taken from its first object.
                    if (group.idleObjects[0].creatureType == _creatureType)

                    {

                        idleObjectGroups.Add(group);

                    }

                }

            }



            // Pool growth example: with 5 existing rows and 8 groups, 3 new rows are created,
            // inactive at first, and activated in the next loop.
            for (int i = idleItemHolder.childCount; i < idleObjectGroups.Count; i++)

            {

                GameObject newIdleItem = Instantiate(idleItemPrefab, idleItemHolder);

                if (newIdleItem.activeSelf)

                {

                    newIdleItem.SetActive(false);

                }

            }



            for (int i = 0; i < idleObjectGroups.Count; i++)

            {

                Transform idleItem = idleItemHolder.GetChild(i);

                if (!idleItem.gameObject.activeSelf)

                {

                    idleItem.gameObject.SetActive(true);

                }



                // Each visible row receives its group; with 3 groups and 5 rows, rows 3 and 4 are
                // hidden by the loop below.
                idleItem.GetComponent<UIStoreIdleItem>().Init(idleObjectGroups[i]);

            }



            for (int i = idleObjectGroups.Count; i < idleItemHolder.childCount; i++)

            {

                Transform idleItem = idleItemHolder.GetChild(i);

                if (idleItem.gameObject.activeSelf)

                {

                    idleItem.gameObject.SetActive(false);

                }

            }

        }



        private void InitLandscapes(LandscapeSizeLevel sizeLevel)

        {

            _landscapeSizeLevel = sizeLevel;



            // Unlike the creature path, every row is hidden first and then the first N are
            // reactivated, so surplus rows end up inactive.
            foreach (Transform child in landscapeItemHolder)

            {

                child.gameObject.SetActive(false);

            }



            List<LandscapeObject> landscapes = new List<LandscapeObject>();



            // All takes the full database list; the other cases ask the database for pieces of
            // that size.
            switch (sizeLevel)

            {

                case LandscapeSizeLevel.All:

                    landscapes.AddRange(LandscapeDatabase.instance.landscapeObjects);

                    break;

                case LandscapeSizeLevel.S:

                    landscapes.AddRange(LandscapeDatabase.instance.GetLandscapeObjectBySize(LandscapeSizeLevel.S));

                    break;

                case LandscapeSizeLevel.M:

                    landscapes.AddRange(LandscapeDatabase.instance.GetLandscapeObjectBySize(LandscapeSizeLevel.M));

                    break;

                case LandscapeSizeLevel.L:

                    landscapes.AddRange(LandscapeDatabase.instance.GetLandscapeObjectBySize(LandscapeSizeLevel.L));

                    break;

                case LandscapeSizeLevel.XL:

                    landscapes.AddRange(LandscapeDatabase.instance.GetLandscapeObjectBySize(LandscapeSizeLevel.XL));

                    break;

                default:

                    Debug.LogError("Invalid LandscapeSizeLevel");

                    break;

            }



            // New rows start inactive and are turned on by the loop below together with the
            // existing ones.
            for (int i = landscapeItemHolder.childCount; i < landscapes.Count; i++)

            {

                Instantiate(landscapeItemPrefab, landscapeItemHolder).SetActive(false);

            }



            for (int i = 0; i < landscapes.Count; i++)

            {

                Transform landscapeItem = landscapeItemHolder.GetChild(i);

                landscapeItem.gameObject.SetActive(true);

                landscapeItem.GetComponent<UIStoreLandscapeItem>().Init(landscapes[i]);

            }

        }



        private void InitSkins(SkinType skinType)

        {

            _skinType = skinType;



            // Every row is hidden first, so rows past the new skin count stay inactive.
            foreach (Transform child in skinItemHolder)

            {

                child.gameObject.SetActive(false);

            }



            List<MaterialConfig> skins = new List<MaterialConfig>();



            switch (skinType)

            {

                // All concatenates the unlocked ground, water and wallpaper materials in that
                // order.
                case SkinType.All:

                    skins.AddRange(LandscapeManager.instance.GetUnlockedGroundMaterials());

                    skins.AddRange(LandscapeManager.instance.GetUnlockedWaterMaterials());

                    skins.AddRange(LandscapeManager.instance.GetUnlockedWallpaperMaterials());

                    break;

                case SkinType.Ground:

                    skins.AddRange(LandscapeManager.instance.GetUnlockedGroundMaterials());

                    break;

                case SkinType.Water:

                    skins.AddRange(LandscapeManager.instance.GetUnlockedWaterMaterials());

                    break;

                case SkinType.Wallpaper:

                    skins.AddRange(LandscapeManager.instance.GetUnlockedWallpaperMaterials());

                    break;

                default:

                    Debug.LogError("Invalid SkinType");

                    break;

            }



            // Grows the pool only when the unlocked count exceeds the existing rows.
            for (int i = skinItemHolder.childCount; i < skins.Count; i++)

            {

                Instantiate(skinItemPrefab, skinItemHolder).SetActive(false);

            }



            for (int i = 0; i < skins.Count; i++)

            {

                Transform skinItem = skinItemHolder.GetChild(i);

                skinItem.gameObject.SetActive(true);

                skinItem.GetComponent<UIStoreSkinItem>().Init(skins[i]);

            }

        }



        /// <summary>
        /// Shows exactly one of the two icons for the ID sort direction.
        /// </summary>
        private void InitSortButton()

        {

            ascendingIcon.SetActive(_isAscending);

            descendingIcon.SetActive(!_isAscending);

        }



        /// <summary>
        /// Shows exactly one of the two icons for the colour sort direction.
        /// </summary>
        private void InitSortColorButton()

        {

            ascendingColorIcon.SetActive(_isColorAscending);

            descendingColorIcon.SetActive(!_isColorAscending);

        }



        /// <summary>
        /// Rebuilds the options on every Init: option 0 is All, then one option per unlocked box in
        /// list order, so option i stands for box i - 1. If DataManager or its box list is null,
        /// only All is offered and an error is logged.
        /// </summary>
        private void InitBoxDropdown()

        {

            boxDropdown.ClearOptions();

            var options = new List<string>();



            options.Add(LocHelper.GetTranslation("UIStorehouse_All"));



            if (DataManager.instance != null && DataManager.instance.unlockedBoxes != null)

            {

                foreach (var box in DataManager.instance.unlockedBoxes)

                {

                    options.Add(LocHelper.GetTranslation(box.boxName));

                }

            }

            else

            {

                Debug.LogError("DataManager.instance is null or unlockedBoxes is null");

            }



            // SetValueWithoutNotify keeps OnBoxDropdownValueChanged from firing, which would play
            // a click sound and rebuild the list a second time. Example: _boxIndex 2 selects
            // option 3.
            boxDropdown.AddOptions(options);

            // _boxIndex == -1表示全部，0-3表示第一个到第四个

            // 而dropDown的0是全部，1-4表示第一个到第四个

            boxDropdown.SetValueWithoutNotify(_boxIndex + 1);

        }



        /// <summary>
        /// Hides every listed tooltip so none remains open from a previous visit.
        /// </summary>
        private void InitTooltip()

        {

            foreach (var tooltipTrigger in tooltipTriggers)

            {

                tooltipTrigger.ForceHideTooltip();

            }

        }



        /// <summary>
        /// Each filter handler below only passes its enum value to the matching rebuild; the
        /// highlight catches up on the next Update.
        /// </summary>
        private void OnAllIdleButtonClicked()

        {

            InitIdles(CreatureType.All);

        }



        private void OnLandIdleButtonClicked()

        {

            InitIdles(CreatureType.陆行);

        }



        private void OnTreeIdleButtonClicked()

        {

            InitIdles(CreatureType.树栖);

        }



        private void OnAirIdleButtonClicked()

        {

            InitIdles(CreatureType.飞行);

        }



        private void OnWaterIdleButtonClicked()

        {

            InitIdles(CreatureType.游动);

        }



        private void OnUnderwaterIdleButtonClicked()

        {

            InitIdles(CreatureType.底栖);

        }



        private void OnAllLandscapeButtonClicked()

        {

            InitLandscapes(LandscapeSizeLevel.All);

        }



        private void OnSmallLandscapeButtonClicked()

        {

            InitLandscapes(LandscapeSizeLevel.S);

        }



        private void OnMediumLandscapeButtonClicked()

        {

            InitLandscapes(LandscapeSizeLevel.M);

        }



        private void OnLargeLandscapeButtonClicked()

        {

            InitLandscapes(LandscapeSizeLevel.L);

        }



        private void OnExtraLargeLandscapeButtonClicked()

        {

            InitLandscapes(LandscapeSizeLevel.XL);

        }



        private void OnAllSkinButtonClicked()

        {

            InitSkins(SkinType.All);

        }



        private void OnGroundSkinButtonClicked()

        {

            InitSkins(SkinType.Ground);

        }



        private void OnWaterSkinButtonClicked()

        {

            InitSkins(SkinType.Water);

        }



        private void OnWallpaperSkinButtonClicked()

        {

            InitSkins(SkinType.Wallpaper);

        }



        /// <summary>
        /// Flips the ID direction and marks ID as the primary sort, updates its icons, then
        /// rebuilds with the current creature filter.
        /// </summary>
        private void OnSortButtonClicked()

        {

            _isAscending = !_isAscending;

            _isSortIdFirst = true;

            InitSortButton();

            InitIdles();

        }



        /// <summary>
        /// Flips the colour direction and marks colour as the primary sort; the ID direction is
        /// kept for later use.
        /// </summary>
        private void OnSortColorButtonClicked()

        {

            _isColorAscending = !_isColorAscending;

            _isSortIdFirst = false;

            InitSortColorButton();

            InitIdles();

        }



        /// <summary>

        /// 切换箱子
        /// </summary>
        /// <param name="index">dropDown的索引，0全部，1-4第一个到第四个箱子</param>
        private void OnBoxDropdownValueChanged(int index)

        {

            // The click sound plays on every user change; the value set in InitBoxDropdown does
            // not reach this handler.
            SFXManager.Main.Play(RM.instance.buttonClick);

            // 转换为_boxIndex对应的值
            _boxIndex = index - 1;

            // Example: option 0 gives _boxIndex -1 (all boxes); option 3 gives 2, the third
            // unlocked box.
            InitIdles();

            Debug.Log($"[UIStorehouse] Box index changed to: {_boxIndex}");

        }



        /// <summary>
        /// Collects mature creatures only from active rows, so the current category and box filters
        /// limit what is sold.
        /// </summary>
        private void OnSellAllMatureButtonClicked()

        {

            List<IdleObject> idlesToSell = new List<IdleObject>();



            foreach (Transform itemTransform in idleItemHolder)

            {

                if (itemTransform.gameObject.activeSelf)

                {

                    UIStoreIdleItem storeItem = itemTransform.GetComponent<UIStoreIdleItem>();

                    if (storeItem != null)

                    {

                        idlesToSell.AddRange(storeItem.GetValidatedMatureIdles());

                    }

                }

            }



            // With nothing to sell, a hint is shown and no sale call is made.
            if (idlesToSell.Count > 0)

            {

                DataManager.instance.SellIdleObjects(idlesToSell, false);

                // The coroutine is started directly rather than through DelayedInitIdles, so the
                // list is rebuilt on the next frame after the sale call returns.
                StartCoroutine(DelayedInitIdlesCoroutine());

            }

            else

            {

                UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UIStorehouse_OnSellAllMatureButtonClicked"), false, UIHint.HintPosition.Normal);

            }

        }



        /// <summary>
        /// Same flow as selling mature creatures, but it gathers what GetValidatedIdlesFromSecond
        /// returns for each visible row.
        /// </summary>
        private void OnSellAllRepeatButtonClicked()

        {

            List<IdleObject> idlesToSell = new List<IdleObject>();



            foreach (Transform itemTransform in idleItemHolder)

            {

                if (itemTransform.gameObject.activeSelf)

                {

                    UIStoreIdleItem storeItem = itemTransform.GetComponent<UIStoreIdleItem>();

                    if (storeItem != null)

                    {

                        idlesToSell.AddRange(storeItem.GetValidatedIdlesFromSecond());

                    }

                }

            }



            // Sells and rebuilds only when at least one creature was collected; otherwise a hint
            // is shown instead.
            if (idlesToSell.Count > 0)

            {

                DataManager.instance.SellIdleObjects(idlesToSell, false);

                StartCoroutine(DelayedInitIdlesCoroutine());

            }

            else

            {

                UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UIStorehouse_OnSellAllRepeatButtonClicked"), false, UIHint.HintPosition.Normal);

            }

        }



        /// <summary>
        /// Hides this screen without animation before opening the shop, whereas OnClose uses the
        /// animated hide.
        /// </summary>
        private void OnSwitchToShop()

        {

            UIManager.instance.UIHud.OnHidePanelNoAnimation(UIManager.UINames.Storehouse);

            UIManager.instance.ShowPanel(UIManager.UINames.Shop);

        }



        /// <summary>
        /// Public close path, also used by Escape in Update.
        /// </summary>
        public void OnClose()

        {

            UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.Storehouse);

        }

    }

}
