using DG.Tweening;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 黑屏过渡: every activation fades to black, holds, fades back and switches itself off, so
    /// activeSelf tells whether a fade is running.
    /// </summary>
    public class UIFade : MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private float fadeInDuration = 1f;
        [SerializeField] private float stayDuration = 0.5f;
        [SerializeField] private float fadeOutDuration = 1f;

        private void OnEnable()
        {
            canvasGroup.DOKill();
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1f, fadeInDuration).SetEase(Ease.Linear);
            canvasGroup.DOFade(0f, fadeOutDuration).SetEase(Ease.Linear)
                .SetDelay(fadeInDuration + stayDuration)
                .OnComplete(() => gameObject.SetActive(false));
        }

        private void OnDisable()
        {
            canvasGroup.DOKill();
        }
    }
}
