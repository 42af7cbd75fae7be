/*
 * Moves this object in a straight line toward a target given to MoveTo and mirrors the moving
 * state into Animator parameters. MoveTo, StopMovement and SetIdle only change the shared target,
 * speed and moving flag. Update then does the work each frame: it steps the position while the
 * flag is set, and after that it writes the parameters. As a result, a call made between frames
 * shows up in both the motion and the animation on the next Update.
 */
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 控制甲虫动画和动态移动的脚本
    /// </summary>
    public class InsectAnimation : MonoBehaviour
    {
        /// <summary>
        /// Arrival threshold in world units. With the default 0.1, movement ends as soon as the
        /// object is within 0.1 of the target, so it may rest just short of the exact point.
        /// </summary>
        [SerializeField]
        private float stopDistance = 0.1f;
        
        // Animator参数哈希值
        private static readonly int IsMoving = Animator.StringToHash("IsMoving");
        private static readonly int MoveSpeed = Animator.StringToHash("MoveSpeed");
        private static readonly int IsIdle = Animator.StringToHash("IsIdle");

        /// <summary>
        /// Units per second. It is kept after arrival or a stop, so the MoveSpeed parameter goes on
        /// reporting the last speed given to MoveTo.
        /// </summary>
        private float _moveSpeed;

        private Animator _animator;
        private Vector3 _targetPosition;
        private bool _isMoving;

        private void Start()
        {
            // 获取Animator组件
            _animator = GetComponent<Animator>();
            
            // 检查Animator是否存在
            if (_animator == null)
            {
                Debug.LogError("Animator component not found on the GameObject.");
            }
        }

        private void Update()
        {
            // 处理移动逻辑
            if (_isMoving)
            {
                // Runs before UpdateAnimation, so the frame that reaches the target already writes
                // IsMoving false.
                MoveTowardsTarget();
            }

            // 更新动画参数
            UpdateAnimation();
        }

        /// <summary>
        /// 向目标位置移动
        /// </summary>
        private void MoveTowardsTarget()
        {
            // 计算移动方向和距离
            transform.position = Vector3.MoveTowards(
                transform.position,
                _targetPosition,
                _moveSpeed * Time.deltaTime
            );

            // 检查是否到达目标位置
            if (Vector3.Distance(transform.position, _targetPosition) <= stopDistance)
            {
                // MoveTowards never overshoots. For example, at speed 2 and deltaTime 0.02 each
                // step is at most 0.04. The object therefore crosses into stopDistance rather than
                // jumping past the target.
                _isMoving = false;
                Debug.Log("Reached target position: " + _targetPosition);
            }
        }

        /// <summary>
        /// 更新动画状态
        /// </summary>
        private void UpdateAnimation()
        {
            if (_animator != null)
            {
                // Written every frame, even when idle, so the Animator always matches the current
                // flag. IsIdle is always the inverse of IsMoving here.
                _animator.SetBool(IsMoving, _isMoving);
                _animator.SetFloat(MoveSpeed, _moveSpeed);
                _animator.SetBool(IsIdle, !_isMoving);
            }
        }

        /// <summary>
        /// 设置移动目标
        /// </summary>
        /// <param name="target">目标位置</param>
        /// <param name="speed">移动速度</param>
        public void MoveTo(Vector3 target, float speed)
        {
            // A new call replaces the target and speed mid-move. With speed 0 the object never
            // moves, so unless it is already within stopDistance the flag stays true.
            _targetPosition = target;
            _moveSpeed = speed;
            _isMoving = true;
            Debug.Log("Starting movement to " + target + " with speed " + speed);
        }

        /// <summary>
        /// 停止移动并恢复待机状态
        /// </summary>
        public void StopMovement()
        {
            // Leaves the object where it is. The Animator switches on the next UpdateAnimation.
            _isMoving = false;
            Debug.Log("Movement stopped.");
        }

        /// <summary>
        /// 强制恢复待机动画
        /// </summary>
        public void SetIdle()
        {
            // Sets IsIdle at once instead of waiting a frame. The next UpdateAnimation writes the
            // same value again because the flag is now false.
            _isMoving = false;
            if (_animator != null)
            {
                _animator.SetBool(IsIdle, true);
            }
            Debug.Log("Insect is now idle.");
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            // Drawn at the last target even after arrival, and at the world origin before any
            // MoveTo.
            Gizmos.DrawSphere(_targetPosition, 0.3f);
        }
    }
}
