/*
 * Shows one selectable skin entry, filled from a MaterialConfig by Init with its name, icon,
 * category and index. Each frame, Update asks LandscapeManager which skin the active box uses for
 * this category and shows the check mark only on the matching entry. Clicking applies this skin
 * through ChangeSkin.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UISkinItem : MonoBehaviour
    {
        [Header("关联")]
        [SerializeField]
        private TextMeshProUGUI nameText;

        [SerializeField] private Image icon;
        [SerializeField] private Image checkMark;
        [SerializeField] private Button selectButton;

        /// <summary>
        /// skinType picks which of the active box's three skin slots this entry compares against
        /// and changes, and skinIndex is the value matched within that slot.
        /// </summary>
        [Header("数据")] [SerializeField] private SkinType skinType;
        [SerializeField] private int skinIndex;


        private void OnEnable()
        {
            selectButton.onClick.AddListener(OnSelectButtonClick);
        }

        private void OnDisable()
        {
            selectButton.onClick.RemoveListener(OnSelectButtonClick);
        }

        public void Init(MaterialConfig materialConfig)
        {
            nameText.text = LocHelper.GetTranslation(materialConfig.itemName);
            icon.sprite = materialConfig.icon;
            skinType = materialConfig.skinType;
            skinIndex = materialConfig.skinIndex;
        }

        private void Update()
        {
            // Polling every frame keeps the check mark current after any skin change without
            // needing an event.
            switch (skinType)
            {
                case SkinType.Ground:
                    checkMark.gameObject.SetActive(LandscapeManager.instance.GetGroundTypeOfActiveBox() == skinIndex);
                    break;
                case SkinType.Water:
                    checkMark.gameObject.SetActive(LandscapeManager.instance.GetWaterTypeOfActiveBox() == skinIndex);
                    break;
                case SkinType.Wallpaper:
                    checkMark.gameObject.SetActive(LandscapeManager.instance.GetWallpaperTypeOfActiveBox() == skinIndex);
                    break;
                default:
                    // Any SkinType other than Ground, Water or Wallpaper throws here on every
                    // frame.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnSelectButtonClick()
        {
            LandscapeManager.instance.ChangeSkin(skinType, skinIndex);
        }
    }
}
