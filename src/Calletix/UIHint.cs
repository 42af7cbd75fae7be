/*
 * Shows a short animated hint panel with a message, an icon and a text color. Each ShowHint call
 * stops the previous hint's tweens and puts the panel at one of three anchor transforms. It then
 * scales the panel up from zero while fading it in, holds it, fades it out and deactivates it.
 * With the default timings the hint is fully shown at 0.5 s, starts fading at 2.5 s and is hidden
 * at 3.5 s. One overload chooses the style from a positive/negative flag, and the other from an
 * ImageType value. Both keep their running tweens in a shared list so a later call can stop them.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
  public class UIHint : MonoBehaviour
  {
    [Header("引用")]
    [SerializeField]
    private GameObject    hintPanel;
    [SerializeField]
    private Image         hintImage;
    [SerializeField]
    private CanvasGroup   hintCanvasGroup;
    [SerializeField]
    private TextMeshProUGUI hintText;

    [Header("位置")]
    [SerializeField]
    private Transform defaultPosition;
    [SerializeField]
    private Transform hintPosition;
    [SerializeField]
    private Transform topLeftPosition;

    [Header("资源")]
    [SerializeField]
    private Sprite positiveHintSprite;
    [SerializeField]
    private Sprite negativeHintSprite;
    [SerializeField]
    private Sprite timeHintSprite;
    [SerializeField]
    private Sprite sexHintSprite;
    [SerializeField]
    private Sprite moneyHintSprite;
    [SerializeField]
    private Sprite expHintSprite;
    [SerializeField]
    private Sprite banHintSprite;
    [SerializeField]
    private Sprite lockHintSprite;
    [SerializeField]
    private Sprite moveHintSprite;

    [Header("字体颜色")]
    [SerializeField]
    private Color positiveTextColor;
    [SerializeField]
    private Color negativeTextColor;
    [SerializeField]
    private Color timeTextColor;
    [SerializeField]
    private Color sexTextColor;
    [SerializeField]
    private Color moneyTextColor;
    [SerializeField]
    private Color expTextColor;
    [SerializeField]
    private Color banTextColor;
    [SerializeField]
    private Color lockTextColor;
    [SerializeField]
    private Color moveTextColor;

    [Header("设置")]
    [SerializeField]
    private float hintFadeInDuration = 0.5f;
    [SerializeField]
    private float hintShowDuration = 2f;
    [SerializeField]
    private float hintFadeOutDuration = 1f;

    /// <summary>
    /// Tweens started by the latest ShowHint call, in start order: scale-in, fade-in, then delayed
    /// fade-out.
    /// </summary>
    private List<Tween> hintTweens;

    /// <summary>
    /// Anchor choice for the panel: Normal keeps defaultPosition, MateBox uses hintPosition and
    /// TopLeft uses topLeftPosition.
    /// </summary>
    public enum HintPosition
    {
        Normal,
        MateBox,
        TopLeft
    }

    /// <summary>
    /// Selects both the sprite and the text color in the ImageType overload of ShowHint.
    /// </summary>
    public enum ImageType
    {
      Positive = 0, 
      Negative = 1, 
      Time = 2, 
      Sex = 3, 
      Money = 4, 
      Exp = 5, 
      Ban = 6, 
      Lock = 7, 
      Move = 8

    }

    private void Awake()
    {
      // The panel starts hidden, and the tween list exists before any ShowHint call.
      this.hintPanel.gameObject.SetActive(false);
      this.hintTweens = new List<Tween>();
    }

    public void ShowHint(string hintMessage, bool isPositive, HintPosition hintPosType = HintPosition.Normal)
    {
      // The earlier hint's tweens are handed to TweenUtils.KillAllTweens before the list is
      // emptied, so the list only ever holds the tweens of the hint now showing.
      TweenUtils.KillAllTweens(this.hintTweens);
      this.hintTweens.Clear();
      this.hintPanel.SetActive(false);
      // The default position is set first, so Normal and any other value not matched below keep
      // it.
      this.hintPanel.transform.position = this.defaultPosition.position;
      if (hintPosType == HintPosition.MateBox)
      {
        this.hintPanel.transform.position = hintPosition.position;
      }
      else if (hintPosType == HintPosition.TopLeft)
      {
        this.hintPanel.transform.position = topLeftPosition.position;
      }
      this.hintText.text = hintMessage;
      this.hintPanel.SetActive(true);
      this.hintImage.sprite = isPositive ? this.positiveHintSprite : this.negativeHintSprite;
      this.hintText.color = isPositive ? this.positiveTextColor : this.negativeTextColor;

      // Scale and alpha are reset before their tweens start, so every hint grows from 0 and fades
      // in from 0, even when it replaces a hint still on screen.
      this.hintPanel.transform.localScale = Vector3.zero;

      var tween1 = this.hintPanel.transform.DOScale(1, hintFadeInDuration).SetEase(Ease.OutBack);
      hintTweens.Add(tween1);

      this.hintCanvasGroup.alpha = 0.0f;

      var tween2 = this.hintCanvasGroup.DOFade(1.0f, hintFadeInDuration).SetEase(Ease.Linear);
      hintTweens.Add(tween2);

      // The delay equals fade-in plus show time, so the fade-out starts only after the fade-in has
      // finished and the message has been held. For example, 0.5 + 2 gives a fade-out from 2.5 s
      // to 3.5 s.
      var tween3 = this.hintCanvasGroup.DOFade(0f, hintFadeOutDuration).SetDelay(hintFadeInDuration + hintShowDuration).OnComplete(() =>
      {
        // The panel is deactivated only when the fade-out finishes.
        this.hintPanel.SetActive(false);
      });
      hintTweens.Add(tween3);
    }

    /// <summary>
    /// Same sequence as the bool overload, but the icon and color come from imageType.
    /// </summary>
    public void ShowHint(string hintMessage, ImageType imageType, HintPosition hintPosType = HintPosition.Normal)
    {
      TweenUtils.KillAllTweens(this.hintTweens);
      this.hintTweens.Clear();
      this.hintPanel.SetActive(false);
      this.hintPanel.transform.position = this.defaultPosition.position;
      if (hintPosType == HintPosition.MateBox)
      {
        this.hintPanel.transform.position = hintPosition.position;
      }
      else if (hintPosType == HintPosition.TopLeft)
      {
        this.hintPanel.transform.position = topLeftPosition.position;
      }
      this.hintText.text = hintMessage;
      this.hintPanel.SetActive(true);
      // Any value outside the nine named cases falls back to the positive sprite.
      this.hintImage.sprite = imageType switch {
        ImageType.Positive => this.positiveHintSprite, ImageType.Negative => this.negativeHintSprite, ImageType.Time => this.timeHintSprite, ImageType.Sex => this.sexHintSprite, ImageType.Money => this.moneyHintSprite, ImageType.Exp => this.expHintSprite, ImageType.Ban => this.banHintSprite, ImageType.Lock => this.lockHintSprite, ImageType.Move => this.moveHintSprite, _ => this.positiveHintSprite
      };
      // Colors use the same mapping and the same positive fallback as the sprites.
      this.hintText.color = imageType switch {
        ImageType.Positive => this.positiveTextColor, ImageType.Negative => this.negativeTextColor, ImageType.Time => this.timeTextColor, ImageType.Sex => this.sexTextColor, ImageType.Money => this.moneyTextColor, ImageType.Exp => this.expTextColor, ImageType.Ban => this.banTextColor, ImageType.Lock => this.lockTextColor, ImageType.Move => this.moveTextColor, _ => this.positiveTextColor
      };

      this.hintPanel.transform.localScale = Vector3.zero;

      var tween1 = this.hintPanel.transform.DOScale(1, hintFadeInDuration).SetEase(Ease.OutBack);
      hintTweens.Add(tween1);

      this.hintCanvasGroup.alpha = 0.0f;

      var tween2 = this.hintCanvasGroup.DOFade(1.0f, hintFadeInDuration).SetEase(Ease.Linear);
      hintTweens.Add(tween2);

      var tween3 = this.hintCanvasGroup.DOFade(0f, hintFadeOutDuration).SetDelay(hintFadeInDuration + hintShowDuration).OnComplete(() =>
      {
        this.hintPanel.SetActive(false);
      });
      hintTweens.Add(tween3);
    }
  }
}
