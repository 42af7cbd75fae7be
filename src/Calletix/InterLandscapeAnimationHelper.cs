/*
 * Each frame this freezes the Animator and hides the click collider while UIManager reports the
 * landscape display active, and restores both otherwise. OnClick plays the Sonity click sound and
 * fires the Click trigger. It ignores the click while the landscape display is active or the
 * Animator is not running.
 */
using Sonity;
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(Animator))]
    public class InterLandscapeAnimationHelper: MonoBehaviour
    {
        // Animator 参数哈希
        private static readonly int Click = Animator.StringToHash("Click");

        [Header("动画机")]
        [SerializeField] private Animator animator;
        
        [Header("碰撞体(点击识别)")]
        [SerializeField] private GameObject clickCollider;
        
        [Header("点击音效")]
        [SerializeField] private SoundEvent clickSound;

        private void Awake()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }

            if (animator == null)
            {
                Debug.LogError("[LandscapeAnimationHelper] Animator component not found.", gameObject);
            }
            
            // 强制设置碰撞体layer为Default
            if (clickCollider != null)
            {
                // The inspector's layer for the collider object is overwritten once here, in
                // Awake.
                clickCollider.layer = LayerMask.NameToLayer("Default");
            }
        }
        
        private void Update()
        {
            if (UIManager.instance == null)
            {
                Debug.LogError("[InterLandscapeAnimationHelper] UIManager instance not found.", gameObject);
                return;
            }
            
            // Missing references skip the toggling silently each frame, unlike a missing
            // UIManager, which logs every frame.
            if (animator == null || clickCollider == null)
            {
                return;
            }
            
            // 如果当前景观抬头显示激活，则禁用动画和碰撞体
            if (UIManager.instance.IsLandscapeActive())
            {
                animator.enabled = false;
                clickCollider.SetActive(false);
                return;
            }
            
            animator.enabled = true;
            clickCollider.SetActive(true);
        }
        
        public void OnClick()
        {
            if (UIManager.instance.IsLandscapeActive())
            {
                return;
            }
            
            if (clickSound != null)
            {
                // The sound plays before the Animator checks, so a click still makes a sound when
                // the Animator is missing or disabled.
                SoundManager.Instance.Play(clickSound, transform);
            }
            if (animator == null)
            {
                Debug.LogError("[InterLandscapeAnimationHelper] Animator component not found.", gameObject);
                return;
            }

            // False both when Update has disabled the Animator and when its GameObject is
            // inactive.
            if (!animator.isActiveAndEnabled)
            {
                return;
            }
            
            animator.SetTrigger(Click);
        }
    }
}
