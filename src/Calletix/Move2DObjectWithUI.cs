/*
 * Drags a world-space target held by a UIPositionTools reference in response to pointer events on
 * a UI element. A pointer-down starts the drag. Each drag event turns the screen-pixel movement
 * since the previous event into a world offset and clamps the result to the x and y ranges.
 * Pointer-up ends the drag. While dragging, Update also checks the pointer's world x against
 * xLimit and hides the landscape UI panel once it is past that limit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Calletix {

    public class Move2DObjectWithUI : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {
        
        public UIPositionTools parentScript;
        private float _moveSpeed = 0.01f;
        public Vector2 xRange = new Vector2(-10f, 10f);
        public Vector2 yRange = new Vector2(-10f, 10f);
        public float xLimit = 2.5f;
        
        private bool _isDragging = false;
        private Vector2 _lastMousePosition;
        private Camera _mainCamera;

        void Awake() {
            // Speed is scaled by screen width, so a drag across the full width moves the target
            // about 19.2 world units; at 1920 pixels wide, for example, each pixel moves 0.01
            // units, the same as the initial value.
            _moveSpeed = 19.2f / Screen.width;
            _mainCamera = Camera.main;
            if (_mainCamera == null) {
                Debug.LogError("Main Camera not found!");
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            if (parentScript != null && parentScript.target2DObject != null) {
                _isDragging = true;
                // Storing the press position makes the first drag delta relative to where the
                // press began.
                _lastMousePosition = eventData.position;
            }
        }

        public void OnDrag(PointerEventData eventData) {
            if (!_isDragging || parentScript == null || parentScript.target2DObject == null) return;
            Vector2 currentMousePosition = eventData.position;
            Vector2 delta = currentMousePosition - _lastMousePosition;

            // Only x and y change; z keeps the target's current depth.
            Vector3 newPosition = parentScript.target2DObject.position + new Vector3(delta.x, delta.y, 0) * _moveSpeed;

            // Clamp treats each range's x as the minimum and y as the maximum, so both ranges must
            // be set low to high.
            newPosition.x = Mathf.Clamp(newPosition.x, xRange.x, xRange.y);
            newPosition.y = Mathf.Clamp(newPosition.y, yRange.x, yRange.y);

            parentScript.target2DObject.position = newPosition;
            // The reference advances even when the move was clamped, so dragging back from an edge
            // responds at once instead of first undoing the overshoot.
            _lastMousePosition = currentMousePosition;
        }

        public void OnPointerUp(PointerEventData eventData) {
            _isDragging = false;
        }

        private void Update() {
            if (!_isDragging) return;
            Vector3 mousePos = Input.mousePosition;
            // Reads the live pointer from Input rather than from the event, so this check runs
            // every frame of a drag.
            Vector3 worldPos = _mainCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, _mainCamera.nearClipPlane));

            if (worldPos.x > xLimit) {
                // This is called on every frame the pointer stays past xLimit, not just once.
                UIManager.instance.UILandscape.HideUIPanel();
            }
        }
    }

}
