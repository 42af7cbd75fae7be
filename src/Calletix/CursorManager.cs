using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 光标模式: sell mode (a click on a creature sells it) and skin mode (a click on a decor piece
    /// re-skins it, pieces cannot be dragged). At most one of the two is on. There is no hardware
    /// cursor here: each mode may show an object that follows the mouse instead.
    /// </summary>
    public class CursorManager : MonoBehaviour
    {
        public static CursorManager instance;

        [Header("引用")]
        [Tooltip("切换射线检测层")] [SerializeField] private SkinLayerHelper skinLayerHelper;
        [Tooltip("出售光标")] [SerializeField] private GameObject sellCursor;
        [Tooltip("换肤光标")] [SerializeField] private GameObject skinCursor;

        public bool isSellMode { get; private set; }
        public bool isSkinMode { get; private set; }

        private Camera _mainCamera;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                return;
            }

            _mainCamera = Camera.main;
            sellCursor.SetActive(false);
            skinCursor.SetActive(false);
        }

        private void Update()
        {
            // The mode cursor follows the mouse in world space.
            var cursor = isSellMode ? sellCursor : isSkinMode ? skinCursor : null;
            if (cursor == null) return;

            var position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0f;
            cursor.transform.position = position;
        }

        public void ToggleSellMode()
        {
            isSellMode = !isSellMode;
            if (isSellMode) isSkinMode = false;
            ApplyMode();
        }

        public void ToggleSkinMode()
        {
            isSkinMode = !isSkinMode;
            if (isSkinMode) isSellMode = false;
            ApplyMode();
        }

        /// <summary>
        /// Back to the normal cursor (box change, a panel opens, the landscape editor closes).
        /// </summary>
        public void DisableSpecialCursorMode()
        {
            if (!isSellMode && !isSkinMode) return;
            isSellMode = false;
            isSkinMode = false;
            ApplyMode();
        }

        private void ApplyMode()
        {
            skinLayerHelper.SetLayer(isSkinMode);
            sellCursor.SetActive(isSellMode);
            skinCursor.SetActive(isSkinMode);
        }

        /// <summary>
        /// The info panel opens on the other half of the screen.
        /// </summary>
        public static bool IsMouseOnLeftHalf()
        {
            return Input.mousePosition.x < Screen.width / 2f;
        }
    }
}
