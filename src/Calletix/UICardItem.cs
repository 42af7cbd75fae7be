/*
 * Shows one pending IdleObject as a card with its name, icon, colours chosen by colorType, and a
 * mutation star. Clicking the card removes that object from DataManager's pending list. The shop
 * then closes the selection when the list is empty, or rebuilds it through InitUICardSelect
 * otherwise.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UICardItem : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private Image bg;
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private GameObject mutationStar;
        [SerializeField] private Color color1;
        [SerializeField] private Color color2;
        [SerializeField] private Color color3;
        [SerializeField] private Color color4;
        [SerializeField] private Color textColor1;
        [SerializeField] private Color textColor2;
        [SerializeField] private Color textColor3;
        [SerializeField] private Color textColor4;

        /// <summary>
        /// Set by Init and passed to DataManager when the card is clicked.
        /// </summary>
        private IdleObject _idleObject;

        private void OnEnable()
        {
            button.onClick.AddListener(OnButtonClick);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            // Removing the object first lets the emptiness check below see the updated list.
            DataManager.instance.RemovePendingCardIdleObject(_idleObject);
            
            if (DataManager.instance.IsPendingCardIdleObjectNull())
            {
                UIManager.instance.UIShop.CloseUICardSelect();
            }
            else
            {
                UIManager.instance.UIShop.InitUICardSelect();
            }
        }

        public void Init(IdleObject idle)
        {
            _idleObject = idle;
            nameText.text = idle.bioName;
            // The scale is reset because cards are reused, so a shrink from a previous icon would
            // otherwise carry over.
            icon.rectTransform.localScale = Vector3.one;
            icon.sprite = idle.icon;
            // SetNativeSize sets sizeDelta to the sprite's size, and the checks below read that
            // size.
            icon.SetNativeSize();
            // Shrinks large icons so their longer side is 100 units while keeping their aspect
            // ratio. A native size of 250 x 200 gives a scale of 0.4.
            if (icon.rectTransform.sizeDelta.x > 100)
            {
                var scaleX = 100 / icon.rectTransform.sizeDelta.x;
                icon.rectTransform.localScale = new Vector3(scaleX, scaleX, 1f);
            }

            // This branch only runs for icons taller than wide, and it replaces the width-based
            // scale. For 120 x 300 the first branch sets 100/120, then this one sets 100/300,
            // which is about 0.333, giving about 40 x 100.
            if (icon.rectTransform.sizeDelta.y > 100 && icon.rectTransform.sizeDelta.y > icon.rectTransform.sizeDelta.x)
            {
                var scaleY = 100 / icon.rectTransform.sizeDelta.y;
                icon.rectTransform.localScale = new Vector3(scaleY, scaleY, 1f);
            }

            // A and B share the first colour pair, and C and D share the second. E uses the third
            // pair and F the fourth. Any other value throws, which leaves the mutation star unset.
            switch (idle.colorType)
            {
                case ColorType.A:
                    bg.color = color1;
                    nameText.color = textColor1;
                    break;
                case ColorType.B:
                    bg.color = color1;
                    nameText.color = textColor1;
                    break;
                case ColorType.C:
                    bg.color = color2;
                    nameText.color = textColor2;
                    break;
                case ColorType.D:
                    bg.color = color2;
                    nameText.color = textColor2;
                    break;
                case ColorType.E:
                    bg.color = color3;
                    nameText.color = textColor3;
                    break;
                case ColorType.F:
                    bg.color = color4;
                    nameText.color = textColor4;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            mutationStar.SetActive(idle.isMutated);
        }
    }
}
