using System.Collections;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 窗口模式: borderless window of a chosen size, top-most, and wallpaper mode (a desktop-sized
    /// borderless window pinned behind the desktop icons). There is no Win32 desktop here, so
    /// the window goes through Screen and the styles are kept as state.
    /// </summary>
    public class BorderlessWindow : MonoBehaviour
    {
        public static BorderlessWindow instance;

        [Tooltip("从全屏切换到窗口时的默认大小")] [SerializeField] private Vector2Int defaultWindowSize = new Vector2Int(1600, 900);

        public bool isWallpaperMode { get; private set; }

        // 最近一次窗口模式的大小
        private Vector2Int _lastWindowSize;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// -1, -1 keeps the window's size; coming from fullscreen (whose size is the monitor's) it
        /// takes the last windowed size, or defaultWindowSize. The window is brought to the front
        /// as top-most; callers clear that with CancelTopMost.
        /// </summary>
        public void SetBorderlessWindow(bool isFromFullscreen, int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                var size = isFromFullscreen
                    ? (_lastWindowSize.x > 0 ? _lastWindowSize : defaultWindowSize)
                    : new Vector2Int(Screen.width, Screen.height);
                width = size.x;
                height = size.y;
            }

            // Never larger than the monitor.
            width = Mathf.Min(width, Screen.currentResolution.width);
            height = Mathf.Min(height, Screen.currentResolution.height);

            Screen.SetResolution(width, height, false);
            _lastWindowSize = new Vector2Int(width, height);
            Debug.Log($"[BorderlessWindow] Borderless window {width}x{height}");
        }

        /// <summary>No window layers here: the window is never kept on top.</summary>
        public void CancelTopMost()
        {
        }

        /// <summary>
        /// The window leaves the desktop layer and is a borderless window of its last windowed
        /// size again.
        /// </summary>
        public void CancelWallpaperMode()
        {
            if (!isWallpaperMode) return;
            isWallpaperMode = false;
            if (_lastWindowSize.x > 0 && !Screen.fullScreen)
            {
                Screen.SetResolution(_lastWindowSize.x, _lastWindowSize.y, false);
            }
            Debug.Log("[BorderlessWindow] Wallpaper mode off");
        }

        /// <summary>
        /// 壁纸模式: a borderless window the size of the monitor, behind the desktop icons (so never
        /// top-most); the bottom bar moves above the taskbar.
        /// </summary>
        public IEnumerator SetWallpaperCoroutine()
        {
            if (isWallpaperMode) yield break;

            if (Screen.fullScreen)
            {
                Screen.fullScreen = false;
                // One frame for the fullscreen flag to apply before the size is set.
                yield return null;
            }

            var desktop = Screen.currentResolution;
            Screen.SetResolution(desktop.width, desktop.height, false);
            isWallpaperMode = true;

            UIManager.instance.UIHud.WallpaperBottomUI();
            Debug.Log($"[BorderlessWindow] Wallpaper mode {desktop.width}x{desktop.height}");
        }
    }
}
