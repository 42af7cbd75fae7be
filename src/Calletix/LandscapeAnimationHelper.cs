/*
 * Freezes this object's Animator every frame while UIManager reports the landscape display active,
 * and re-enables it otherwise.
 */
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(Animator))]
    public class LandscapeAnimationHelper : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        /// <summary>
        /// An Animator assigned in the inspector takes precedence. GetComponent only fills an empty
        /// field.
        /// </summary>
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
        }
        
        private void Update()
        {
            // 如果当前景观抬头显示激活，则禁用动画
            if (UIManager.instance.IsLandscapeActive())
            {
                animator.enabled = false;
            } 
            else 
            {
                animator.enabled = true;
            }
        }
    }
}
