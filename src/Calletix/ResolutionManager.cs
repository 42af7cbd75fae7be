/*
 * Singleton that builds the selectable window sizes from customResolutions, keeping only those
 * that fit the monitor, and picks a fullscreen size from them. On Start it enters fullscreen or,
 * on a Windows player only, borderless windowed mode. Mode changes follow a fixed order: cancel
 * BorderlessWindow wallpaper mode and wait, flip Screen.fullScreen, wait a frame, then apply the
 * size, show the HUD bottom UI and cancel top-most. The size-stepping methods find the current
 * window size in the list and hand the chosen size to BorderlessWindow. The list exists only after
 * Start, so these methods need Start to have run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class ResolutionManager : MonoBehaviour
    {
        public static ResolutionManager Instance;
        
        // 自定义分辨率列表
        [SerializeField] 
        private List<Vector2Int> customResolutions;
        // 当前分辨率列表
        private List<Resolution> _resolutions;
        // 最大分辨率
        private Vector2Int _maxResolution;
        
        /// <summary>
        /// Fallback fullscreen size, used when no custom resolution yields a positive maximum.
        /// </summary>
        private const int DEFAULT_WIDTH = 1920;
        private const int DEFAULT_HEIGHT = 1080;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            InitResolutionList();
            InitMaxResolution();
            
            if (Screen.fullScreen)
            {
                StartCoroutine(SetFullscreenCoroutine());
            }
            else
            {
                StartCoroutine(AutoSetBorderlessCoroutine());
            }
        }
        
        /// <summary>
        /// 初始化当前分辨率列表
        /// </summary>
        private void InitResolutionList()
        {
            _resolutions = new List<Resolution>();
            // 只添加低于等于显示器分辨率的自定义分辨率
            foreach (Vector2Int resolution in customResolutions)
            {
                // Both dimensions must fit the monitor. On a 2560x1440 monitor, 1920x1080 is kept,
                // while 3840x2160 and 2560x1600 are dropped. Inspector order is kept and sets the
                // next/previous order.
                if (resolution.x <= Screen.currentResolution.width && resolution.y <= Screen.currentResolution.height)
                {
                    // Only width and height are filled. Other Resolution fields keep their
                    // defaults.
                    _resolutions.Add(new Resolution()
                    {
                        width = resolution.x,
                        height = resolution.y
                    });
                }
            }
        }
        
        /// <summary>
        /// 初始化最大分辨率
        /// </summary>
        private void InitMaxResolution()
        {
            _maxResolution = new Vector2Int(0, 0);
            foreach (Resolution resolution in _resolutions)
            {
                // Both dimensions must be strictly larger than the current best. For [1920x1080,
                // 2560x1080, 1600x1200], 1920x1080 is taken first. 2560x1080 fails on equal height
                // and 1600x1200 on smaller width, so the result stays 1920x1080.
                if (resolution.width > _maxResolution.x && resolution.height > _maxResolution.y)
                {
                    _maxResolution.x = resolution.width;
                    _maxResolution.y = resolution.height;
                }
            }
            
            // 如果没有找到合适的分辨率，则设置为默认分辨率
            if (_maxResolution.x == 0 || _maxResolution.y == 0)
            {
                // An empty list gives 1920x1080 even when the monitor is smaller.
                _maxResolution = new Vector2Int(DEFAULT_WIDTH, DEFAULT_HEIGHT);
            }
        }

        /// <summary>
        /// 获取当前自定义分辨率列表
        /// </summary>
        /// <returns></returns>
        public List<Resolution> GetResolutions()
        {
            // Returns the live list rather than a copy, so callers see and share the same object.
            return _resolutions;
        }
        
        /// <summary>
        /// 获取当前显示器分辨率索引
        /// </summary>
        /// <returns></returns>
        public int GetCurrentResolutionIndex()
        {
            for (int i = 0; i < _resolutions.Count; i++)
            {
                if (_resolutions[i].width == Screen.width && _resolutions[i].height == Screen.height)
                {
                    // Needs an exact width and height match with the current window.
                    return i;
                }
            }
            // -1 means the window size is not in the list.
            return -1;
        }
        
        /// <summary>
        /// 自动设置无边框窗口模式协程
        /// </summary>
        /// <returns></returns>
        private IEnumerator AutoSetBorderlessCoroutine()
        {
            // Only executed in Windows builds
            if (Application.isEditor)
            {
                // Borderless setup is skipped in the editor and on any non-Windows player.
                yield break;
            }
            
            if (Application.platform != RuntimePlatform.WindowsPlayer)
            {
                yield break;
            }

            // Applied twice, one second apart. The second run is started but not waited for.
            StartCoroutine(SetBorderlessCoroutine(false));
            yield return new WaitForSeconds(1f);
            StartCoroutine(SetBorderlessCoroutine(false));
        }

        /// <summary>
        /// Coming from fullscreen, borderless mode is told so with true. Callers must run this
        /// through StartCoroutine.
        /// </summary>
        public IEnumerator SwitchFullscreenMode()
        {
            if (Screen.fullScreen)
            {
                yield return StartCoroutine(SetBorderlessCoroutine(true));
            }
            else
            {
                yield return StartCoroutine(SetFullscreenCoroutine());
            }
        }

        /// <summary>
        /// 设置完全屏模式
        /// </summary>
        public IEnumerator SetFullscreenCoroutine()
        {
            // 如果有壁纸模式，则取消
            if (BorderlessWindow.instance.isWallpaperMode)
            {
                BorderlessWindow.instance.CancelWallpaperMode();
                // Gives wallpaper mode a tenth of a second to end before the screen mode changes.
                yield return new WaitForSeconds(0.1f);
            }
            
            Screen.fullScreen = true;
            
            // Waits one frame so the fullscreen switch lands before the size is set.
            yield return null;
            
            // Screen.SetResolution一定要按顺序执行
            Screen.SetResolution(_maxResolution.x, _maxResolution.y, true);
            // Runs only after the resolution call, in the same frame.
            UIManager.instance.UIHud.ShowBottomUI();
            BorderlessWindow.instance.CancelTopMost();
        }
        
        /// <summary>
        /// 设置无边框窗口模式
        /// </summary>
        public IEnumerator SetBorderlessCoroutine(bool isFromFullscreen)
        {
            // 如果有壁纸模式，则取消
            if (BorderlessWindow.instance.isWallpaperMode)
            {
                BorderlessWindow.instance.CancelWallpaperMode();
                yield return new WaitForSeconds(0.1f);
            }
            
            // Unlike the size-stepping methods, this passes -1 for both sizes and forwards the
            // caller's fullscreen flag.
            Screen.fullScreen = false;
            
            // 等待 Screen.fullScreen 属性设置完成
            yield return null;
            
            BorderlessWindow.instance.SetBorderlessWindow(isFromFullscreen, -1, -1);
            UIManager.instance.UIHud.ShowBottomUI();
            BorderlessWindow.instance.CancelTopMost();
        }
        
        /// <summary>
        /// 切换分辨率到下一个
        /// </summary>
        public void ChangeResolutionToNext()
        {
            // Stays 0 when the window size is not in the list. With three entries, Next then goes
            // to index 1 and Previous to index 2.
            int currentIndex = 0;
            for (int i = 0; i < _resolutions.Count; i++)
            {
                if (_resolutions[i].width == Screen.width && _resolutions[i].height == Screen.height)
                {
                    currentIndex = i;
                    break;
                }
            }

            // Wraps to the start. An empty list, with no size that fits the monitor, has nothing
            // to change to.
            if (_resolutions.Count == 0)
            {
                return;
            }
            // Wraps to the start, for example count 3 and current 2 gives (2 + 1) % 3 = 0.
            int nextIndex = (currentIndex + 1) % _resolutions.Count;
            Resolution nextResolution = _resolutions[nextIndex];
            BorderlessWindow.instance.SetBorderlessWindow(false, nextResolution.width, nextResolution.height);
        }
        
        /// <summary>
        /// 切换分辨率到上一个
        /// </summary>
        public void ChangeResolutionToPrevious()
        {
            int currentIndex = 0;
            for (int i = 0; i < _resolutions.Count; i++)
            {
                if (_resolutions[i].width == Screen.width && _resolutions[i].height == Screen.height)
                {
                    currentIndex = i;
                    break;
                }
            }

            if (_resolutions.Count == 0)
            {
                return;
            }
            // Adding Count keeps the operand non-negative, because C# % keeps the sign. For
            // example, current 0 and count 3 gives (0 - 1 + 3) % 3 = 2.
            int previousIndex = (currentIndex - 1 + _resolutions.Count) % _resolutions.Count;
            Resolution previousResolution = _resolutions[previousIndex];
            BorderlessWindow.instance.SetBorderlessWindow(false, previousResolution.width, previousResolution.height);
        }

        /// <summary>
        /// 根据指定索引切换分辨率
        /// </summary>
        /// <param name="index"></param>
        public void ChangeResolutionByIndex(int index)
        {
            // Checked against the live list, so valid indexes depend on which custom sizes fit the
            // monitor.
            if (index < 0 || index >= _resolutions.Count)
            {
                Debug.LogError($"[ResolutionManager] Invalid resolution index: {index}");
                return;
            }
            
            Resolution resolution = _resolutions[index];
            BorderlessWindow.instance.SetBorderlessWindow(false, resolution.width, resolution.height);
        }
        
        /// <summary>
        /// 获取最接近屏幕尺寸的分辨率
        /// </summary>
        public Resolution GetClosestResolution()
        {
            Vector2Int screenResolution = new Vector2Int(Screen.width, Screen.height);
            
            // 找出列表中离当前屏幕分辨率最近的分辨率
            // An empty list keeps the current window size.
            Resolution closestResolution = new Resolution() { width = Screen.width, height = Screen.height };
            // Distance is the sum of width and height differences. A strict comparison keeps the
            // earlier entry on ties. For a 1900x1060 window, 1920x1080 (distance 40) beats
            // 1600x900 (distance 460).
            int smallestDifference = int.MaxValue;

            foreach (Resolution resolution in _resolutions)
            {
                // 计算宽度和高度之间的差值
                int widthDifference = Mathf.Abs(resolution.width - screenResolution.x);
                int heightDifference = Mathf.Abs(resolution.height - screenResolution.y);

                // 计算总差值
                int difference = widthDifference + heightDifference;

                // 如果当前总差值小于之前的最小差值，则更新最接近的分辨率
                if (difference < smallestDifference)
                {
                    smallestDifference = difference;
                    closestResolution = resolution;
                }
            }
            
            return closestResolution;
        }
        
        public IEnumerator SetClosestResolutionCoroutine()
        {
            // 等待一帧
            yield return null;
            
            // Runs one frame after the coroutine starts, and keeps the current fullscreen flag.
            Resolution closestResolution = GetClosestResolution();
            
            // 设置最接近的分辨率
            Screen.SetResolution(closestResolution.width, closestResolution.height, Screen.fullScreen);
        }
    }
}
