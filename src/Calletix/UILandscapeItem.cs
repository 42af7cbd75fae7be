/*
 * Shows one landscape object as a list entry with its translated name, icon, feature badges and
 * owned count, and lets the player place it by clicking. Init fills the entry and remembers the
 * object's id, and the click handler uses that id. Init shows the entry only while the stored
 * count is above zero. The click listener is attached in OnEnable and detached in OnDisable, so a
 * hidden entry does not respond to clicks.
 */
using LargeNumbers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DataManager = global::DataManager;

namespace Calletix
{
    public class UILandscapeItem:MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI itemName;
        [SerializeField]
        private TextMeshProUGUI itemNumber;
        [SerializeField]
        private Image  itemImage;
        [SerializeField]
        private GameObject lightIcon;
        [SerializeField]
        private GameObject hasTreePathIcon;
        [SerializeField]
        private GameObject groundIcon;
        [SerializeField]
        private GameObject waterIcon;
        [SerializeField]
        private GameObject underWaterIcon;
        [SerializeField]
        private Button button;

        /// <summary>
        /// Filled by Init and read by OnButtonClick. It stays 0 until Init runs.
        /// </summary>
        private int _id;
        
        private void OnEnable()
        {
            button.onClick.AddListener(OnButtonClick);
        }
        
        private void OnDisable()
        {
            button.onClick.RemoveListener(OnButtonClick);
        }

        public void Init(LandscapeObject landscapeObject)
        {
            _id = landscapeObject.id;
            itemName.text = LocHelper.GetTranslation(landscapeObject.itemName);
            itemImage.sprite = landscapeObject.icon;
            itemImage.SetNativeSize();

            lightIcon.SetActive(landscapeObject.isLighting);
            hasTreePathIcon.SetActive(landscapeObject.hasTreePath);
            // Each of the three badges reflects whether landscapeTypeList holds LandscapeType.土上,
            // 水上 or 水底, so an object can show several badges at once.
            groundIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.土上));
            waterIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.水上));
            underWaterIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.水底));
            // Count plus a localized suffix, so a count of 3 shows as "3 " followed by the
            // translated "UILandscape_Item" text.
            itemNumber.text = $"{LandscapesDataController.instance.GetLandscapeStoreData(landscapeObject.id).number} {LocHelper.GetTranslation("UILandscape_Item")}";
            // With nothing in store, the entry hides itself, and the return skips the reactivation
            // below.
            if(LandscapesDataController.instance.GetLandscapeStoreData(landscapeObject.id).number == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            // Re-enables an entry that an earlier Init hid, which also re-attaches the click
            // listener.
            gameObject.SetActive(true);
        }

        private void OnButtonClick()
        {
            LandscapeManager.instance.PlaceLandscapeObject(_id);
            // Runs after the placement so the panel refresh sees the state that the placement
            // left.
            UIManager.instance.UILandscape.InitPanels();
        }
    }
}
