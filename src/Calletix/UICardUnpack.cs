/*
 * Runs the pack-opening step of the shop. Init shows the card count and, of the six pack variants,
 * only the one for the card type, with its animator off and its image fully visible. Clicking a
 * pack hides its image, starts its animator and hides the count. One second later the shop's card
 * select panel opens. The six click handlers are the same apart from the variant they touch.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UICardUnpack : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI countText;
        [SerializeField] private GameObject gold;
        [SerializeField] private GameObject purple;
        [SerializeField] private GameObject green;
        [SerializeField] private GameObject ground;
        [SerializeField] private GameObject water;
        [SerializeField] private GameObject air;
        [SerializeField] private Animator goldAnimator;
        [SerializeField] private Animator purpleAnimator;
        [SerializeField] private Animator greenAnimator;
        [SerializeField] private Animator groundAnimator;
        [SerializeField] private Animator waterAnimator;
        [SerializeField] private Animator airAnimator;
        /// <summary>
        /// The default show colour is opaque white, and the hide colour is the same white with
        /// alpha 0, which makes an image invisible.
        /// </summary>
        [SerializeField] private Color showColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private Color hideColor = new Color(1f, 1f, 1f, 0f);
        [SerializeField] private Button goldButton;
        [SerializeField] private Button purpleButton;
        [SerializeField] private Button greenButton;
        [SerializeField] private Button groundButton;
        [SerializeField] private Button waterButton;
        [SerializeField] private Button airButton;
        [SerializeField] private Image goldImage;
        [SerializeField] private Image purpleImage;
        [SerializeField] private Image greenImage;
        [SerializeField] private Image groundImage;
        [SerializeField] private Image waterImage;
        [SerializeField] private Image airImage;

        private void OnEnable()
        {
            goldButton.onClick.AddListener(OnGoldButtonClick);
            purpleButton.onClick.AddListener(OnPurpleButtonClick);
            greenButton.onClick.AddListener(OnGreenButtonClick);
            groundButton.onClick.AddListener(OnGroundButtonClick);
            waterButton.onClick.AddListener(OnWaterButtonClick);
            airButton.onClick.AddListener(OnAirButtonClick);
        }

        private void OnDisable()
        {
            goldButton.onClick.RemoveListener(OnGoldButtonClick);
            purpleButton.onClick.RemoveListener(OnPurpleButtonClick);
            greenButton.onClick.RemoveListener(OnGreenButtonClick);
            groundButton.onClick.RemoveListener(OnGroundButtonClick);
            waterButton.onClick.RemoveListener(OnWaterButtonClick);
            airButton.onClick.RemoveListener(OnAirButtonClick);
        }

        public void Init(int count, UIShopCard.CardType cardType)
        {
            // Shows the count as "x" plus the number, for example "x 5", and shows the text again
            // in case an earlier click hid it.
            countText.text = $"x {count}";
            countText.gameObject.SetActive(true);
            // Exactly one of the six variant objects stays active: the one matching cardType.
            gold.SetActive(cardType == UIShopCard.CardType.Gold);
            purple.SetActive(cardType == UIShopCard.CardType.Purple);
            green.SetActive(cardType == UIShopCard.CardType.Green);
            ground.SetActive(cardType == UIShopCard.CardType.Ground);
            water.SetActive(cardType == UIShopCard.CardType.Water);
            air.SetActive(cardType == UIShopCard.CardType.Air);
            // All animators start disabled, so no opening animation plays until a click enables
            // the matching one.
            goldAnimator.enabled = false;
            purpleAnimator.enabled = false;
            greenAnimator.enabled = false;
            groundAnimator.enabled = false;
            waterAnimator.enabled = false;
            airAnimator.enabled = false;
            // Every image is set back to the show colour, undoing the hide colour from any earlier
            // opening.
            goldImage.color = showColor;
            purpleImage.color = showColor;
            greenImage.color = showColor;
            groundImage.color = showColor;
            waterImage.color = showColor;
            airImage.color = showColor;
        }

        private void OnGoldButtonClick()
        {
            // The static image is hidden and the animator is enabled, so the animation takes its
            // place. The count text is hidden while it plays.
            goldImage.color = hideColor;
            goldAnimator.enabled = true;
            countText.gameObject.SetActive(false);
            // Each click starts its own coroutine, and each coroutine opens the select panel once
            // its second has passed.
            StartCoroutine(WaitForEnd());
        }

        /// <summary>
        /// Same sequence as the gold handler, for the purple variant.
        /// </summary>
        private void OnPurpleButtonClick()
        {
            purpleImage.color = hideColor;
            purpleAnimator.enabled = true;
            countText.gameObject.SetActive(false);
            StartCoroutine(WaitForEnd());
        }

        /// <summary>
        /// Same sequence for the green variant.
        /// </summary>
        private void OnGreenButtonClick()
        {
            greenImage.color = hideColor;
            greenAnimator.enabled = true;
            countText.gameObject.SetActive(false);
            StartCoroutine(WaitForEnd());
        }

        /// <summary>
        /// Same sequence for the ground variant.
        /// </summary>
        private void OnGroundButtonClick()
        {
            groundImage.color = hideColor;
            groundAnimator.enabled = true;
            countText.gameObject.SetActive(false);
            StartCoroutine(WaitForEnd());
        }

        /// <summary>
        /// Same sequence for the water variant.
        /// </summary>
        private void OnWaterButtonClick()
        {
            waterImage.color = hideColor;
            waterAnimator.enabled = true;
            countText.gameObject.SetActive(false);
            StartCoroutine(WaitForEnd());
        }

        /// <summary>
        /// Same sequence for the air variant.
        /// </summary>
        private void OnAirButtonClick()
        {
            airImage.color = hideColor;
            airAnimator.enabled = true;
            countText.gameObject.SetActive(false);
            StartCoroutine(WaitForEnd());
        }

        private IEnumerator WaitForEnd()
        {
            // WaitForSeconds uses scaled time, so a changed Time.timeScale stretches or shortens
            // this delay.
            yield return new WaitForSeconds(1);
            // Unity stops a coroutine when its GameObject is deactivated. If this object is hidden
            // before the second has passed, the select panel is not opened from here.
            UIManager.instance.UIShop.OpenCardSelectPanel();
        }
    }
}
