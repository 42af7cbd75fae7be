/*
 * Runs the mate box panel. On enable it wires the close button, initializes each listed unit,
 * hides the idle info panel and force-hides every tooltip. Every frame it rewrites the total
 * money. Units call InitIdleInfoPanel with the creature that was clicked, and a background click
 * passes null to hide the panel again.
 */
using ModelShark;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Calletix
{
  public class UIMateBox : MonoBehaviour
  {
    [SerializeField]
    private Button quitButton;
    [SerializeField]
    private TextMeshProUGUI moneyText;
    [SerializeField]
    private List<UIMateBoxUnit> mateBoxUnits;
    [SerializeField]
    private UIIdleInfoPanel idleInfoPanel;
    [SerializeField]
    private List<TooltipTrigger> tooltipTriggers;

    private void OnEnable()
    {
      this.quitButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnCloseButtonClick));
      this.InitMateBoxes();
      // Opening starts with no creature selected.
      this.InitIdleInfoPanel(null);
      foreach (TooltipTrigger tooltipTrigger in this.tooltipTriggers)
        tooltipTrigger.ForceHideTooltip();
    }

    private void OnDisable() => this.quitButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OnCloseButtonClick));

    private void Update()
    {
      this.UpdateMoney();
    }

    private void UpdateMoney()
    {
      double totalMoney = DataManager.instance.GetTotalMoney();
      // The money is reformatted every frame, so the text follows DataManager's total without
      // needing an event.
      this.moneyText.text = "$ " + NumberFormatter.NumberFormatSixDigitsSpecial(totalMoney, false, true, true);
    }

    private void InitMateBoxes()
    {
      foreach (UIMateBoxUnit mateBoxUnit in this.mateBoxUnits)
        mateBoxUnit.Init();
    }

    /// <summary>
    /// 根据外部传入的Idle初始化Idle信息。
    /// 如果Idle为空，则隐藏Idle信息面板。
    /// </summary>
    /// <param name="idle"></param>
    public void InitIdleInfoPanel(IdleObject idle)
    {
      if (idle == null)
      {
        this.idleInfoPanel.gameObject.SetActive(false);
      }
      else
      {
        this.idleInfoPanel.gameObject.SetActive(true);
        this.idleInfoPanel.Init(idle);
      }
    }

    private void OnCloseButtonClick()
    {
      // Closing asks the HUD to hide the MateBox panel instead of deactivating this object
      // directly.
      UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.MateBox);
    }

    public void OnBgClick()
    {
      this.InitIdleInfoPanel(null);
    }
  }
}
