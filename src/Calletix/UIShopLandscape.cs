/*
 * Drives one shop row for a landscape item, or an empty slot when given null. Init fills the name,
 * icon, placement icons, stock and price. The row's sibling index is the key DataManager uses for
 * buying and for the lock state. Update polls that lock state every frame and shows either the
 * lock or the unlock button. A buy attempt shows a hint and then asks UIShop to rebuild every
 * landscape row.
 */
using System.Collections.Generic;
using ModelShark;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UIShopLandscape : MonoBehaviour
    {
        #region Components

        [Header("左侧面板")]
        [SerializeField]
        private TextMeshProUGUI nameText;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private GameObject lightingIcon;

        [SerializeField]
        private GameObject hasTreePathIcon;

        [SerializeField]
        private GameObject groundIcon;

        [SerializeField]
        private GameObject waterIcon;

        [SerializeField]
        private GameObject underWaterIcon;

        [Header("右侧面板")]
        [SerializeField]
        private TextMeshProUGUI storageText;

        [SerializeField]
        private TextMeshProUGUI priceText;

        [SerializeField]
        private Button buyButton;

        [SerializeField]
        private Button lockButton;

        [SerializeField]
        private Button unlockButton;

        [Header("特殊")]
        [SerializeField]
        private Image bgImage;

        [SerializeField]
        private GameObject leftPanel;

        [SerializeField]
        private GameObject rightPanel;

        [SerializeField]
        private GameObject nullPanel;

        [SerializeField]
        private GameObject newImage;

        [Header("其他")]
        [SerializeField]
        private List<TooltipTrigger> tooltipTriggers;

        #endregion

        #region Variables

        /// <summary>
        /// Item shown by this row; null marks an empty slot, and Update then leaves the lock
        /// buttons as they are.
        /// </summary>
        private LandscapeObject _landscapeObject;

        #endregion

        #region Unity Methods

        /// <summary>
        /// Added on enable and removed on disable, so toggling the row never stacks duplicate
        /// listeners.
        /// </summary>
        private void OnEnable()
        {
            buyButton.onClick.AddListener(OnBuyButtonClick);
            lockButton.onClick.AddListener(OnLockButtonClick);
            unlockButton.onClick.AddListener(OnUnlockButtonClick);
        }

        private void OnDisable()
        {
            buyButton.onClick.RemoveListener(OnBuyButtonClick);
            lockButton.onClick.RemoveListener(OnLockButtonClick);
            unlockButton.onClick.RemoveListener(OnUnlockButtonClick);
        }

        private void Update()
        {
            if (_landscapeObject == null)
            {
                return;
            }

            // The lock state is keyed by this row's position among its siblings, so moving the row
            // changes which stored index it reads and writes.
            if (DataManager.instance.CheckLockedLandscapeIndex(transform.GetSiblingIndex()))
            {
                lockButton.gameObject.SetActive(false);
                unlockButton.gameObject.SetActive(true);
            }
            else
            {
                lockButton.gameObject.SetActive(true);
                unlockButton.gameObject.SetActive(false);
            }
        }

        #endregion

        #region Methods

        public void Init(LandscapeObject landscapeObject)
        {
            // An empty slot hides the background and both panels and shows only nullPanel.
            if (landscapeObject == null)
            {
                bgImage.enabled = false;
                leftPanel.SetActive(false);
                rightPanel.SetActive(false);
                nullPanel.SetActive(true);
                newImage.SetActive(false);
            }
            else
            {
                bgImage.enabled = true;
                leftPanel.SetActive(true);
                rightPanel.SetActive(true);
                nullPanel.SetActive(false);

                // The "new" badge shows while purchasedCount for this id is zero, that is, while
                // the item has never been bought.
                newImage.SetActive(LandscapesDataController.instance
                    .GetLandscapeStoreData(landscapeObject.id).purchasedCount == 0);



                nameText.text = LocHelper.GetTranslation(landscapeObject.itemName);
                icon.sprite = landscapeObject.icon;
                icon.SetNativeSize();

                lightingIcon.SetActive(landscapeObject.isLighting);
                hasTreePathIcon.SetActive(landscapeObject.hasTreePath);
                // One icon per placement type the item's landscapeTypeList contains; an item can
                // show several at once.
                groundIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.土上));
                waterIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.水上));
                underWaterIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.水底));

                // Stock count followed by the translated unit label.
                storageText.text = string.Format("{0} {1}",
                    LandscapesDataController.instance.GetLandscapeStoreData(landscapeObject.id).number,
                    LocHelper.GetTranslation("UIShop_Item"));
                priceText.text = "$ " + NumberFormatter.NumberFormatThreeDigits(landscapeObject.basicPrice, true, true, true);
            }

            // Hides any tooltip still open, so it does not keep showing text from the item this
            // row showed before.
            foreach (var tooltipTrigger in tooltipTriggers)
            {
                tooltipTrigger.ForceHideTooltip();
            }


            // Assigned last; Update and the button handlers read it.
            _landscapeObject = landscapeObject;
        }

        private void OnBuyButtonClick()
        {
            // The purchase uses the same sibling index as the lock state, and the returned message
            // is shown as a success or failure hint.
            var (isSuccess, message) =
                DataManager.instance.TryBuyLandScapeObject(_landscapeObject, transform.GetSiblingIndex());

            UIManager.instance.UIHint.ShowHint(message, isSuccess, UIHint.HintPosition.Normal);

            // Rebuilds all landscape rows after every attempt, successful or not, so stock and the
            // "new" badge refresh.
            UIManager.instance.UIShop.InitLandscapeItems();
        }

        private void OnLockButtonClick()
        {
            DataManager.instance.AddLockedLandscapeIndex(transform.GetSiblingIndex());
        }

        private void OnUnlockButtonClick()
        {
            DataManager.instance.RemoveLockedLandscapeIndex(transform.GetSiblingIndex());
        }

        #endregion
    }
}
