/*
 * Switches 2D pointer raycasting between two Physics2DRaycasters and keeps exactly one of them
 * enabled: the normal one from Awake on, and the skin one while SetLayer gets true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Calletix
{
    public class SkinLayerHelper : MonoBehaviour
    {
        [SerializeField] private Physics2DRaycaster physics2DRaycasterNormal;
        [SerializeField] private Physics2DRaycaster physics2DRaycasterSkin;

        private void Awake()
        {
            physics2DRaycasterNormal.enabled = true;
            physics2DRaycasterSkin.enabled = false;
        }
        
        public void SetLayer(bool isSkinMode)
        {
            physics2DRaycasterNormal.enabled = !isSkinMode;
            physics2DRaycasterSkin.enabled = isSkinMode;
        }
    }
}
