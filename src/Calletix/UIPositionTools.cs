/*
 * Keeps a tool panel pinned on screen over a selected world object and handles the panel's mirror
 * and cancel buttons. Each frame, Update projects the object's position, or that of its first
 * child when the child carries UIPositionAnchorHelper, through the main camera into canvas-local
 * coordinates. Mirror flips the object in place, and cancel returns its landscape to stored data
 * before destroying it and closing the tools.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    public class UIPositionTools : MonoBehaviour
    {
        [Header("关联")] public Transform target2DObject;

        public Canvas canvas;
        public RectTransform rect;
        public UILandscape uiLandscape;

        [Header("按钮")] public Button moveButton;

        public Button rotateButton;
        public Button mirrorButton;
        public Button cancelButton;


        /// <summary>
        /// Cached once in Awake, so each frame's projection uses whichever camera was tagged main
        /// at startup.
        /// </summary>
        private Camera _mainCamera;

        private void Awake()
        {
            _mainCamera = Camera.main;
        }

        private void OnEnable()
        {
            // Listeners are added here and removed in OnDisable, so re-enabling the panel never
            // stacks duplicate handlers.
            mirrorButton.onClick.AddListener(OnMirrorButton);
            cancelButton.onClick.AddListener(OnCancelButton);
        }

        private void OnDisable()
        {
            mirrorButton.onClick.RemoveListener(OnMirrorButton);
            cancelButton.onClick.RemoveListener(OnCancelButton);
        }


        private void Update()
        {
            if (target2DObject == null)
                return;
            //将target2DObject转换为UGUI的坐标
            Vector3 pos = target2DObject.position;
            Transform childTransform = target2DObject.GetChild(0);
            if (childTransform != null)
            {
                UIPositionAnchorHelper childAnchor = childTransform.GetComponent<UIPositionAnchorHelper>();
                if (childAnchor != null)
                {
                    pos = childTransform.position;
                }
            }

            // The screen point keeps depth in z, but only x and y feed the conversion below.
            Vector3 screenPos = _mainCamera.WorldToScreenPoint(pos);
            //screenPos转换为UGUI的坐标
            Vector2 uiPosition;
            // The point comes back relative to the canvas rect's pivot, and canvas.worldCamera is
            // passed so camera-based canvases convert correctly.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.GetComponent<RectTransform>(),
                screenPos, canvas.worldCamera, out uiPosition);
            rect.anchoredPosition = uiPosition;
        }

        private void OnMirrorButton()
        {
            if (target2DObject != null)
            {
                var localScale = target2DObject.localScale;
                // Negating x scale and z rotation together reflects the object across its vertical
                // axis, e.g. scale (1,1,1) with z 30 becomes (-1,1,1) with z -30.
                localScale.x *= -1;
                target2DObject.localScale = localScale;
                var localRotation = target2DObject.localEulerAngles;
                localRotation.z *= -1;
                target2DObject.localEulerAngles = localRotation;
            }
        }

        private void OnCancelButton()
        {
            Landscape landscape = target2DObject.GetComponent<Landscape>();
            if (landscape != null)
            {
                // The landscape is recorded back into stored data by its id before the panels are
                // rebuilt, so the refreshed list already includes it.
                LandscapesDataController.instance.AddLandscapeStoreData(landscape.id);
                uiLandscape.InitPanels();

                // The object is destroyed only after its id has been read and stored.
                Destroy(target2DObject.gameObject);
                UIManager.instance.UILandscape.ClosePositionTools();
            }
            else
            {
                Debug.LogError("Landscape is null");
            }
        }
    }
}
