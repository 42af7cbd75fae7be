/*
 * Switches a HUD button's look: when selected it shows the upper icon and hides the button image,
 * and when not selected it does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
  public class UIHudButtonHelper : MonoBehaviour
  {
    [SerializeField]
    private GameObject upperIcon;
    [SerializeField]
    private Image buttonImage;

    public void SetSelected(bool isSelected)
    {
      this.upperIcon.SetActive(isSelected);
      this.buttonImage.enabled = !isSelected;
    }
  }
}
