/*
 * Shows the pending cards from DataManager in a fixed set of card slots and offers three bulk
 * actions. The get mutation button removes the mutated pending objects, then closes the panel or
 * rebuilds it. The get all button just closes the panel. The sell all button calls
 * SellAllPendingCardIdleObjects and then closes. Button listeners are bound only while the panel
 * is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UICardSelect : MonoBehaviour
    {
        [SerializeField] private List<UICardItem> cardItems;
        [SerializeField] private Button getMutationButton;
        [SerializeField] private Button getAllButton;
        [SerializeField] private Button sellAllButton;

        private void OnEnable()
        {
            getMutationButton.onClick.AddListener(OnGetMutationButtonClick);
            getAllButton.onClick.AddListener(OnGetAllButtonClick);
            sellAllButton.onClick.AddListener(OnSellAllButtonClick);
        }

        private void OnDisable()
        {
            getMutationButton.onClick.RemoveListener(OnGetMutationButtonClick);
            getAllButton.onClick.RemoveListener(OnGetAllButtonClick);
            sellAllButton.onClick.RemoveListener(OnSellAllButtonClick);
        }

        public void Init()
        {
            foreach (var cardItem in cardItems)
            {
                // Every slot is hidden first, so slots left over from a longer earlier list do not
                // stay visible.
                cardItem.gameObject.SetActive(false);
            }

            var pendingCardList = DataManager.instance.pendingCardIdleObjects;
            for (int i = 0; i < pendingCardList.Count; ++i)
            {
                // Pending objects beyond the number of slots are not shown, but they remain in the
                // pending list.
                if (i >= cardItems.Count)
                    break;
                cardItems[i].gameObject.SetActive(true);
                cardItems[i].Init(pendingCardList[i]);
            }

            // The mutation button shows only when IsPendingCardIdleObjectMutated returns true.
            getMutationButton.gameObject.SetActive(DataManager.instance.IsPendingCardIdleObjectMutated());
        }

        private void OnGetMutationButtonClick()
        {
            DataManager.instance.RemoveMutatedPendingCardIdleObjects();
            
            if (DataManager.instance.IsPendingCardIdleObjectNull())
            {
                UIManager.instance.UIShop.CloseUICardSelect();
            }
            else
            {
                UIManager.instance.UIShop.InitUICardSelect();
            }
        }

        private void OnGetAllButtonClick()
        {
            // The pending list is not changed here; the panel only closes.
            UIManager.instance.UIShop.CloseUICardSelect();
        }

        private void OnSellAllButtonClick()
        {
            DataManager.instance.SellAllPendingCardIdleObjects();
            UIManager.instance.UIShop.CloseUICardSelect();
        }
    }
}
