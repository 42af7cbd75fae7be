/*
 * Each time this component is enabled, it waits until the end of that frame and then scrolls its
 * ScrollRect back to the start. Any reset still pending from an earlier enable is cancelled first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Calletix
{
    [RequireComponent(typeof(ScrollRect))]
    public class ResetScrollRectCoroutine : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect scroll;
        private Coroutine _resetRoutine;

        private void Awake()
        {
            if (scroll == null)
            {
                scroll = GetComponent<ScrollRect>();
            }

            if (scroll == null)
            {
                Debug.LogError("[ResetScrollRectCoroutine] ScrollRect component is missing.");
            }
        }

        private void OnEnable()
        {
            // 如果之前还有协程在跑，先停掉
            if (_resetRoutine != null)
                StopCoroutine(_resetRoutine);

            // Restarting ensures only the reset from the latest enable runs.
            _resetRoutine = StartCoroutine(ResetNextFrame());
        }

        private IEnumerator ResetNextFrame()
        {
            // 等到 UI 布局完成之后（一般用 WaitForEndOfFrame 最稳）
            yield return new WaitForEndOfFrame();

            // (0, 1) means fully left horizontally and fully at the top vertically.
            if (scroll != null)
                scroll.normalizedPosition = new Vector2(0, 1);
        }

        private void OnDisable()
        {
            if (_resetRoutine != null)
            {
                // Clearing the field stops a later OnEnable from trying to stop a coroutine that
                // has already ended.
                StopCoroutine(_resetRoutine);
                _resetRoutine = null;
            }
        }
    }
}
