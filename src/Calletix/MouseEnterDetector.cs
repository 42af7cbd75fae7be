/*
 * When the pointer enters this UI element, the landscape UI panel is shown through UIManager, but
 * only while neither the left nor the right mouse button is held down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Calletix
{
    public class MouseEnterDetector : MonoBehaviour, IPointerEnterHandler // 实现 IPointerEnterHandler 接口
    {
        // 当鼠标进入 Image 区域时调用
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1))
            {
                UIManager.instance.UILandscape.ShowUIPanel();
            }
        }
    }
}
