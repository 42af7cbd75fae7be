/*
 * Switches its GameObject to the Landscape layer while the landscape UI is active and back to
 * Default otherwise, checked every frame. A left click on it is passed to the level manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Calletix
{
    public class BgButtonHelper : MonoBehaviour, IPointerClickHandler
    {
        private void Update()
        {
            // The layer is only written when it differs, so most frames do nothing.
            if (UIManager.instance.UILandscape.gameObject.activeSelf)
            {
                if (gameObject.layer != LayerMask.NameToLayer("Landscape"))
                {
                    gameObject.layer = LayerMask.NameToLayer("Landscape");
                }
            }
            else
            {
                if (gameObject.layer != LayerMask.NameToLayer("Default"))
                {
                    gameObject.layer = LayerMask.NameToLayer("Default");
                }
            }
        }

        // Callback
        #region Button 回调

        public void OnPointerClick(PointerEventData eventData)
        {
            // Right and middle clicks are ignored.
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                LevelManager.instance.OnBgClicked();
            }
        }

        #endregion
    }
}
