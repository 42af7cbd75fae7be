/*
 * Fills one storehouse row for a landscape piece from two sources. The catalogue entry supplies
 * the name, the icon, and the light, tree-path and ground, water and underwater badges.
 * LandscapesDataController's store data for the same id supplies the stock count, skin progress,
 * plant badge, all-skins badge and locked mask. Init sets every text, image and badge, so a reused
 * row keeps nothing from its previous piece.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 仓库造景物条目：库存数量、皮肤解锁进度和是否拥有。One row per catalogue entry, so pieces never
    /// bought show locked.
    /// </summary>
    public class UIStoreLandscapeItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI numberText;
        [SerializeField] private TextMeshProUGUI skinText;
        [SerializeField] private Image icon;

        [Header("图标")]
        [SerializeField] private GameObject lightIcon;
        [SerializeField] private GameObject hasTreePathIcon;
        [SerializeField] private GameObject groundIcon;
        [SerializeField] private GameObject waterIcon;
        [SerializeField] private GameObject underWaterIcon;
        [SerializeField] private GameObject plantIcon;
        [SerializeField] private GameObject allSkinsUnlockedIcon;
        [SerializeField] private GameObject lockedMask;

        public void Init(LandscapeObject landscapeObject)
        {
            var storeData = LandscapesDataController.instance.GetLandscapeStoreData(landscapeObject.id);

            nameText.text = LocHelper.GetTranslation(landscapeObject.itemName);
            icon.sprite = landscapeObject.icon;
            icon.SetNativeSize();

            lightIcon.SetActive(landscapeObject.isLighting);
            hasTreePathIcon.SetActive(landscapeObject.hasTreePath);
            // A piece can list several landscape types, so more than one of these three badges can
            // show at once.
            groundIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.土上));
            waterIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.水上));
            underWaterIcon.SetActive(landscapeObject.landscapeTypeList.Contains(LandscapeType.水底));

            // The stock count is followed by the translated unit word.
            numberText.text = $"{storeData.number} {LocHelper.GetTranslation("UIShop_Item")}";
            // Unlocked skins out of all skins, e.g. "2/3".
            skinText.text = $"{LocHelper.GetTranslation("UIStorehouse_Skin")} {storeData.GetUnlockedCount()}/{storeData.GetSkinExpListCount()}";
            plantIcon.SetActive(storeData.IsPlant());
            allSkinsUnlockedIcon.SetActive(storeData.IsAllSkinsUnlocked());
            // Owned means placed somewhere or in stock.
            lockedMask.SetActive(!storeData.HasLandscape());
        }
    }
}
