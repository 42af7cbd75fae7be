/*
 * Fills one storehouse row for a skin. The name and icon come from its MaterialConfig, and the
 * single type badge comes from skinType. The in-use mark comes from comparing skinIndex with the
 * skin LandscapeManager reports for the active box's surface of the same type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    /// <summary>
    /// 仓库皮肤条目：一个已解锁的地面、水面或壁纸皮肤，标出当前生态箱正在使用的皮肤。
    /// </summary>
    public class UIStoreSkinItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private Image icon;

        [Header("图标")]
        [SerializeField] private GameObject groundIcon;
        [SerializeField] private GameObject waterIcon;
        [SerializeField] private GameObject wallpaperIcon;
        [SerializeField] private GameObject inUseIcon;

        public void Init(MaterialConfig materialConfig)
        {
            nameText.text = LocHelper.GetTranslation(materialConfig.itemName);
            icon.sprite = materialConfig.icon;

            groundIcon.SetActive(materialConfig.skinType == SkinType.Ground);
            waterIcon.SetActive(materialConfig.skinType == SkinType.Water);
            wallpaperIcon.SetActive(materialConfig.skinType == SkinType.Wallpaper);

            // Any skinType other than Ground or Water is compared with the wallpaper index.
            var activeSkinIndex = materialConfig.skinType == SkinType.Ground ? LandscapeManager.instance.GetGroundTypeOfActiveBox() :
                materialConfig.skinType == SkinType.Water ? LandscapeManager.instance.GetWaterTypeOfActiveBox() :
                LandscapeManager.instance.GetWallpaperTypeOfActiveBox();
            // Only the index is compared, so the type chosen above decides which of the active
            // box's surfaces a skin is matched against.
            inUseIcon.SetActive(activeSkinIndex == materialConfig.skinIndex);
        }
    }
}
