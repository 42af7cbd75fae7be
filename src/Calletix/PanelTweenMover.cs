/*
 * Every time the object is enabled, it jumps to startTransform's world position and is tweened
 * with DOTween to endTransform's position over duration seconds using tweenEase. Both transforms
 * must be assigned: Awake only logs when one is missing, and OnEnable reads both positions.
 */
using DG.Tweening;
using UnityEngine;

namespace Calletix
{
    public class PanelTweenMover : MonoBehaviour
    {
        public Transform startTransform;

        public Transform endTransform;

        public float duration = 1f;

        public Ease tweenEase = Ease.Linear;

        void Awake()
        {
            if (startTransform == null || endTransform == null)
            {
                Debug.LogError("PanelTweenMover: startTransform or endTransform is null");
            }
        }

        void OnEnable()
        {
            // Killing any running tween first means that re-enabling the object mid-move restarts
            // the move cleanly instead of running two moves at once.
            transform.DOKill();
            transform.position = startTransform.position;
            transform.DOMove(endTransform.position, duration)
                .SetEase(tweenEase)
                .OnComplete(() =>
                {
                    transform.DOKill();
                });
        }
    }
}
