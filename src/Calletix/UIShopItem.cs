using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 商店生物条目: one creature on offer, its adult's type, the price and a buy button.
    /// </summary>
    public class UIShopItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI priceText;
        [SerializeField] private Image icon;
        [SerializeField] private Image typeImage;
        [SerializeField] private GameObject newImage;
        [SerializeField] private Button buyButton;

        private IdleObject _idleObject;

        private void OnEnable()
        {
            buyButton.onClick.AddListener(OnBuyButtonClick);
        }

        private void OnDisable()
        {
            buyButton.onClick.RemoveListener(OnBuyButtonClick);
        }

        public void Init(IdleObject idleObject)
        {
            _idleObject = idleObject;
            nameText.text = idleObject.GetBioName();
            priceText.text = "$ " + NumberFormatter.NumberFormatThreeDigits(idleObject.price, true, true, true);
            icon.sprite = idleObject.icon;
            icon.SetNativeSize();

            // The filter buttons sort by the adult's type, so the badge shows the same.
            IdleObject adult = IdleDatabase.instance.GetIdleObjectById(idleObject.adultIdleID);
            CreatureType type = adult != null ? adult.creatureType : idleObject.creatureType;
            typeImage.sprite = RM.instance.creatureTypeSprites[(int)type];

            newImage.SetActive(DataManager.instance.newUnlockedInsectIndexList.Contains(idleObject.id));
        }

        private void OnBuyButtonClick()
        {
            if (_idleObject == null) return;
            var (success, hintMsg) = DataManager.instance.TryBuyIdleObject(_idleObject);
            // DataManager also clears the row's "new" mark on success.
            UIManager.instance.UIHint.ShowHint(hintMsg, success, UIHint.HintPosition.Normal);
            UIManager.instance.UIShop.InitIdleItems();
        }
    }
}
