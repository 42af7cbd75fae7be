/*
 * Cycles a wrapping index through selectorItems with previous and next buttons, shows the current
 * item's title and icon, and reports the index through two UnityEvents. OnEnable wires the buttons
 * and resets the index, and OnDisable unwires them. Update copies the current item onto the text
 * and image every frame.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Calletix
{
    public class UISelectorButtonGroup : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private Image icon;

        [SerializeField] private Button prevButton;
        [SerializeField] private Button nextButton;
        [SerializeField] private Button selectButton;

        [SerializeField] private bool useLocalization;

        /// <summary>
        /// Any value outside 0 to Count-1, including the default -1, makes Init start at 0.
        /// </summary>
        public int startIndex = -1;

        public List<SelectorItem> selectorItems;

        public UnityEvent<int> onValueChanged;
        public UnityEvent<int> onButtonPressed;
        private int currentIndex;

        private void OnEnable()
        {
            prevButton.onClick.AddListener(OnPrev);
            nextButton.onClick.AddListener(OnNext);
            selectButton.onClick.AddListener(OnButtonClick);
            // Init runs on every enable, so an index set with SetIndex is replaced the next time
            // the object is enabled.
            Init();
        }

        private void OnDisable()
        {
            prevButton.onClick.RemoveListener(OnPrev);
            nextButton.onClick.RemoveListener(OnNext);
            selectButton.onClick.RemoveListener(OnButtonClick);
        }

        private void Init()
        {
            if (startIndex >= 0 && startIndex < selectorItems.Count)
            {
                currentIndex = startIndex;
            }
            else
            {
                currentIndex = 0;
            }
        }

        private void Update()
        {
            // Update indexes selectorItems without checks, so the list needs at least one entry
            // and currentIndex must be in range. Text and sprite are written only when they differ
            // from the current item.
            if (text != null)
            {
                if (useLocalization)
                {
                    var str = LocHelper.GetTranslation(selectorItems[currentIndex].itemTitle);
                    if (text.text != str)
                    {
                        text.text = str;
                    }
                }
                else
                {
                    if (text.text != selectorItems[currentIndex].itemTitle)
                    {
                        text.text = selectorItems[currentIndex].itemTitle;
                    }
                }
            }

            if (icon != null)
            {
                if (icon.sprite != selectorItems[currentIndex].itemIcon)
                {
                    icon.sprite = selectorItems[currentIndex].itemIcon;
                }
            }
        }
        

        /// <summary>
        /// No range check and no onValueChanged event; the new value is shown from the next Update.
        /// </summary>
        public void SetIndex(int index)
        {
            currentIndex = index;
        }

        private void OnPrev()
        {
            // Adding Count keeps the operand non-negative: with 3 items, index 0 gives (0-1+3)%3 =
            // 2.
            currentIndex = (currentIndex - 1 + selectorItems.Count) % selectorItems.Count;
            onValueChanged.Invoke(currentIndex);
        }

        private void OnNext()
        {
            // With 3 items, index 2 wraps to (2+1)%3 = 0.
            currentIndex = (currentIndex + 1) % selectorItems.Count;
            onValueChanged.Invoke(currentIndex);
        }

        private void OnButtonClick()
        {
            onButtonPressed.Invoke(currentIndex);
        }
    }
}
