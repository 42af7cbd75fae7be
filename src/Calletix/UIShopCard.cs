/*
 * Lets the player buy one kind of card pack. OnEnable wires the button and fills in the localised
 * name and the price. A click asks DataManager to check, charge and roll the pack. On success, the
 * shop opens its unpack view for as many creatures as the pack rolled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 卡包商品: buying pays and rolls the pack's creatures through DataManager, then the shop
    /// opens the unpack view.
    /// </summary>
    public class UIShopCard : MonoBehaviour
    {
        public enum CardType { Gold, Purple, Green, Ground, Water, Air }

        [SerializeField] private CardType cardType;
        [SerializeField] private double price;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI priceText;
        [SerializeField] private Button buyButton;

        private void OnEnable()
        {
            buyButton.onClick.AddListener(OnBuyButtonClick);
            // The translation key is built from the enum name, so Ground looks up
            // "UIShopCard_Ground".
            nameText.text = LocHelper.GetTranslation("UIShopCard_" + cardType);
            priceText.text = "$ " + NumberFormatter.NumberFormatThreeDigits(price, true, true, true);
        }

        private void OnDisable()
        {
            buyButton.onClick.RemoveListener(OnBuyButtonClick);
        }

        private void OnBuyButtonClick()
        {
            var (success, hintMsg) = DataManager.instance.TryBuyCardPack(cardType, price);
            UIManager.instance.UIHint.ShowHint(hintMsg, success, UIHint.HintPosition.Normal);
            // The hint shows whether the purchase worked or not; only a success plays the spend
            // sound and opens the unpack view.
            if (!success) return;
            SFXManager.Main.Play(RM.instance.spendSfx);
            UIManager.instance.UIShop.OpenCardUnpackPanel(DataManager.instance.pendingCardIdleObjects.Count, cardType);
        }
    }
}
