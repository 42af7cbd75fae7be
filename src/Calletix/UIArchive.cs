/*
 * Drives the archive panel. On enable, if DataManager is initialized, Init hides the info and
 * reward subpanels, fills six category tabs from ArchiveManager lists and shows the completion
 * percent; otherwise the panel turns itself off. While it is open, a coroutine refreshes each
 * tab's red dot once per second, and Update handles Escape and highlights the selected tab. Public
 * InitContent refills the lists and progress text without touching the subpanels.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Calletix
{
    public class UIArchive : MonoBehaviour
    {
        [SerializeField] private Transform allContent;
        [SerializeField] private Transform landContent;
        [SerializeField] private Transform treeContent;
        [SerializeField] private Transform airContent;
        [SerializeField] private Transform waterContent;
        [SerializeField] private Transform bottomContent;
        
        [SerializeField] private GameObject allContentRedDot;
        [SerializeField] private GameObject landContentRedDot;
        [SerializeField] private GameObject treeContentRedDot;
        [SerializeField] private GameObject airContentRedDot;
        [SerializeField] private GameObject waterContentRedDot;
        [SerializeField] private GameObject bottomContentRedDot;
        
        [SerializeField] private TextMeshProUGUI progressText;
        [SerializeField] private TextMeshProUGUI allUnlockText;
        
        [SerializeField] private Chimeforest.TabManager.TabManager tabManager;
        [SerializeField] private List<GameObject> panelSelectedGOs;

        public UIArchiveInfo uiArchiveInfo;
        public UIArchiveReward uiArchiveReward;
        
        private void OnEnable()
        {
            // If data is not ready, the panel deactivates at once, so opening it too early shows
            // nothing.
            if (DataManager.instance != null && DataManager.instance.IsInitialized)
            {
                Init();
                
                StartCoroutine(UpdateEverySecond());
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            StopCoroutine(UpdateEverySecond());
        }
        
        private void Update()
        {
            // Escape closes the innermost open layer first: the info panel, then the reward panel,
            // then the archive itself. It is ignored while the tutorial mask is up.
            if (Input.GetKeyDown(KeyCode.Escape) && !UITutorialMask.Instance.IsMaskActive())
            {
                if (uiArchiveInfo.gameObject.activeSelf)
                {
                    uiArchiveInfo.OnClose();
                }
                else if (uiArchiveReward.gameObject.activeSelf)
                {
                    uiArchiveReward.OnClose();
                }
                else
                {
                    OnClose();
                }
            }
            
            // Each frame, the one selection object whose index equals tabManager.currentTab is
            // shown, so this list's order must match the tab order.
            for (int i = 0; i < panelSelectedGOs.Count; i++)
            {
                panelSelectedGOs[i].SetActive(i == tabManager.currentTab);
            }
        }
        
        private IEnumerator UpdateEverySecond()
        {
            while (true)
            {
                // Readiness is checked again on every tick. When data is not ready, the red dots
                // keep their last state and a message is logged.
                if (DataManager.instance != null && DataManager.instance.IsInitialized)
                {
                    UpdateRedDots();
                }
                else
                {
                    Debug.Log("[UIArchive] DataManager is not initialized");
                }
            
                yield return new WaitForSeconds(1f);
            }
        }
        
        private void UpdateRedDots()
        {
            // Each red dot mirrors ArchiveManager's dirty check for its category.
            allContentRedDot.SetActive(ArchiveManager.instance.AnyHasBeenRaisedDirty());
            landContentRedDot.SetActive(ArchiveManager.instance.AnyLandHasBeenRaisedDirty());
            treeContentRedDot.SetActive(ArchiveManager.instance.AnyTreeHasBeenRaisedDirty());
            airContentRedDot.SetActive(ArchiveManager.instance.AnyAirHasBeenRaisedDirty());
            waterContentRedDot.SetActive(ArchiveManager.instance.AnyWaterHasBeenRaisedDirty());
            bottomContentRedDot.SetActive(ArchiveManager.instance.AnyBottomHasBeenRaisedDirty());
        }

        private void Init()
        {
            uiArchiveInfo.gameObject.SetActive(false);
            uiArchiveReward.gameObject.SetActive(false);
            
            var allDataList = ArchiveManager.instance.GetArchivedIdleDataListUnlocked();
            InitContent(allContent, allDataList);
            
            var landDataList = ArchiveManager.instance.GetLandArchivedIdleDataList();
            InitContent(landContent, landDataList);
            
            var treeDataList = ArchiveManager.instance.GetTreeArchivedIdleDataList();
            InitContent(treeContent, treeDataList);
            
            var airDataList = ArchiveManager.instance.GetAirArchivedIdleDataList();
            InitContent(airContent, airDataList);
            
            var waterDataList = ArchiveManager.instance.GetWaterArchivedIdleDataList();
            InitContent(waterContent, waterDataList);
            
            var bottomDataList = ArchiveManager.instance.GetBottomArchivedIdleDataList();
            InitContent(bottomContent, bottomDataList);

            // FloorToInt never rounds up, so a ratio of 0.996 shows 99% and the full-unlock text
            // appears only when the ratio reaches 1.
            int percentInt = Mathf.FloorToInt(ArchiveManager.instance.GetArchiveCompletionRatio() * 100);
            // Below 100 shows progressText and exactly 100 shows allUnlockText. Anything above 100
            // only logs and leaves both texts as they were.
            if (percentInt < 100)
            {
                progressText.text = $"{percentInt}%";
                progressText.gameObject.SetActive(true);
                allUnlockText.gameObject.SetActive(false);
            }
            else if (percentInt == 100)
            {
                allUnlockText.text = $"{percentInt}%";
                progressText.gameObject.SetActive(false);
                allUnlockText.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("[UIArchive] Progress percent is greater than 100");
            }
        }
        
        /// <summary>
        /// Unlike Init, this neither closes the subpanels nor switches between progressText and
        /// allUnlockText; it rewrites progressText only.
        /// </summary>
        public void InitContent()
        {
            var allDataList = ArchiveManager.instance.GetArchivedIdleDataListUnlocked();
            InitContent(allContent, allDataList);
            
            var landDataList = ArchiveManager.instance.GetLandArchivedIdleDataList();
            InitContent(landContent, landDataList);
            
            var treeDataList = ArchiveManager.instance.GetTreeArchivedIdleDataList();
            InitContent(treeContent, treeDataList);
            
            var airDataList = ArchiveManager.instance.GetAirArchivedIdleDataList();
            InitContent(airContent, airDataList);
            
            var waterDataList = ArchiveManager.instance.GetWaterArchivedIdleDataList();
            InitContent(waterContent, waterDataList);
            
            var bottomDataList = ArchiveManager.instance.GetBottomArchivedIdleDataList();
            InitContent(bottomContent, bottomDataList);
            
            // 更新已解锁数目
            progressText.text = $"{Mathf.FloorToInt(ArchiveManager.instance.GetArchiveCompletionRatio() * 100)}%";
        }

        /// <summary>
        /// Treats the parent's children as a fixed pool of slots: child i shows dataList[i], and
        /// slots past the list end are hidden. Example: 10 slots and 7 entries fill slots 0 to 6
        /// and hide 7 to 9, while entries beyond the slot count are not shown.
        /// </summary>
        private void InitContent(Transform parent, List<ArchivedIdleData> dataList)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var ig = parent.GetChild(i).GetComponent<UIArchiveItemGroup>();
                // A slot without UIArchiveItemGroup is logged and keeps whatever active state it
                // had.
                if (ig == null)
                {
                    Debug.LogError("UIArchive: UIArchiveItemGroup is null");
                    continue;
                }

                if (i < dataList.Count)
                {
                    ig.Initialize(dataList[i]);
                    ig.gameObject.SetActive(true);
                }
                else
                {
                    ig.gameObject.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Hands the close to UIHud.OnHidePanel with the Archive name instead of deactivating this
        /// object directly.
        /// </summary>
        public void OnClose()
        {
            UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.Archive);
        }
    }
}
