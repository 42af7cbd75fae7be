/*
 * Cycles a ground creature between moving along its current splineMove path and standing idle,
 * with occasional special idle animations and a click pause. Once SplineMoveInitializer reports it
 * is initialized and animation-related, Update enters Move. It then counts down stateTimer: Move
 * goes to Idle and any other state goes back to Move. While Idle, specialIdleTimer counts down
 * and, when it expires, a random roll against specialIdleAnimTriggerRate may play SpecialIdle.
 * EnterState sets Animator triggers and pauses or resumes the tween without changing paths.
 * splineMove's events are re-raised while the component is enabled.
 */
using System;
using UnityEngine;
using SWS;

namespace Calletix
{
	[RequireComponent(typeof(splineMove))]
	public class SplineMoveIdleHelper : MonoBehaviour
	{
		// 包含4个状态，Move、Idle、SpecialIdle、Click
		public enum IdleState
		{
			Move,
			Idle,
			SpecialIdle,
			Click,
		}
		
		/// <summary>
		/// Stays false until the first ready Update enters Move; OnEnable clears it so each enable
		/// starts again from Move.
		/// </summary>
		public bool isInitialized;
		public IdleState currentState;
		public float stateTimer;
		/// <summary>
		/// Seconds until the next special-idle roll while Idle; each EnterState resets it.
		/// </summary>
		public float specialIdleTimer;
		
		// 暴露的事件
		public event Action OnMovementStarted;
		public event Action<int> OnWaypointChanged;
		public event Action OnMovementEnded;
		
		// Animator 相关
		static readonly int MoveAnim = Animator.StringToHash("Move");
		static readonly int IdleAnim = Animator.StringToHash("Idle");
		static readonly int SpecialIdleAnim = Animator.StringToHash("SpecialIdle");
		static readonly int ClickAnim = Animator.StringToHash("Click");
		
		private splineMove _splineMove;
		private Animator _animator;
		private SplineMoveInitializer _data;

		void Awake()
		{
			_splineMove = GetComponent<splineMove>();
			if (_splineMove == null)
			{
				Debug.LogError("splineMove component not found!", this);
			}
			
			_animator = GetComponentInChildren<Animator>();
			if (_animator == null)
			{
				Debug.LogError("Animator component not found!", this);
			}
			
			_data = GetComponent<SplineMoveInitializer>();
			if (_data == null)
			{
				Debug.LogError("SplineMoveInitializer component not found!", this);
			}
		}

		void OnEnable()
		{
			isInitialized = false;
			
			// 订阅 splineMove 事件
			_splineMove.movementStartEvent += HandleMovementStart;
			_splineMove.movementChangeEvent += HandleMovementChange;
			_splineMove.movementEndEvent += HandleMovementEnd;
		}

		void OnDisable()
		{
			// 取消订阅事件
			_splineMove.movementStartEvent -= HandleMovementStart;
			_splineMove.movementChangeEvent -= HandleMovementChange;
			_splineMove.movementEndEvent -= HandleMovementEnd;
		}

		void Update()
		{
			if (!_data.IsInitialized || !_data.isAnimationRelated)
			{
				return;
			}
			
			if (!isInitialized)
			{
				// Move calls Resume rather than StartMove, so this relies on splineMove's own
				// start.
				EnterState(IdleState.Move);
				isInitialized = true;
				return;
			}
			
            
            // 更新状态计时器
            stateTimer -= Time.deltaTime;
            
            // 状态切换逻辑
            if (stateTimer <= 0)
            {
	            // Idle and Click both lead to Move on expiry; SpecialIdle is recorded as Idle, so
	            // it also ends in Move.
	            switch (currentState)
	            {
		            case IdleState.Move:
			            EnterState(IdleState.Idle);
			            break;
		            default:
			            // 其他状态，比如点击状态结束时，回归Move状态
			            EnterState(IdleState.Move);
			            break;
	            }
            }
            
            // 当idle状态时进行判断特殊idle状态
            if (currentState == IdleState.Idle)
            {
	            specialIdleTimer -= Time.deltaTime;
	            
	            if (specialIdleTimer <= 0)
	            {
		            // Random.value lies in 0 to 1, so a rate of 0.3 passes about 30% of rolls; a
		            // failed roll waits another specialIdleAnimTime.
		            if (UnityEngine.Random.value <= _data.specialIdleAnimTriggerRate)
		            {
			            EnterState(IdleState.SpecialIdle);
		            }
		            else
		            {
			            specialIdleTimer = _data.specialIdleAnimTime;
		            }
	            }
            }
		}

		public void EnterState(IdleState newState)
		{
			// Unlike Update's silent return, an early external call is logged.
			if (!_data.IsInitialized || !_data.isAnimationRelated)
			{
				Debug.LogWarning("SplineMoveIdleHelper is not initialized or animation related is false.", this);
				return;
			}
			
			switch (newState)
			{
				case IdleState.Move:
					currentState = IdleState.Move;
					stateTimer = UnityEngine.Random.Range(_data.MinMoveStateTime, _data.MaxMoveStateTime);
					specialIdleTimer = _data.specialIdleAnimTime;
					
					// The trigger for the new state is set and the others are reset, so a trigger
					// still queued from an earlier state cannot fire.
					_animator.SetTrigger(MoveAnim);
					_animator.ResetTrigger(IdleAnim);
					_animator.ResetTrigger(SpecialIdleAnim);
					_animator.ResetTrigger(ClickAnim);
					
					// Only resumes the paused tween; the path and its position stay as they were.
					ResumeMovement();
					break;
				
				case IdleState.Idle:
					currentState = IdleState.Idle;
					stateTimer = UnityEngine.Random.Range(_data.MinIdleStateTime, _data.MaxIdleStateTime);
					specialIdleTimer = _data.specialIdleAnimTime;
					
					_animator.ResetTrigger(MoveAnim);
					_animator.SetTrigger(IdleAnim);
					_animator.ResetTrigger(SpecialIdleAnim);
					_animator.ResetTrigger(ClickAnim);
					
					PauseMovement();
					break;
					
				case IdleState.Click:
					currentState = IdleState.Click;
					stateTimer = UnityEngine.Random.Range(_data.minClickStopTime, _data.maxClickStopTime);
					specialIdleTimer = _data.specialIdleAnimTime;
					
					_animator.ResetTrigger(MoveAnim);
					_animator.ResetTrigger(IdleAnim);
					_animator.ResetTrigger(SpecialIdleAnim);
					_animator.SetTrigger(ClickAnim);
					
					PauseMovement();
					break;
					
				case IdleState.SpecialIdle:
					// SpecialIdle is stored as Idle, so Update keeps counting down the
					// special-idle roll. The timer is extended by the animation length; for
					// example, 1.5 s left with a 3 s animation gives 4.5 s. The next roll waits
					// twice that length, here 6 s.
					currentState = IdleState.Idle;
					stateTimer += _data.specialIdleAnimTime;
					specialIdleTimer = _data.specialIdleAnimTime * 2;
					
					_animator.ResetTrigger(MoveAnim);
					_animator.SetTrigger(SpecialIdleAnim);
					_animator.ResetTrigger(ClickAnim);
					
					// The tween is paused again even though Idle already paused it.
					PauseMovement();
					break;
			}
		}

		void HandleMovementStart()
        {
            OnMovementStarted?.Invoke();
        }

        void HandleMovementChange(int waypointIndex)
        {
            OnWaypointChanged?.Invoke(waypointIndex);
        }

        void HandleMovementEnd()
        {
            OnMovementEnded?.Invoke();
        }

        // 控制方法
        private void StartMovement()
        {
            // StartMove is skipped while splineMove reports it is moving.
            if (_splineMove != null && !_splineMove.IsMoving())
            {
                _splineMove.StartMove();
            }
        }

        private void StopMovement()
        {
            if (_splineMove != null)
            {
                _splineMove.Stop();
            }
        }

        private void PauseMovement(float pauseDuration = 0f)
        {
            if (_splineMove != null)
            {
                _splineMove.Pause(pauseDuration);
            }
        }

        private void ResumeMovement()
        {
            if (_splineMove != null)
            {
                _splineMove.Resume();
            }
        }

        private void GoToWaypoint(int waypointIndex)
        {
            if (_splineMove != null)
            {
                _splineMove.GoToWaypoint(waypointIndex);
            }
        }

        private void ReverseMovement()
        {
            if (_splineMove != null)
            {
                _splineMove.Reverse();
            }
        }

        private void TogglePause()
        {
            if (_splineMove != null)
            {
                // Chooses Resume or Pause from splineMove's own paused flag.
                if (_splineMove.IsPaused())
                {
                    _splineMove.Resume();
                }
                else
                {
                    _splineMove.Pause();
                }
            }
        }

        private void ResetToStart()
        {
            if (_splineMove != null)
            {
                _splineMove.ResetToStart();
            }
        }

        private void ChangeSpeed(float newSpeed)
        {
            if (_splineMove != null)
            {
                _splineMove.ChangeSpeed(newSpeed);
            }
        }

        private void SetPath(PathManager pathManager)
        {
            if (_splineMove != null)
            {
                _splineMove.SetPath(pathManager);
            }
        }

        // 属性方法
        private bool IsMoving()
        {
            // These queries return false when no splineMove is present.
            return _splineMove != null && _splineMove.IsMoving();
        }

        private bool IsPaused()
        {
            return _splineMove != null && _splineMove.IsPaused();
        }

        private bool IsMovingToPath()
        {
            return _splineMove != null && _splineMove.IsMovingToPath();
        }
	}
}
