/*
 * Draws one mate box slot, picked by the serialized index from DataManager's mateBoxController
 * list, in either its locked or its unlocked form. Init reads the box data and runs its display
 * steps in a fixed order. The locked image picks a random style index that the buy button group
 * later preselects, and the style setup stores the point group from which the creature buttons and
 * the heart effect are placed. Successful buy or upgrade clicks call TryUpgradeMateBox and then
 * run Init again. The OnMateBoxIdleChanged message redraws only the creature buttons. Update polls
 * the box every frame for the red dot, the mating progress bar and the heart effect.
 */
using System.Collections.Generic;
using ModelShark;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
  public class UIMateBoxUnit : MonoBehaviour
  {
    [Header("名称")]
    [SerializeField]
    private GameObject namePanel;
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private GameObject redDot;
    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private GameObject heartEffect;

    [Header("生态箱")]
    [SerializeField]
    private Image lockedBoxImage;
    [SerializeField]
    private List<GameObject> unlockedBoxGOs;
    [SerializeField]
    private List<GameObject> waterMaskGOs;

    [Header("生物")]
    [SerializeField]
    private Button firstIdleButton;
    [SerializeField]
    private Button secondIdleButton;
    [SerializeField]
    private Button eggButton;
    [SerializeField]
    private Animator eggButtonAnimator;
    [SerializeField]
    private Image firstIdleImage;
    [SerializeField]
    private Image secondIdleImage;
    [SerializeField]
    private Image eggImage;

    [Header("下方")]
    [SerializeField]
    private UISelectorButtonGroup buyButtonGroup;
    [SerializeField]
    private GameObject infoPanel;
    [SerializeField]
    private TextMeshProUGUI infoText;
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private TextMeshProUGUI upgradeButtonText;

    /// <summary>
    /// index selects this unit's box in mateBoxController.mateBoxes and is also passed to
    /// TryUpgradeMateBox, so it must lie within that list's range.
    /// </summary>
    [Header("数据")]
    [SerializeField]
    private int index;

    /// <summary>
    /// Null until Init runs. The Update helpers, OnPointerEnter, the message handler and the
    /// getters return early or return null while it is null.
    /// </summary>
    private MateBox _mateBox;
    /// <summary>
    /// Set by InitUnlockedMateBoxGOs from the active style object, and null for a locked box.
    /// InitIdleButtons and InitHeartEffect read it.
    /// </summary>
    private UIMateBoxPointGroup _pointGroup;
    /// <summary>
    /// Locked sprite chosen by InitLockedBoxImage. InitBuyButtonGroup reuses it so the preselected
    /// button matches the image shown.
    /// </summary>
    private int _randomIndex;

    /// <summary>
    /// Listeners added here are removed in OnDisable, so a hidden unit does not react to clicks or
    /// to idle-changed messages.
    /// </summary>
    private void OnEnable()
    {
      //注册按钮监听事件
      this.buyButtonGroup.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>(this.OnChangeStyleButtonClick));
      this.buyButtonGroup.onButtonPressed.AddListener(new UnityEngine.Events.UnityAction<int>(this.OnBuyMateBoxButtonClick));
      this.upgradeButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnUpgradeButtonClick));

      //监听饲育箱生物变化事件
      MessageDispatcher.AddListener("OnMateBoxIdleChanged", new MessageHandler(this.OnInitIdleButtons), true);
    }

    private void OnDisable()
    {
      //关闭时解绑按钮监听事件
      this.buyButtonGroup.onValueChanged.RemoveListener(new UnityEngine.Events.UnityAction<int>(this.OnChangeStyleButtonClick));
      this.buyButtonGroup.onButtonPressed.RemoveListener(new UnityEngine.Events.UnityAction<int>(this.OnBuyMateBoxButtonClick));
      this.upgradeButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OnUpgradeButtonClick));

      //关闭时解绑饲育箱生物变化监听事件
      MessageDispatcher.RemoveListener("OnMateBoxIdleChanged", new MessageHandler(this.OnInitIdleButtons), true);
    }

    /// 初始化饲育盒的各个显示参数
    public void Init()
    {
      this._mateBox = DataManager.instance.mateBoxController.mateBoxes[index];
      //判断饲育箱是否解锁
      if (this._mateBox.isUnlocked)
      {
        this.InitNameDisplay(true);
        this.InitProgressBar();
        // InitLockedBoxImage must come before InitBuyButtonGroup, which preselects the
        // _randomIndex it sets. For an unlocked box the image is hidden and the index keeps its
        // last value.
        this.InitLockedBoxImage(false);
        // This must come before InitIdleButtons and InitHeartEffect, because both read the
        // _pointGroup it assigns.
        this.InitUnlockedMateBoxGOs(this._mateBox.style);
        this.InitBuyButtonGroup(true);
        this.InitInfoDisplay(true);
        this.InitUpgradeButton(true);
        this.InitIdleButtons(true);
        this.InitHeartEffect();
      }
      else
      {
        this.InitNameDisplay(false);
        this.InitProgressBar();
        this.InitLockedBoxImage(true);
        // -1 hides every style and clears _pointGroup, so the InitHeartEffect call below hides the
        // effect.
        this.InitUnlockedMateBoxGOs(-1);
        this.InitBuyButtonGroup(false);
        this.InitInfoDisplay(false);
        this.InitUpgradeButton(false);
        this.InitIdleButtons(false);
        this.InitHeartEffect();
      }
    }

    /// <summary>
    /// 设置饲育箱的名称文本
    /// </summary>
    /// <param name="isUnlocked"></param>
    private void InitNameDisplay(bool isUnlocked)
    {
      this.namePanel.SetActive(isUnlocked);

      //若饲育箱已解锁，则词条显示饲育箱的翻译后的名称
      if (isUnlocked)
        this.nameText.text = LocHelper.GetTranslation(this._mateBox.mateBoxName);
    }

    /// <summary>
    /// 设置饲育箱进度条显示，默认为隐藏
    /// </summary>
    private void InitProgressBar()
    {
      this.progressBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置饲育箱特效位置
    /// </summary>
    private void InitHeartEffect()
    {
      // The effect is hidden when there is no box, no active style or no first creature.
      if (this._mateBox == null || this._pointGroup == null || this._mateBox.FirstIdle == null)
      {
        heartEffect.SetActive(false);
        return;
      }

      // 这个特效是依附与饲育箱Box的子物体（生态箱）上的，其显示位置会随着图片切换
      // 必须写成根据饲育箱动态调整
      int pointIndex = (int)this._mateBox.FirstIdle.creatureType - 1;

      if (pointIndex < 0 || pointIndex >= this._pointGroup.effectIdlePoints.Count)
      {
        heartEffect.SetActive(false);
        return;
      }

      UIMateBoxPoint point = this._pointGroup.effectIdlePoints[pointIndex];
      heartEffect.transform.position = point.transform.position;
      heartEffect.transform.rotation = point.transform.rotation;
      // The effect is only positioned here and left hidden. RefreshProgressBarAndHeartEffect shows
      // it while the egg is in 交配中.
      heartEffect.SetActive(false);
    }

    /// <summary>
    /// 设置未解锁饲育箱背景图的显示
    /// </summary>
    /// <param name="isShow"></param>
    private void InitLockedBoxImage(bool isShow)
    {
      // 设置未解锁背景图的显示状态
      this.lockedBoxImage.gameObject.SetActive(isShow);
      // 显示未解锁背景图时，随机选取一张背景
      if (isShow)
      {
        // The int overload of Random.Range excludes its upper bound, so the index falls within 0
        // to Count-1.
        this._randomIndex = Random.Range(0, RM.instance.mateBoxLockedSprites.Count);
        this.lockedBoxImage.sprite = RM.instance.mateBoxLockedSprites[this._randomIndex];
      }
    }

    /// <summary>
    /// 设置解锁的饲育箱Box生态箱显示，一次只能显示一种
    /// </summary>
    /// <param name="styleIndex"></param>
    /// 如果styleIndex为-1，则关闭所有Box。这是用于处理尚未解锁的Box应设置为关闭
    private void InitUnlockedMateBoxGOs(int styleIndex)
    {
      if (styleIndex == -1)
      {
        // 隐藏所有样式的生态箱
        foreach (var unlockedBoxGO in this.unlockedBoxGOs)
          unlockedBoxGO.SetActive(false);

        // 隐藏所有样式的水面遮罩
        foreach (var waterMaskGO in this.waterMaskGOs)
          waterMaskGO.SetActive(false);

        // Box样式都为关闭，没有可用的点位组，故设为null
        this._pointGroup = null;
      }
      else
      {
        // 显示解锁的饲育箱对应样式的生态箱
        for (int i = 0; i < this.unlockedBoxGOs.Count; i++)
          this.unlockedBoxGOs[i].SetActive(i == styleIndex);

        // 显示解锁的饲育箱对应样式的水面遮罩
        for (int i = 0; i < this.waterMaskGOs.Count; i++)
          this.waterMaskGOs[i].SetActive(i == styleIndex);
        
        this._pointGroup = this.unlockedBoxGOs[styleIndex].GetComponent<UIMateBoxPointGroup>();
      }
    }

    /// <summary>
    /// 根据饲育箱是否解锁来设置饲育箱的样式选择按钮组。
    /// </summary>
    /// <param name="isUnlocked"></param>
    private void InitBuyButtonGroup(bool isUnlocked)
    {
      // The group is hidden first, and an unlocked box returns with it still hidden.
      this.buyButtonGroup.gameObject.SetActive(false);
      if (isUnlocked)
        return;
      this.buyButtonGroup.selectorItems.Clear();//清空按钮组中原有的按钮

      //遍历，设置每个样式按钮，包括其名字、价格
      for (int i = 0; i < RM.instance.mateBoxLockedSprites.Count; i++)
      {
        // Every button shows the price of configs[0]. Spaces are removed from the formatted number
        // before the "$" prefix is added.
        string priceString = NumberFormatter.NumberFormatThreeDigits(this._mateBox.configs[0].price, true, true, true).Replace(" ", "");
        //设置样式按钮的名字和金额并添加至按钮组中。
        this.buyButtonGroup.selectorItems.Add(new SelectorItem(LocHelper.GetTranslation("UIMatebox_Unlock") + "\n$" + priceString, i));
      }

      //初始化按钮组并自动选取上面随机出的样式
      this.buyButtonGroup.gameObject.SetActive(true);
      //根据上面InitLockedBoxImage方法产生的随机值，来选择相同的按钮
      this.buyButtonGroup.SetIndex(this._randomIndex);
    }

    /// <summary>
    /// 设置饲育箱的所需生物、等级倍率和孵化倍率的信息
    /// </summary>
    /// <param name="isUnlocked"></param>
    private void InitInfoDisplay(bool isUnlocked)
    {
      this.infoPanel.SetActive(isUnlocked);
      // Three lines: level, breeding multiplier and hatching multiplier, each label translated.
      if (isUnlocked)
        this.infoText.text = $"{LocHelper.GetTranslation("UIMatebox_Level")} {this._mateBox.level}\n{LocHelper.GetTranslation("UIMatebox_Breeding")} x{this._mateBox.mateSpeedMul}\n{LocHelper.GetTranslation("UIMatebox_Hatching")} x{this._mateBox.eggSpeedMul}";
    }

    /// <summary>
    /// 设置等级升级按钮的显示
    /// </summary>
    /// <param name="isUnlocked"></param>
    private void InitUpgradeButton(bool isUnlocked)
    {
      // 当Box是解锁的，并且等级小于Box升级配置的数量时，按钮显示
      if (isUnlocked && this._mateBox.level < this._mateBox.configs.Count)
      {
        this.upgradeButton.gameObject.SetActive(true);

        // 获取升级价格的字符串，格式化价格字符串并删除空格
        string priceString = NumberFormatter.NumberFormatThreeDigits(this._mateBox.configs[this._mateBox.level].price, true, true, true).Replace(" ", "");
        // 设置升级按钮显示的文本
        this.upgradeButtonText.text = LocHelper.GetTranslation("UIMatebox_Upgrade") + "\n$" + priceString;
      }
      // 否则隐藏显示
      else
      {
        this.upgradeButton.gameObject.SetActive(false);
      }
    }
    
    /// <summary>
    /// 设置饲育箱内生物按钮显示，可能显示为：孵化中则显示蛋，孵化完成则显示幼体和成体
    /// </summary>
    /// <param name="isUnlocked"></param>
    private void InitIdleButtons(bool isUnlocked)
    {
      // 若饲育箱没有被解锁，则将2个生物按钮和鸡蛋按钮设置为隐藏
      if (!isUnlocked)
      {
        firstIdleButton.gameObject.SetActive(false);
        secondIdleButton.gameObject.SetActive(false);
        eggButton.gameObject.SetActive(false);
      }
      // 否则饲育箱解锁则初始化3个按钮显示
      else
      {
        // _pointGroup is set here because Init passes true only after InitUnlockedMateBoxGOs has
        // chosen a style.
        this.InitIdleButton(this.firstIdleButton, this.firstIdleImage, _mateBox.FirstIdle, _pointGroup.firstIdlePoints);
        this.InitIdleButton(this.secondIdleButton, this.secondIdleImage, _mateBox.SecondIdle, _pointGroup.secondIdlePoints);

        // 当生物蛋存在并且成长阶段不是交配中时
        if (this._mateBox.EggIdle != null && this._mateBox.EggIdle.growthStage != GrowthStage.交配中)
        {
          // IsChild is false for 卵 and true for 若虫. Any other stage leaves the animator parameter
          // at its last value.
          if (this._mateBox.EggIdle.growthStage == GrowthStage.卵)
          {
            eggButtonAnimator.SetBool("IsChild", false);
          }
          else if (this._mateBox.EggIdle.growthStage == GrowthStage.若虫)
          {
            eggButtonAnimator.SetBool("IsChild", true);
          }
          
          this.InitIdleButton(this.eggButton, this.eggImage, _mateBox.EggIdle, _pointGroup.eggIdlePoints);
        }
        // 否则设置生物蛋按钮为隐藏
        else
        {
          this.eggButton.gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// 初始化饲育箱内的生物按钮
    /// </summary>
    /// <param name="button"></param>
    /// <param name="buttonImage"></param>
    /// <param name="idleObject"></param>
    /// <param name="points"></param>
    private void InitIdleButton(Button button, Image buttonImage, IdleObject idleObject, List<UIMateBoxPoint> points)
    {
      // 当生物不为空
      if (idleObject != null)
      {
        button.gameObject.SetActive(true);
        // 获取生物类型对应的生成位置
        int type = (int)idleObject.creatureType - 1;
        if (type < 0 || type >= points.Count)
        {
          Debug.LogError("Invalid creature type: " + idleObject.creatureType);
          type = 0;
        }
        // 设置按钮图标
        buttonImage.sprite = idleObject.icon;
        // SetNativeSize resets the image to the sprite's pixel size before scaling, so repeated
        // Init calls do not compound mateBoxScale. Example: a 100x80 sprite with a scale of 1.5
        // becomes 150x120.
        buttonImage.SetNativeSize();
        // 按照设置生物的放缩
        buttonImage.rectTransform.sizeDelta *= idleObject.mateBoxScale;

        // 设置按钮的位置、旋转、轮廓
        var point = points[type];
        button.transform.rotation = point.transform.rotation;
        // The offset uses the button's own RectTransform height and adds it along world y. A
        // height of 120 raises the button by 60.
        Vector3 size = button.GetComponent<RectTransform>().sizeDelta;
        // 设置生物按钮的位置，按按钮高度的一半向上偏移
        button.transform.position = point.transform.position + new Vector3(0, size.y / 2, 0);
        
        UIOutlineOnClick outlineOnClick = button.GetComponent<UIOutlineOnClick>();
        if (outlineOnClick != null)
        {
          // The outline is refreshed after the icon, size and placement change, but only if the
          // button has a UIOutlineOnClick.
          outlineOnClick.Refresh();
        }
      }
      else
      {
        button.gameObject.SetActive(false);
      }
    }

    #region 监听函数

    /// <summary>
    /// 选择饲育箱样式按钮时触发函数
    /// </summary>
    /// <param name="styleIndex"></param>
    private void OnChangeStyleButtonClick(int styleIndex)
    {
      // Preview only: swaps the locked image to the chosen style's sprite without buying anything.
      this.lockedBoxImage.sprite = RM.instance.mateBoxLockedSprites[styleIndex];
    }

    /// <summary>
    /// 购买饲育箱按钮
    /// </summary>
    /// <param name="styleIndex"></param>
    private void OnBuyMateBoxButtonClick(int styleIndex)
    {
      // On success Init redraws the whole unit as unlocked. A positive hint then appears at the
      // mate box position, and the all-boxes achievement is checked. On failure only a negative
      // hint appears.
      var result = DataManager.instance.mateBoxController.TryUpgradeMateBox(index, styleIndex);

      if (result)
      {
        Init();

        UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UIMateBoxUnit_OnBuyMateBoxButtonClick_1"), true, UIHint.HintPosition.MateBox);
        
        // 解锁新饲育箱后检查是否已解锁全部饲育箱
        SteamAchievements.Instance.CheckUnlockAllMateBoxes();
      }
      else
      {
        UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UIMateBoxUnit_OnBuyMateBoxButtonClick_2"), false, UIHint.HintPosition.MateBox);
      }
    }

    /// <summary>
    ///  饲育箱upgrade按钮
    /// </summary>
    /// ※If the upgrade button is pressed, the style index is -1.
    private void OnUpgradeButtonClick()
    {
      // Same flow as buying, but there is no achievement check.
      var result = DataManager.instance.mateBoxController.TryUpgradeMateBox(index, -1);
      if (result)
      {
        Init();
        UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UIMateBoxUnit_OnUpgradeButtonClick_1"), true, UIHint.HintPosition.MateBox);
      }
      else
      {
        UIManager.instance.UIHint.ShowHint(LocHelper.GetTranslation("S_UIMateBoxUnit_OnUpgradeButtonClick_2"), false, UIHint.HintPosition.MateBox);
      }
    }

    /// <summary>
    /// 指针进入饲育箱时清除新消息提示
    /// </summary>
    public void OnPointerEnter()
    {
      //确保Box具有数据源
      if (_mateBox == null) 
        return;

      //判定是否解锁
      if (!_mateBox.isUnlocked)
        return;
      
      // 将Box中hasNewMessage数据改为false
      _mateBox.hasNewMessage = false;
    }

    /// <summary>
    /// 点击生物按钮
    /// </summary>
    /// <param name="index"></param>
    public void OnIdleButtonClick(int index)
    {
      // 获取饲育箱UI
      UIMateBox mateBox = UIManager.instance.UIMateBox;
      if (mateBox == null)
      {
        Debug.LogError("UIMateBox not found");
        return;
      }

      // 根据点击按钮编号，初始化点击生物的信息面板
      switch (index)
      {
        // Buttons 0, 1 and 2 map to the first creature, the second creature and the egg. Other
        // values do nothing. This method relies on Init having set _mateBox.
        case 0:
          mateBox.InitIdleInfoPanel(_mateBox.FirstIdle);
          break;
        case 1:
          mateBox.InitIdleInfoPanel(_mateBox.SecondIdle);
          break;
        case 2:
          mateBox.InitIdleInfoPanel(_mateBox.EggIdle);
          break;
      }
    }

    /// <summary>
    /// 收到生态箱生物变化的Message触发事件
    /// </summary>
    /// <param name="message"></param>
    private void OnInitIdleButtons(IMessage message)
    {
      //确保Box具有数据源
      if (_mateBox == null) return;
      
      //判定需要初始化显示的Box
      MateBox initMateBox = message.Data as MateBox;
      // Only the box carried in the message is redrawn. Messages for other boxes, or without
      // MateBox data, are ignored. Only the buttons are redrawn, so the heart effect keeps its
      // earlier position.
      if (initMateBox != null && initMateBox == _mateBox)
      {
        InitIdleButtons(this._mateBox.isUnlocked);
      }
    }
    #endregion
    
    private void Update()
    {
      // 更新红点显示
      this.RefreshRedDot();
      
      // 刷新进度条和爱心
      this.RefreshProgressBarAndHeartEffect();
    }

    /// <summary>
    /// Locked boxes leave redDot as it is. Clearing hasNewMessage in OnPointerEnter hides the dot
    /// on the next frame.
    /// </summary>
    private void RefreshRedDot()
    {
      //确保Box具有数据源
      if (_mateBox == null)
        return;
      
      //判定是否解锁
      if (!_mateBox.isUnlocked)
        return;
      
      //根据是否有新消息显示红点
      redDot.SetActive(_mateBox.hasNewMessage);
    }
    
    private void RefreshProgressBarAndHeartEffect()
    {
      // 根据Box是否为空刷新进度条和爱心特效
      if (_mateBox == null)
      {
        return;
      }
      
      // 判断生物蛋是否为空、饲育箱是否解锁
      // 获取当前的生物蛋
      var eggIdle = _mateBox.EggIdle;
      // The bar and heart show only for an unlocked box whose egg is in 交配中. In every other case
      // both are hidden each frame.
      if (this._mateBox.isUnlocked && eggIdle != null && eggIdle.growthStage == GrowthStage.交配中)
      {
        // 设置进度条显示，并根据交配的exp值重新设置进度条
        this.progressBar.gameObject.SetActive(true);
        // The bar value is exp divided by nextStageExp.
        this.progressBar.value = eggIdle.exp / eggIdle.nextStageExp;

        heartEffect.SetActive(true);
      }
      else
      {
        this.progressBar.gameObject.SetActive(false);
        heartEffect.SetActive(false);
      }
    }

    /// <summary>
    /// This getter and the two below return null when no box has been loaded yet.
    /// </summary>
    public IdleObject GetFirstIdle()
    {
      return _mateBox != null ? _mateBox.FirstIdle : null;
    }

    public IdleObject GetSecondIdle()
    {
      return _mateBox != null ? _mateBox.SecondIdle : null;
    }
    
    public IdleObject GetEggIdle()
    {
      return _mateBox != null ? _mateBox.EggIdle : null;
    }
  }
}
