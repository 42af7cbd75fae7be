/*
 * Moves a UI element around its canvas at random: it starts at a random spot, travels at a fixed
 * speed toward a random target, turns to face that target, pauses briefly on arrival and then
 * picks a new target. OnEnable places the element and picks its first target, Update moves it each
 * frame, and a coroutine handles the pause. The _isWaiting flag is shared between Update and the
 * coroutine.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using ServerModels;
using LargeNumbers;
using Object = UnityEngine.Object;

namespace Calletix
{
    public class UIRandomPathHelper : MonoBehaviour
    {
        [SerializeField] private RectTransform canvasRect; // Canvas的RectTransform
        [SerializeField] private RectTransform selfRect; // 自身的RectTransform
        [SerializeField] private float moveSpeed = 500f; // 移动速度（单位：UI单位/秒）
        [SerializeField] private float waitTime = 0.1f; // 到达目标位置后等待时间
        /// <summary>
        /// Lies in the same anchored-position space as selfRect; it is replaced only by
        /// SetRandomTargetPosition.
        /// </summary>
        private Vector2 _targetPosition; // 目标位置
        /// <summary>
        /// Stops Update from moving the element and from starting a second pause coroutine while
        /// one is still waiting.
        /// </summary>
        private bool _isWaiting = false; // 是否在等待状态

        private void OnEnable()
        {
            if (selfRect == null)
            {
                Debug.LogError("Self RectTransform is not set on " + gameObject.name);
                return;
            }

            if (canvasRect == null)
            {
                Debug.LogError("Canvas RectTransform is not set on " + gameObject.name);
                return;
            }

            // Resetting here lets movement resume when the component is enabled again, even if the
            // flag was left set.
            _targetPosition = Vector2.zero;
            _isWaiting = false;
            SetRandomPosition();
            SetRandomTargetPosition(); // 设置初始目标位置
        }

        private void Update()
        {
            if (_isWaiting)
            {
                return; // 等待时不移动
            }

            Vector2 currentPos = selfRect.anchoredPosition; // 当前位置
            // Taken before the move, so the element faces the target from where it stood at the
            // start of the frame.
            Vector2 direction = (_targetPosition - currentPos); // 方向向量


            // 平滑移动到目标位置
            selfRect.anchoredPosition = Vector2.MoveTowards(
                currentPos,
                _targetPosition,
                moveSpeed * Time.deltaTime);

            // 朝向目标方向旋转
            if (direction.sqrMagnitude > 0.0001f)
            {
                // 计算目标角度 (朝向右侧为0度)
                float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;

                // 设置Z轴旋转（UI元素的朝向控制）
                selfRect.rotation = Quaternion.Euler(0f, 0f, targetAngle);
            }


            // 检查是否到达目标位置
            if (Vector2.Distance(selfRect.anchoredPosition, _targetPosition) < 0.1f)
            {
                // Within 0.1 units counts as arrival; the coroutine sets _isWaiting at once, so
                // Update starts only one pause.
                StartCoroutine(WaitAndSetNextTarget());
            }
        }

        // 协程：等待并设置下一个目标
        private IEnumerator WaitAndSetNextTarget()
        {
            _isWaiting = true;
            yield return new WaitForSeconds(waitTime); // 等待
            SetRandomTargetPosition(); // 设置新目标
            _isWaiting = false;
        }

        // 随机设置初始位置（在Canvas范围内）
        private void SetRandomPosition()
        {
            float canvasWidth = canvasRect.sizeDelta.x;
            float canvasHeight = canvasRect.sizeDelta.y;

            // 在Canvas范围内随机生成位置
            Vector2 randomPos = new Vector2(
                UnityEngine.Random.Range(-canvasWidth / 2, canvasWidth / 2),
                UnityEngine.Random.Range(-canvasHeight / 2, canvasHeight / 2)
            );

            // 设置位置
            GetComponent<RectTransform>().anchoredPosition = randomPos;
        }

        // 随机设置目标位置（在Canvas范围内）
        private void SetRandomTargetPosition()
        {
            float canvasWidth = canvasRect.sizeDelta.x;
            float canvasHeight = canvasRect.sizeDelta.y;

            // With a canvas width of 800, x is drawn from -400 to 400, centred on the anchor
            // point.
            _targetPosition = new Vector2(
                UnityEngine.Random.Range(-canvasWidth / 2, canvasWidth / 2),
                UnityEngine.Random.Range(-canvasHeight / 2, canvasHeight / 2)
            );
        }
    }
}
