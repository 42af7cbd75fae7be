/*
 * Fills a detail panel for one selected IdleObject and keeps it in step with that object while it
 * is open. Init must run first: it stores the object, reads whether it sits in the mate box,
 * positions the panel, and sets icons, income and value text, visible buttons, selector entries
 * and the color theme. Update then refreshes the exp text, exp bar and sell button every frame
 * from the stored object, and hides the panel once that reference is null. Button and selector
 * callbacks, wired in OnEnable and unwired in OnDisable, pass the stored object to DataManager or
 * the mate box controller and show the returned hint message through UIHint.
 */
using System.Collections.Generic;
using ModelShark;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace Calletix
{
    /// <summary>
    /// 展示各项详细信息的信息面板
    /// </summary>
    public class UIIdleInfoPanel : MonoBehaviour
    {
        // 图标相关
        [Header("图标部分")]
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private Image icon;
        [SerializeField] private Image typeMask;
        [SerializeField] private Image colorTexture;
        [SerializeField] private GameObject positiveIncomeIcon;
        [SerializeField] private GameObject negativeIncomeIcon;
        [SerializeField] private GameObject lightingIcon;
        [SerializeField] private GameObject singingIcon;
        [SerializeField] private GameObject singleColorIcon;
        [SerializeField] private GameObject hasPupaIcon;
        /// <summary>
        /// Init force-hides every trigger in this list, so a tooltip opened for the previous object
        /// does not stay up.
        /// </summary>
        [SerializeField] private List<TooltipTrigger> tooltipTriggers;

        // 文字相关
        [Header("文字部分")]
        [SerializeField] private TextMeshProUGUI expText;
        [SerializeField] private TextMeshProUGUI sizeText;
        [SerializeField] private TextMeshProUGUI incomeText;
        [SerializeField] private TextMeshProUGUI valueText;
        [SerializeField] private TextMeshProUGUI incomeMultiplierText;

        // 按钮相关
        [Header("按钮部分")]
        [SerializeField] private Button sellButton;
        [SerializeField] private Button mateBoxButton;
        [SerializeField] private UISelectorButtonGroup moveSelector;
        [SerializeField] private UISelectorButtonGroup returnSelector;
        [SerializeField] private GameObject lockButtonHolder;
        [SerializeField] private Button lockButton;
        [SerializeField] private Button unlockButton;

        // 改名相关
        [Header("改名部分")]
        [SerializeField] private Button renameButton;
        [SerializeField] private Button confirmRenameButton;
        [SerializeField] private TMP_InputField renameInputField;

        // 颜色相关
        [Header("颜色部分")]
        [SerializeField] private List<Color> titleColors;
        [SerializeField] private List<Color> bgColors;
        [SerializeField] private List<Color> textColors;
        [SerializeField] private List<Color> buttonColors;
        [SerializeField] private List<Color> buttonTextColors;

        /// <summary>
        /// Each group is painted from the color list of the same kind above. InitColors indexes all
        /// of them with one color index, so every color list needs an entry at each index that
        /// value can take.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> titleColorGroup;
        [SerializeField] private List<Image> bgColorGroup;
        [SerializeField] private List<TextMeshProUGUI> textColorGroup;
        [SerializeField] private List<Image> buttonColorGroup;
        [SerializeField] private List<TextMeshProUGUI> buttonTextColorGroup;
        [SerializeField] private GameObject topRightCorner;

        /// <summary>
        /// sizeImage is shown only for GrowthStage.成虫, the same rule as sizeText. mutationImage
        /// follows isMutated.
        /// </summary>
        [SerializeField] private GameObject sizeImage;
        [SerializeField] private GameObject mutationImage;

        // 内部引用
        private IdleObject idleObject;  // 当前显示的idleObject

        /// <summary>
        /// Read once in Init from IdleObject.IsInMateBox and not re-read in Update. It decides
        /// panel position, income text, which buttons and selectors appear, and where callbacks
        /// place hints: TopLeft when true.
        /// </summary>
        private bool isInMateBox;  // 是否在配种箱中

        /// <summary>
        /// Listeners are added here and removed in OnDisable in matching pairs, so turning the
        /// panel off and on does not stack duplicate handlers on the same buttons.
        /// </summary>
        private void OnEnable()
        {
            sellButton.onClick.AddListener(OnSell);
            mateBoxButton.onClick.AddListener(OnMateBoxButtonPressed);
            moveSelector.onButtonPressed.AddListener(OnMoveSelectorButtonPressed);
            returnSelector.onButtonPressed.AddListener(OnReturnSelectorButtonPressed);
            lockButton.onClick.AddListener(OnLockButtonPressed);
            unlockButton.onClick.AddListener(OnUnlockButtonPressed);
            renameButton.onClick.AddListener(OnRenameButtonPressed);
            confirmRenameButton.onClick.AddListener(OnConfirmRenameButtonPressed);
        }

        private void OnDisable()
        {
            sellButton.onClick.RemoveListener(OnSell);
            mateBoxButton.onClick.RemoveListener(OnMateBoxButtonPressed);
            moveSelector.onButtonPressed.RemoveListener(OnMoveSelectorButtonPressed);
            returnSelector.onButtonPressed.RemoveListener(OnReturnSelectorButtonPressed);
            lockButton.onClick.RemoveListener(OnLockButtonPressed);
            unlockButton.onClick.RemoveListener(OnUnlockButtonPressed);
            renameButton.onClick.RemoveListener(OnRenameButtonPressed);
            confirmRenameButton.onClick.RemoveListener(OnConfirmRenameButtonPressed);
        }

        /// <summary>
        /// 初始化面板
        /// </summary>
        public void Init(IdleObject idle)
        {
            // The field must be set before InitColors, the selector setup and the callbacks run,
            // since all of them read it.
            idleObject = idle;
            isInMateBox = idleObject.IsInMateBox();

            // Outside the mate box the panel goes to the side opposite the cursor: a cursor on the
            // left half puts it at infoRightPosition, otherwise at infoLeftPosition. Inside the
            // mate box its position is left unchanged.
            if (!isInMateBox)
            {
                if (CursorManager.IsMouseOnLeftHalf())
                {
                    transform.position = UIManager.instance.UIHud.infoRightPosition.position;
                }
                else
                {
                    transform.position = UIManager.instance.UIHud.infoLeftPosition.position;
                }
            }

            // 图标相关
            nameText.text = idleObject.GetBioName();
            nameText.gameObject.SetActive(true);

            icon.sprite = idleObject.icon;
            // Mutated objects get the shared mutation material. Setting null otherwise keeps a
            // material set for an earlier object from carrying over when Init runs again.
            icon.material = idleObject.isMutated ? RM.instance.mutationDefaultMaterial : null;
            icon.SetNativeSize();
            // GrowthStage.树洞 ignores the object's own type and color and uses entry 0 of every
            // sprite and color table. Other stages index creatureTypeSprites by creatureType and
            // both color tables by colorType.
            if(idleObject.growthStage == GrowthStage.树洞) {
                typeMask.sprite = RM.instance.creatureTypeSprites[0];
                typeMask.color = RM.instance.creatureColors[0];
                colorTexture.sprite = RM.instance.creatureColorSprites[0];
            } else {
                typeMask.sprite = RM.instance.creatureTypeSprites[(int)idleObject.creatureType];
                typeMask.color = RM.instance.creatureColors[(int)idleObject.colorType];
                colorTexture.sprite = RM.instance.creatureColorSprites[(int)idleObject.colorType];
            }
            
            lightingIcon.SetActive(idleObject.GetIsLighting());
            singingIcon.SetActive(idleObject.isSingingInsect);
            singleColorIcon.SetActive(idleObject.isSingleColor);
            hasPupaIcon.SetActive(idleObject.HasPupaStage());

            // Both income icons compare incomeMultiplier to 1: a multiplier of 1.2 shows the
            // positive icon, 0.8 the negative one, and neither shows in the mate box.
            positiveIncomeIcon.SetActive(!isInMateBox && idleObject.incomeMultiplier > 1f);
            negativeIncomeIcon.SetActive(!isInMateBox && idleObject.incomeMultiplier < 1f);
            // When the multiplier is about 1 but sideEffectText is not empty, the positive icon is
            // still turned on, so a side effect with no income change gets an icon too.
            if (!isInMateBox && idleObject.sideEffectText != "" && Mathf.Approximately(idleObject.incomeMultiplier, 1f))
            {
                positiveIncomeIcon.SetActive(true);
            }

            // 尺寸相关
            if (idleObject.growthStage == GrowthStage.成虫)
            {
                sizeText.gameObject.SetActive(true);
                // F2 gives two decimals: a size of 3.456 shows as 3.46cm.
                sizeText.text = string.Format("{0:F2}cm", idleObject.size);
            }
            else
            {
                sizeText.gameObject.SetActive(false);
            }


            // 文字相关
            if (isInMateBox)
            {
                // In the mate box the base income is shown with an extra line holding the
                // UIIdleInfoPanel_NoIncome text, and the multiplier is not applied.
                incomeText.text = $"{LocHelper.GetTranslation("UIIdleInfoPanel_Income")}: ${NumberFormatter.NumberFormatThreeDigits(idleObject.income, true, true, true)}{LocHelper.GetTranslation("UIIdleInfoPanel_Day")}\n<size=75%>({LocHelper.GetTranslation("UIIdleInfoPanel_NoIncome")})</size>";
            }
            else if (Mathf.Approximately(idleObject.incomeMultiplier, 1))
            {
                // With a multiplier of about 1, only the base income is shown, without the
                // percentage line.
                string incomeString =
                    NumberFormatter.NumberFormatThreeDigits(idleObject.income, true, true, true);
                incomeText.text = $"{LocHelper.GetTranslation("UIIdleInfoPanel_Income")}: ${incomeString}{LocHelper.GetTranslation("UIIdleInfoPanel_Day")}";
            }
            else
            {
                // Otherwise the shown income is the multiplied value, and a second line gives the
                // multiplier minus one as a signed percentage. Income 100 with multiplier 1.25
                // shows 125 and passes 0.25 to FloatToSignedPercentage.
                string incomeString =
                    NumberFormatter.NumberFormatThreeDigits(
                        idleObject.income * idleObject.incomeMultiplier, true, true, true);
                string incomeMultiplierString =
                    NumberFormatter.FloatToSignedPercentage(idleObject.incomeMultiplier - 1, false);
                incomeText.text = $"{LocHelper.GetTranslation("UIIdleInfoPanel_Income")}: ${incomeString}{LocHelper.GetTranslation("UIIdleInfoPanel_Day")}\n<size=75%>({LocHelper.GetTranslation("UIIdleInfoPanel_Income")}{incomeMultiplierString})</size>";
            }

            // The shown value is price scaled by RM.instance.sellPriceRate: price 200 at a rate of
            // 0.5 would show 100.
            valueText.text = $"{LocHelper.GetTranslation("UIIdleInfoPanel_Value")}: ${NumberFormatter.NumberFormatThreeDigits(idleObject.price * RM.instance.sellPriceRate, true, true, true)}";
            incomeMultiplierText.text = idleObject.sideEffectText;

            sellButton.gameObject.SetActive(!isInMateBox);
            // The mate box button needs the object outside the mate box and at GrowthStage.成虫. The
            // id 3 check runs afterwards, so it overrides both conditions.
            mateBoxButton.gameObject.SetActive(!isInMateBox && idleObject.growthStage == GrowthStage.成虫);
            if (idleObject.id == 3)
            {
                mateBoxButton.gameObject.SetActive(false);
            }

            // At most one selector can show: move outside the mate box, return inside it. Each is
            // subject to further checks in its own setup method.
            InitMoveSelector(!isInMateBox);
            InitReturnSelector(isInMateBox);

            // Exactly one of lock and unlock is visible, chosen by canSell. The callbacks swap
            // them again after changing canSell.
            lockButton.gameObject.SetActive(!idleObject.canSell);
            unlockButton.gameObject.SetActive(idleObject.canSell);

            // Resets the rename controls, so an unfinished rename begun for an earlier object is
            // dropped.
            renameButton.gameObject.SetActive(true);
            confirmRenameButton.gameObject.SetActive(false);
            renameInputField.gameObject.SetActive(false);

            foreach (TooltipTrigger trigger in tooltipTriggers)
            {
                trigger.ForceHideTooltip();
            }

            InitColors();

            sizeImage.SetActive(idleObject.growthStage == GrowthStage.成虫);
            mutationImage.SetActive(idleObject.isMutated);
        }

        /// <summary>
        /// Picks one index from colorType, forced to 0 for GrowthStage.树洞 as the sprites are in
        /// Init. Each color list's entry at that index goes to every element of its group. An index
        /// past the end of any color list throws ArgumentOutOfRangeException. topRightCorner shows
        /// only when the index is 5.
        /// </summary>
        private void InitColors()
        {
            int colorIndex = (int)idleObject.colorType;
            
            if (idleObject.growthStage == GrowthStage.树洞) {
                colorIndex = 0;
            }
            
            foreach (TextMeshProUGUI im in titleColorGroup)
            {
                im.color = titleColors[colorIndex];
            }

            foreach (Image im in bgColorGroup)
            {
                im.color = bgColors[colorIndex];
            }

            foreach (TextMeshProUGUI im in textColorGroup)
            {
                im.color = textColors[colorIndex];
            }

            foreach (Image im in buttonColorGroup)
            {
                im.color = buttonColors[colorIndex];
            }

            foreach (TextMeshProUGUI im in buttonTextColorGroup)
            {
                im.color = buttonTextColors[colorIndex];
            }

            topRightCorner.SetActive(colorIndex == 5);
        }

        /// <summary>
        /// Lists every unlocked box except the active one as a move target. With one unlocked box
        /// or fewer the selector is hidden. Because the active box is skipped, an item's position
        /// is not its box index, so each item stores the index: boxes 0, 1 and 2 with box 1 active
        /// give items linked to 0 and 2.
        /// </summary>
        private void InitMoveSelector(bool isActive)
        {
            if (!isActive || DataManager.instance.unlockedBoxes.Count <= 1)
            {
                moveSelector.gameObject.SetActive(false);
                return;
            }

            // The group is switched off while its item list is replaced and on again afterwards,
            // so it goes through its disable and enable handling with the new items in place.
            moveSelector.gameObject.SetActive(false);

            moveSelector.selectorItems.Clear();

            for (int i = 0; i < DataManager.instance.unlockedBoxes.Count; i++)
            {
                // 跳过当前箱子
                if (i == DataManager.instance.activeBoxIndex) continue;

                BoxData box = DataManager.instance.unlockedBoxes[i];
                moveSelector.selectorItems.Add(new SelectorItem(
                    $"{LocHelper.GetTranslation("UIIdleInfoPanel_Move")}{LocHelper.GetTranslation(box.boxName)}", 
                    i
                ));
            }

            moveSelector.gameObject.SetActive(true);
        }

        /// <summary>
        /// Lists all unlocked boxes, the active one included, as return targets from the mate box.
        /// It is hidden outside the mate box and for GrowthStage.交配中 or GrowthStage.树洞. No box is
        /// skipped, so item position i always equals box index i.
        /// </summary>
        private void InitReturnSelector(bool isActive)
        {
            if (!isActive)
            {
                returnSelector.gameObject.SetActive(false);
                return;
            }

            GrowthStage growthStage = idleObject.growthStage;
            if (growthStage == GrowthStage.交配中 || growthStage == GrowthStage.树洞)
            {
                returnSelector.gameObject.SetActive(false);
                return;
            }

            returnSelector.gameObject.SetActive(false);

            returnSelector.selectorItems.Clear();
            for (int i = 0; i < DataManager.instance.unlockedBoxes.Count; i++)
            {
                BoxData box = DataManager.instance.unlockedBoxes[i];
                returnSelector.selectorItems.Add(new SelectorItem(
                    $"{LocHelper.GetTranslation("UIIdleInfoPanel_Back")}{LocHelper.GetTranslation(box.boxName)}", i));
            }

            returnSelector.gameObject.SetActive(true);
        }

        #region Button Callbacks

        /// <summary>
        /// Selling is handed to DataManager with the stored object. Init shows this button only
        /// outside the mate box, and Update makes it interactable only while canSell is true.
        /// </summary>
        private void OnSell()
        {
            DataManager.instance.TrySellIdleObject(idleObject, false);
        }

        /// <summary>
        /// The result carries success, isMateSuccess and hintMsg. A successful move that also mated
        /// shows the hint with the Sex image. Other successes and failures pass the success flag to
        /// the hint. Hints go to TopLeft when the panel was opened in the mate box.
        /// </summary>
        private void OnMateBoxButtonPressed()
        {
            var result = DataManager.instance.mateBoxController.TryMoveToMateBox(idleObject);
            if (result.success)
            {
                if (result.isMateSuccess) // 交配出蛹
                {
                    UIManager.instance.UIHint.ShowHint(result.hintMsg, UIHint.ImageType.Sex, isInMateBox ? UIHint.HintPosition.TopLeft : UIHint.HintPosition.Normal);
                }
                else
                {
                    UIManager.instance.UIHint.ShowHint(result.hintMsg, true, isInMateBox ? UIHint.HintPosition.TopLeft : UIHint.HintPosition.Normal);
                }
            }
            else
            {
                UIManager.instance.UIHint.ShowHint(result.hintMsg, false, isInMateBox ? UIHint.HintPosition.TopLeft : UIHint.HintPosition.Normal);
            }
        }

        /// <summary>
        /// The selector reports an item position. indexLinked turns it into a box index because
        /// InitMoveSelector skipped the active box.
        /// </summary>
        private void OnMoveSelectorButtonPressed(int index)
        {
            int boxIndex = moveSelector.selectorItems[index].indexLinked;
            var result = DataManager.instance.MoveIdleObjectToBox(idleObject, boxIndex);
            UIManager.instance.UIHint.ShowHint(result.hintMsg, result.success, isInMateBox ? UIHint.HintPosition.TopLeft : UIHint.HintPosition.Normal);
        }

        /// <summary>
        /// Unlike the move handler, this uses the position directly as the box index, which holds
        /// because InitReturnSelector adds every unlocked box in order. Hint handling matches
        /// OnMateBoxButtonPressed.
        /// </summary>
        private void OnReturnSelectorButtonPressed(int index)
        {
            int boxIndex = index;

            var result = DataManager.instance.mateBoxController.MoveIdleObjectFromMateBoxToBox(idleObject, boxIndex);
            if (result.success)
            {
                if (result.isMateSuccess) // 交配出蛹
                {
                    UIManager.instance.UIHint.ShowHint(result.hintMsg, UIHint.ImageType.Sex, isInMateBox ? UIHint.HintPosition.TopLeft : UIHint.HintPosition.Normal);
                }
                else
                {
                    UIManager.instance.UIHint.ShowHint(result.hintMsg, true, isInMateBox ? UIHint.HintPosition.TopLeft : UIHint.HintPosition.Normal);
                }
            }
            else
            {
                UIManager.instance.UIHint.ShowHint(result.hintMsg, false, isInMateBox ? UIHint.HintPosition.TopLeft : UIHint.HintPosition.Normal);
            }
        }

        /// <summary>
        /// lockButton is visible while canSell is false, so pressing it makes the object sellable
        /// and swaps the visible button. For id 3 this is refused with a failure hint until
        /// completedTutorialStepIndex reaches 21.
        /// </summary>
        private void OnLockButtonPressed()
        {
            if (idleObject.id == 3 && DataManager.instance.completedTutorialStepIndex < 21)
            {
                UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UnlockGuide"), false, UIHint.HintPosition.Normal);
                return;
            }

            idleObject.canSell = true;
            lockButton.gameObject.SetActive(false);
            unlockButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reverses OnLockButtonPressed, without the id 3 check. Clearing canSell makes Update set
        /// the sell button non-interactable on the next frame.
        /// </summary>
        private void OnUnlockButtonPressed()
        {
            idleObject.canSell = false;
            lockButton.gameObject.SetActive(true);
            unlockButton.gameObject.SetActive(false);
        }

        #endregion

        /// <summary>
        /// Runs every frame while the panel is active, so changes made elsewhere to exp, stage and
        /// canSell show without calling Init again. Text set only in Init, such as income and name,
        /// is not refreshed here.
        /// </summary>
        private void Update()
        {
            // 消失条件：选中对象为null
            if (idleObject == null)
            {
                gameObject.SetActive(false);
                return;
            }

            // 阶段和exp
            if (idleObject.growthStage == GrowthStage.成虫)
            {
                expText.text = LocHelper.GetTranslation("UIIdleInfoPanel_Mature");
            }
            else
            {
                // Exp is cast to int for display, so 12.7 of 30 shows as 12/30.
                expText.text = $"{LocHelper.GetTranslation("UIIdleInfoPanel_Exp")}: {(int)idleObject.exp}/{idleObject.nextStageExp}";
            }

            
            UpdateExpBar();

            // 交互
            sellButton.interactable = idleObject.canSell;
        }

        /// <summary>
        /// Re-initialized every frame from UpdateExpBar rather than once in Init.
        /// </summary>
        [SerializeField] private UIExpBar expBar;
        /// <summary>
        /// The bar layout follows the length of familyIDList: 4 entries give a two-stage bar and 5
        /// give a three-stage bar. Any other length logs an error unless the id is 3, and then
        /// draws a full two-stage bar at GrowthStage.成虫 with 100 of 100.
        /// </summary>
        private void UpdateExpBar()
        {
            if (idleObject.familyIDList.Count == 4)
            {
                expBar.InitTwoStageExpBar(idleObject.growthStage, idleObject.exp, idleObject.nextStageExp);
            }
            else if (idleObject.familyIDList.Count == 5)
            {
                expBar.InitThreeStageExpBar(idleObject.growthStage, idleObject.exp, idleObject.nextStageExp);
            }
            else
            {
                if (idleObject.id != 3)
                {
                    Debug.LogError("IdleObject FamilyIDList Error: " + idleObject.id);
                }
                expBar.InitTwoStageExpBar(GrowthStage.成虫, 100f, 100f);
            }
        }

        /// <summary>
        /// Returns the object last passed to Init, or null if Init has not run yet.
        /// </summary>
        public IdleObject GetIdleObject()
        {
            return idleObject;
        }

        #region 改名
        /// <summary>
        /// Hides the name label, shows the input field filled with the current name, and swaps the
        /// rename button for the confirm button.
        /// </summary>
        private void OnRenameButtonPressed()
        {
            nameText.gameObject.SetActive(false);
            renameButton.gameObject.SetActive(false);
            confirmRenameButton.gameObject.SetActive(true);
            renameInputField.gameObject.SetActive(true);
            renameInputField.text = idleObject.GetBioName();
        }

        /// <summary>
        /// Leading and trailing whitespace is trimmed before SetCustomName. The label is then read
        /// back through GetBioName rather than copied from the input, so it shows whatever name the
        /// object now reports.
        /// </summary>
        private void OnConfirmRenameButtonPressed()
        {
            string name = renameInputField.text.Trim();
            idleObject.SetCustomName(name);
            nameText.gameObject.SetActive(true);
            
            nameText.text = idleObject.GetBioName();
            renameButton.gameObject.SetActive(true);
            confirmRenameButton.gameObject.SetActive(false);
            renameInputField.gameObject.SetActive(false);
        }
        #endregion
    }
}
