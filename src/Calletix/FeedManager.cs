/*
 * Spawns food at the mouse cursor. A right-click starts a feeding run and spawns one item at once,
 * and a timer then spawns more until maxCount is reached. The next click of any mouse button
 * spawns one last item and ends the run. An open upper UI cancels the run and blocks all input.
 * Each item comes from the Food pool under Holder.instance, is offset slightly at random and plays
 * the feed sound.
 */
using Lean.Pool;
using UnityEngine;

namespace Calletix
{
    public class FeedManager : MonoBehaviour
    {
        private Camera _mainCamera;

        /// <summary>
        /// Stays true after _count reaches maxCount: the run sits idle until a click or an upper UI
        /// ends it.
        /// </summary>
        private bool _isFeeding;

        private float _timer;

        /// <summary>
        /// Counts the items spawned in the current run, including the one from the starting click.
        /// </summary>
        private int _count;

        private float _lastClickTime;

        [SerializeField]
        private float maxOffset = 0.15f;

        [SerializeField]
        private int maxCount = 10000;

        [SerializeField]
        private float minClickInterval = 0.1f;

        private void Awake()
        {
            _mainCamera = Camera.main;
            if (_mainCamera == null)
            {
                Debug.LogError("Main Camera not found");
            }
        }

        private void Update()
        {
            // 如果处于UI上层，则不进行投食
            if (UIManager.instance.IsUpperUIActive())
            {
                if (_isFeeding)
                {
                    _isFeeding = false;
                    _timer = 0;
                    _count = 0;
                }
                return;
            }

            // Returning here means the right-click that ends a run cannot start a new run in the
            // same frame.
            if (_isFeeding && AnyMouseButtonDown())
            {
                Generate();
                _isFeeding = false;
                _timer = 0;
                _count = 0;

                return;
            }

            // 限制点击触发投食速度
            if (!_isFeeding && Input.GetMouseButtonDown(1))
            {
                // Only starting clicks are throttled, and _lastClickTime is not updated by the
                // stopping click. For example, with 0.1 s, a start at 5.00 blocks another start
                // until 5.10.
                if (Time.time - _lastClickTime < minClickInterval) return;
                _lastClickTime = Time.time;

                _isFeeding = true;
                _timer = 0;
                _count = 0;

                Generate();
                _count++;
            }

            // This also runs in the frame a run starts, so the timer counts from that click. For
            // example, with an autoFeedInterval of 0.5 s, one item spawns about every 0.5 s.
            if (_isFeeding && _count < maxCount)
            {
                _timer += Time.deltaTime;

                if (_timer >= DataManager.instance.autoFeedInterval)
                {
                    Generate();
                    _timer = 0f; // 重置计时器
                    _count++;
                }
            }
        }

        private static bool AnyMouseButtonDown()
        {
            return Input.GetMouseButtonDown(0) ||
                   Input.GetMouseButtonDown(1) ||
                   Input.GetMouseButtonDown(2);
        }

        private void Generate()
        {
            Vector3 mousePos = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;

            // Random jitter of up to ±maxOffset (0.15 by default) on x and y keeps repeated spawns
            // from stacking on one point.
            mousePos += new Vector3(Random.Range(-maxOffset, maxOffset), Random.Range(-maxOffset, maxOffset), 0);

            LeanGameObjectPool objPool = ObjectPoolManager.instance.GetPool(ObjectPoolManager.PoolType.Food);
            if (objPool == null)
            {
                Debug.LogError("Food pool not found.");
                return;
            }

            if (Holder.instance == null)
            {
                Debug.LogError("Holder not found.");
                return;
            }

            objPool.Spawn(mousePos, Quaternion.identity, Holder.instance.transform);

            SFXManager.Main.Play(RM.instance.feedSfx);
        }
    }
}
