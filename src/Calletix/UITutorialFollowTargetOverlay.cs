/*
 * Keeps a UI element placed over a world-space transform while its tutorial image is active. Awake
 * fills unassigned references from this object, its parent canvas and the main camera. It disables
 * the component if any of them is missing or if the canvas is not Screen Space Overlay. Each
 * LateUpdate projects the target's world position to screen space, then into the canvas's local
 * space, and writes the result as the anchored position. If no target is assigned, one is looked
 * up by name.
 */
using UnityEngine;

namespace Calletix {

    public class UITutorialFollowTargetOverlay : MonoBehaviour {

        [SerializeField]
        private UITutorialImage tutorialImage;
        [SerializeField]
        private RectTransform rect;
        [SerializeField]
        private Canvas parentCanvas;
        [SerializeField]
        private Camera mainCamera;

        public Transform target;
        [SerializeField]
        private string idleName = "Idle";

        private void Awake() {
            if (tutorialImage == null) {
                tutorialImage = GetComponent<UITutorialImage>();
            }
            if (tutorialImage == null) {
                Debug.LogError("[FollowTargetOverlay] UITutorialImage component is null!");
                // Disabling stops LateUpdate from running, but Awake keeps checking the remaining
                // references so that every missing one is logged.
                enabled = false;
            }
            if (rect == null) {
                rect = GetComponent<RectTransform>();
            }
            if (rect == null) {
                Debug.LogError("[FollowTargetOverlay] RectTransform component is null!");
                enabled = false;
            }
            if (parentCanvas == null) {
                parentCanvas = GetComponentInParent<Canvas>();
            }
            if (parentCanvas == null) {
                Debug.LogError("[FollowTargetOverlay] Parent Canvas component is null!");
                enabled = false;
            } else {
                // LateUpdate passes a null camera when converting to canvas space, which is only
                // correct for an overlay canvas; that is why other render modes are rejected.
                if (parentCanvas.renderMode != RenderMode.ScreenSpaceOverlay) {
                    Debug.LogError("[FollowTargetOverlay] Parent Canvas render mode is not ScreenSpaceOverlay!");
                    enabled = false;
                }
            }
            if (mainCamera == null) {
                mainCamera = Camera.main;
            }
            if (mainCamera == null) {
                Debug.LogError("[FollowTargetOverlay] Main Camera component is null!");
                enabled = false;
            }
        }
        
        /// <summary>
        /// Running in LateUpdate places the overlay after targets have moved in Update, so it
        /// tracks their position for the current frame.
        /// </summary>
        private void LateUpdate() {
            if (tutorialImage == null || rect == null || parentCanvas == null || mainCamera == null) {
                return;
            }

            if (!tutorialImage.IsActive) {
                return;
            }

            if (target == null) {
                // The name search runs on each frame until a match is found; once found, the
                // target is cached and the search stops.
                target = GameObject.Find(idleName)?.transform;
                if (target == null) {
                    Debug.LogWarning("[FollowTargetOverlay] Target is null!");
                    return;
                }
            }

            Vector3 screenPoint = mainCamera.WorldToScreenPoint(target.position);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPoint, null, out localPoint);
            // The local point is measured from the canvas rect's pivot, so it lands correctly when
            // this element is a direct child whose anchors sit at that pivot.
            rect.anchoredPosition = localPoint;
        }

    }

}
