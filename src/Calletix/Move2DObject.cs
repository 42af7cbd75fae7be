/*
 * Lets the pointer drag this object around the 2D world, but only while skin mode is off, the
 * landscape UI is open and the object's LandscapeSensors is not fixed. Pointer down records the
 * offset between the object and the pointer. Each drag moves the object by that offset, clamped to
 * the ranges. Pointer up ends the drag. While a drag is active, Update reads the raw mouse
 * position and hides the landscape panel once it passes xLimit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Calletix
{
    public class Move2DObject : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// These are inclusive min/max world bounds for x and y, and a drag can't move the object
        /// beyond them.
        /// </summary>
        public Vector2 xRange = new Vector2(-8.4f, 8.4f);
        public Vector2 yRange = new Vector2(-4f, 4f);
        /// <summary>
        /// This is the world x that the mouse must pass during a drag before the landscape panel is
        /// hidden.
        /// </summary>
        public float xLimit = 2.5f;

        private Camera _mainCamera;
        private Vector3 _offset;
        private bool _isDragging = false;

        private void Awake()
        {
            _mainCamera = Camera.main;

            if (_mainCamera == null)
            {
                Debug.LogError("[Move2DObject] Main camera not found");
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (CursorManager.instance.isSkinMode)
                return;

            if (!UIManager.instance.UILandscape.gameObject.activeSelf)
                return;

            if (GetComponent<LandscapeSensors>().IsFixed)
                return;

            _isDragging = true;

            Vector3 screenPos = eventData.position;
            Vector3 worldPos = _mainCamera.ScreenToWorldPoint(screenPos);
            // The offset keeps the grabbed point under the pointer. The object's own z is kept so
            // that the drag never changes its depth.
            _offset = transform.position - new Vector3(worldPos.x, worldPos.y, transform.position.z);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (CursorManager.instance.isSkinMode)
                return;

            if (!UIManager.instance.UILandscape.gameObject.activeSelf)
                return;

            if (GetComponent<LandscapeSensors>().IsFixed)
                return;

            if (!_isDragging) return;

            Vector3 screenPos = eventData.position;
            Vector3 worldPos = _mainCamera.ScreenToWorldPoint(screenPos);
            Vector3 newPosition = new Vector3(worldPos.x + _offset.x, worldPos.y + _offset.y, transform.position.z);

            // For example, with xRange (-8.4, 8.4), a drag target x of 9 places the object at 8.4.
            newPosition.x = Mathf.Clamp(newPosition.x, xRange.x, xRange.y);
            newPosition.y = Mathf.Clamp(newPosition.y, yRange.x, yRange.y);

            transform.position = newPosition;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _isDragging = false;
        }

        // 마우스가 뗴진 후 입력이 다른 곳에서 처리 되더라도
        // 일정 구역에 들어갔다면 오브젝트를 강제로 내림
        private void Update()
        {
            if (_isDragging == false)
                return;

            Vector3 mousePos = Input.mousePosition;
            Vector3 worldNear = _mainCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, _mainCamera.nearClipPlane));

            // This uses the mouse directly, so it still fires when drag events go elsewhere.
            if (worldNear.x > xLimit)
            {
                UIManager.instance.UILandscape.HideUIPanel();
            }
        }
    }
}
