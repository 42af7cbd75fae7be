using DG.Tweening;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 面板切换过渡: plays when activated, covers the screen at transitionTime (when UIHud swaps
    /// the panel), uncovers it and switches itself off at totalTime.
    /// </summary>
    public class UITransitionHelper : MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup;
        public float transitionTime = 0.25f;
        public float totalTime = 0.5f;

        private float _timer;

        private void OnEnable()
        {
            _timer = 0f;
            canvasGroup.DOKill();
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1f, transitionTime).SetEase(Ease.Linear);
            canvasGroup.DOFade(0f, Mathf.Max(0f, totalTime - transitionTime)).SetEase(Ease.Linear).SetDelay(transitionTime);
        }

        private void OnDisable()
        {
            canvasGroup.DOKill();
        }

        private void Update()
        {
            // Timed here rather than by the tween, so the switch-off follows totalTime exactly.
            _timer += Time.deltaTime;
            if (_timer >= totalTime)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
