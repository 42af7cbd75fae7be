using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 造景编辑面板。The right-hand panel lists the pieces in stock (or, in skin mode, the unlocked
    /// ground, water and wallpaper skins); the position tools and layer buttons follow the selected
    /// piece. The panel being active means the editor is open.
    /// </summary>
    public class UILandscape : MonoBehaviour
    {
        [Header("面板")]
        [SerializeField] private GameObject uiPanel;
        [SerializeField] private GameObject landscapePanel;
        [SerializeField] private GameObject skinPanel;
        [SerializeField] private GameObject emptyHint;

        [Header("容器")]
        [SerializeField] private Transform landscapeItemHolder;
        [SerializeField] private GameObject landscapeItemPrefab;
        [SerializeField] private Transform skinItemHolder;
        [SerializeField] private GameObject skinItemPrefab;

        [Header("工具")]
        [SerializeField] private UIPositionTools positionTools;
        [SerializeField] private UILayerButtons layerButtons;

        [Header("按钮")]
        [SerializeField] private Button skinButton;
        [SerializeField] private GameObject skinButtonSelected;
        [SerializeField] private Button closeButton;

        private void OnEnable()
        {
            skinButton.onClick.AddListener(OnSkinButton);
            closeButton.onClick.AddListener(OnCloseButton);

            // Like the other panels, the editor does not open before the data is ready.
            if (!DataManager.instance.IsInitialized)
            {
                gameObject.SetActive(false);
                return;
            }

            ClosePositionTools();
            InitPanels();
            ShowUIPanel();
        }

        private void OnDisable()
        {
            skinButton.onClick.RemoveListener(OnSkinButton);
            closeButton.onClick.RemoveListener(OnCloseButton);

            ClosePositionTools();
            if (CursorManager.instance.isSkinMode)
            {
                CursorManager.instance.DisableSpecialCursorMode();
            }
        }

        /// <summary>
        /// Skin mode is polled, so it also follows DisableSpecialCursorMode called elsewhere.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !UITutorialMask.Instance.IsMaskActive())
            {
                OnCloseButton();
            }

            var isSkinMode = CursorManager.instance.isSkinMode;
            landscapePanel.SetActive(!isSkinMode);
            skinPanel.SetActive(isSkinMode);
            skinButtonSelected.SetActive(isSkinMode);

            // Pieces cannot be moved in skin mode.
            if (isSkinMode && positionTools.gameObject.activeSelf)
            {
                ClosePositionTools();
            }
        }

        #region 面板

        /// <summary>
        /// Rebuilds both lists from the store data: one item per piece type in stock, one per
        /// unlocked skin. The item pools only grow; extra items are hidden.
        /// </summary>
        public void InitPanels()
        {
            var landscapeObjects = LandscapeDatabase.instance.landscapeObjects
                .Where(x => LandscapesDataController.instance.GetLandscapeStoreData(x.id).number > 0).ToList();

            for (var i = landscapeItemHolder.childCount; i < landscapeObjects.Count; i++)
            {
                Instantiate(landscapeItemPrefab, landscapeItemHolder);
            }

            for (var i = 0; i < landscapeItemHolder.childCount; i++)
            {
                var item = landscapeItemHolder.GetChild(i);
                if (i < landscapeObjects.Count)
                {
                    // Init shows the item itself when its count is above zero.
                    item.GetComponent<UILandscapeItem>().Init(landscapeObjects[i]);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }

            if (emptyHint != null)
            {
                emptyHint.SetActive(landscapeObjects.Count == 0);
            }

            InitSkinItems();
        }

        private void InitSkinItems()
        {
            var skins = new List<MaterialConfig>();
            skins.AddRange(LandscapeManager.instance.GetUnlockedGroundMaterials());
            skins.AddRange(LandscapeManager.instance.GetUnlockedWaterMaterials());
            skins.AddRange(LandscapeManager.instance.GetUnlockedWallpaperMaterials());

            for (var i = skinItemHolder.childCount; i < skins.Count; i++)
            {
                Instantiate(skinItemPrefab, skinItemHolder);
            }

            for (var i = 0; i < skinItemHolder.childCount; i++)
            {
                var item = skinItemHolder.GetChild(i);
                item.gameObject.SetActive(i < skins.Count);
                if (i < skins.Count)
                {
                    item.GetComponent<UISkinItem>().Init(skins[i]);
                }
            }
        }

        /// <summary>
        /// Called on pointer enter of the panel edge; the panel stays shown until a drag hides it.
        /// </summary>
        public void ShowUIPanel()
        {
            uiPanel.SetActive(true);
        }

        /// <summary>
        /// Called every frame while a piece is dragged past the panel edge.
        /// </summary>
        public void HideUIPanel()
        {
            uiPanel.SetActive(false);
        }

        #endregion

        #region 工具

        /// <summary>
        /// Selects a placed piece: the position tools follow it and the layer buttons move it.
        /// </summary>
        public void OpenPositionTools(Landscape landscape)
        {
            positionTools.target2DObject = landscape.transform;
            positionTools.gameObject.SetActive(true);

            layerButtons.targetSortingGroup = landscape.GetComponent<SortingGroup>();
            layerButtons.gameObject.SetActive(layerButtons.targetSortingGroup != null);
        }

        public void ClosePositionTools()
        {
            positionTools.target2DObject = null;
            positionTools.gameObject.SetActive(false);

            layerButtons.targetSortingGroup = null;
            layerButtons.gameObject.SetActive(false);
        }

        /// <summary>
        /// The layer being edited: the selected piece's sorting group, or null.
        /// </summary>
        public SortingGroup GetTargetSortingGroup()
        {
            return layerButtons != null ? layerButtons.targetSortingGroup : null;
        }

        public UILayerButtons GetLayerButtons()
        {
            return layerButtons;
        }

        /// <summary>
        /// 切换换肤模式
        /// </summary>
        public void OnSkinButton()
        {
            CursorManager.instance.ToggleSkinMode();
            ClosePositionTools();
            InitSkinItems();
        }

        /// <summary>
        /// The editor closes only when every movable piece of the active box sits on a valid spot.
        /// </summary>
        private void OnCloseButton()
        {
            var hasInvalid = LandscapeManager.instance.GetLandscapesOfActiveBox().Any(landscape =>
            {
                var sensors = landscape.GetComponent<LandscapeSensors>();
                return sensors != null && !sensors.IsFixed && !sensors.Result;
            });

            if (hasInvalid)
            {
                UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UILandscape_Invalid"), false,
                    UIHint.HintPosition.Normal);
                return;
            }

            UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.Landscape);
        }

        #endregion
    }
}
