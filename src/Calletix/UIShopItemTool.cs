/*
 * Shows one shop row for a tool and sells its next level. Init reads the model and the saved level
 * in DataManager.toolLevels, fills the texts, and decides whether the buy button and price show or
 * a max-level or demo-locked badge does. A click repeats those checks and checks the money. It
 * then pays, raises the level, runs the model's purchase callbacks and asks the shop to rebuild
 * its tool list.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 商店工具条目: the tool's next level. Buying pays the price, raises the tool level and runs
    /// the model's onPurchase callbacks, then rebuilds the tool list.
    /// </summary>
    public class UIShopItemTool : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private TextMeshProUGUI priceText;
        [SerializeField] private Image icon;
        [SerializeField] private Button buyButton;
        [SerializeField] private GameObject maxLevelGO;
        [SerializeField] private GameObject demoLockedGO;

        private ToolModel _toolModel;

        private void OnEnable()
        {
            buyButton.onClick.AddListener(OnBuyButtonClick);
        }

        private void OnDisable()
        {
            buyButton.onClick.RemoveListener(OnBuyButtonClick);
        }

        public void Init(ToolModel toolModel)
        {
            _toolModel = toolModel;
            nameText.text = LocHelper.GetTranslation(toolModel.toolName);
            descriptionText.text = LocHelper.GetTranslation(toolModel.description);
            icon.sprite = toolModel.icon;
            // The model shown is the child at the current level, so the level is the child index.
            int level = DataManager.instance.toolLevels[toolModel.toolIndex];
            // A max-level model shows the translated max label. Otherwise the level number follows
            // the translated level prefix directly, with no separator.
            levelText.text = toolModel.isMaxLevel
                ? LocHelper.GetTranslation("UIShop_Max")
                : $"{LocHelper.GetTranslation("UIShop_Level")}{level}";
            priceText.text = "$ " + NumberFormatter.NumberFormatThreeDigits(toolModel.price, true, true, true);

            // The button and the price show only together, and only when another level exists and
            // the demo allows it. Max level takes priority over demo-locked, so at most one of the
            // two badges is active.
            bool canBuy = !toolModel.isMaxLevel && !toolModel.isDemoLocked;
            buyButton.gameObject.SetActive(canBuy);
            priceText.gameObject.SetActive(canBuy);
            maxLevelGO.SetActive(toolModel.isMaxLevel);
            demoLockedGO.SetActive(!toolModel.isMaxLevel && toolModel.isDemoLocked);
        }

        private void OnBuyButtonClick()
        {
            // Init's conditions are checked again, so a row without a model or one that is no
            // longer buyable does nothing on click.
            if (_toolModel == null || _toolModel.isMaxLevel || _toolModel.isDemoLocked) return;
            // Too little money only shows a hint; nothing is spent and the level is unchanged.
            if (DataManager.instance.GetTotalMoney() < _toolModel.price)
            {
                UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UIShopItemTool_OnBuyButtonClick_2"), false, UIHint.HintPosition.Normal);
                return;
            }

            DataManager.instance.SpentMoney(_toolModel.price);
            SFXManager.Main.Play(RM.instance.spendSfx);
            // Level first: callbacks such as ReduceToolLevel and CheckEfficientFeeding read it.
            DataManager.instance.toolLevels[_toolModel.toolIndex] += 1;
            _toolModel.onPurchase?.Invoke();
            UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UIShopItemTool_OnBuyButtonClick_1"), true, UIHint.HintPosition.Normal);
            // The list is rebuilt so the rows show the raised level.
            UIManager.instance.UIShop.InitToolItems();
        }
    }
}
