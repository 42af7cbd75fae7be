/*
 * Drives a flying creature that alternates between flying a random air path and perching at a
 * station, with a click state that pauses it. Update waits until the SplineMoveInitializer reports
 * it is initialized and animation-related, then enters Move once. After that it counts down
 * stateTimer, flipping Move and Idle, and returns from Click to the state held before it.
 * EnterState fetches paths from NavManager, occupies or releases the StationPoint, sets looping
 * and starts, stops, pauses or resumes splineMove. UpdateSpeed feeds the measured speed to the
 * Animator each frame. While the component is enabled, splineMove's start, waypoint and end events
 * are re-raised as this component's events.
 */
using System;
using UnityEngine;
using SWS;

namespace Calletix
{
	[RequireComponent(typeof(splineMove))]
	public class SplineMoveIdleAirHelper : MonoBehaviour
	{
		// 包含3个状态，Move、Idle、Click
		public enum IdleState
		{
			Move,
			Idle,
			Click
		}

		/// <summary>
		/// When true, Move starts at splineMove's configured startPoint instead of a random
		/// waypoint index.
		/// </summary>
		public bool noStartRandom;
		
		public bool isInitialized;
		public IdleState currentState;
		/// <summary>
		/// State to return to when Click ends; re-entering Click keeps the older value, so it stays
		/// the state held before the clicks.
		/// </summary>
		public IdleState previousState;
		/// <summary>
		/// Seconds left in the current state; Update switches state once this reaches zero or
		/// below.
		/// </summary>
		public float stateTimer;
		
		/// <summary>
		/// Position recorded at the end of each UpdateSpeed, so speed is the distance covered in
		/// one frame.
		/// </summary>
		public Vector3 lastPosition;
		public float currentSpeed;
		
		/// <summary>
		/// Perch this creature currently holds; it is released on leaving for an air path, on
		/// disable and on destroy, so it is not left occupied.
		/// </summary>
		public StationPoint stationPoint;

		// 暴露的事件
		public event Action OnMovementStarted;
		public event Action<int> OnWaypointChanged;
		public event Action OnMovementEnded;
		
		// Animator 相关
		static readonly int ClickAnim = Animator.StringToHash("Click");
		static readonly int SpeedAnim = Animator.StringToHash("Speed");
		static readonly int MoveLock = Animator.StringToHash("MoveLock");
		
		/// <summary>
		/// Speed in Move above which MoveLock is cleared; for example, 0.01 units/s keeps the lock
		/// that Click set.
		/// </summary>
		const float AnimationSpeedThreshold = 0.02f;
		
		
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
			// Clearing the flag makes the next ready Update run the initial Move entry again;
			// OnDisable has already released any perch before this reset.
			isInitialized = false;
			lastPosition = transform.position;
			currentSpeed = 0;
			stationPoint = null;
			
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

			// 确保在对象禁用时释放站点
			if (stationPoint != null)
			{
				stationPoint.Release();
				stationPoint = null;
			}
		}

		void OnDestroy()
		{
			// 确保在对象销毁时释放站点
			if (stationPoint != null)
			{
				stationPoint.Release();
				stationPoint = null;
			}
		}

		void Update()
		{
			// EnterState checks the same condition, so no state or animator work happens before
			// the shared data is ready.
			if (!_data.IsInitialized || !_data.isAnimationRelated) return;
			
			if (!isInitialized)
			{
				// If currentState is still Move, this only starts the timer and leaves the path
				// alone; if it is Idle, the Move branch loads and starts an air path.
				EnterState(IdleState.Move);
                isInitialized = true;
                return;
            }
			
            // Speed is sampled before the timer check, so it reflects this frame's travel before
            // any state change.
            UpdateSpeed();

            // 更新状态计时器
            stateTimer -= Time.deltaTime;

            // 状态切换逻辑
            if (stateTimer <= 0)
            {
                // Move and Idle alternate; Click goes back to previousState, which resumes the
                // paused tween.
                switch (currentState)
                {
                    case IdleState.Move:
                        EnterState(IdleState.Idle);
                        break;
                    case IdleState.Idle:
                        EnterState(IdleState.Move);
                        break;
                    case IdleState.Click:
                    {
                        // 停止点击状态后恢复先前状态
                        EnterState(previousState);
                        break;
                    }
                }
            }
		}

		void UpdateSpeed()
        {
	        switch (currentState)
	        {
		        case IdleState.Move:
		        case IdleState.Idle:
			        // 计算飞行速度
			        float distanceTraveled = Vector3.Distance(transform.position, lastPosition);
			        float deltaTime = Time.deltaTime;
			        // Speed is measured from the actual position change, so it covers movement
			        // driven by the spline; a paused frame (no time passed) counts as standing still.
			        currentSpeed = deltaTime > 0 ? distanceTraveled / deltaTime : 0;
			        _animator.SetFloat(SpeedAnim, currentSpeed);

			        // Only Move clears MoveLock, and only once the creature is actually moving, so
			        // a click's lock holds until flight resumes.
			        if (currentState == IdleState.Move && currentSpeed > AnimationSpeedThreshold)
			        {
				        _animator.SetBool(MoveLock, false);
			        }
			        break;
		        case IdleState.Click:
			        currentSpeed = 0;
			        _animator.SetFloat(SpeedAnim, 0);
			        break;
	        }
	        
	        // Updated in every state, including Click, so the first frame after a click does not
	        // count distance from before the pause.
	        lastPosition = transform.position;
        }

		public void EnterState(IdleState newState)
		{
			if (!_data.IsInitialized || !_data.isAnimationRelated)
			{
				return;
			}
			
			switch (newState)
			{
				case IdleState.Move:
					// previousState decides the work: leaving Click only resumes, leaving Idle
					// loads a new air path, and Move to Move only restarts the timer.
					previousState = currentState;
					currentState = IdleState.Move;
					stateTimer = UnityEngine.Random.Range(_data.MinMoveStateTime, _data.MaxMoveStateTime);
					
					_animator.ResetTrigger(ClickAnim);

					if (previousState == IdleState.Click)
					{
						ResumeMovement();
					}
					else if (previousState == IdleState.Idle)
					{
						StopMovement();

						_splineMove.moveToPath = true;
						// Ping-pong keeps the creature flying back and forth along the air path
						// until the timer moves it to Idle.
						_splineMove.loopType = splineMove.LoopType.pingPong;

						if (NavManager.instance != null)
						{
							var pathManager = NavManager.instance.GetRandomPath(CreatureType.飞行);
							if (pathManager != null)
							{
								_splineMove.pathContainer = pathManager;
								// The perch is given up only once a new air path was found;
								// otherwise it stays held until the Idle branch swaps it.
								if (stationPoint != null)
								{
									stationPoint.Release();
									stationPoint = null;
								}
							}
							else
							{
								Debug.LogError("[SplineMoveIdleAirHelper] PathManager is null.");
							}
						}
						else
						{
							Debug.LogError("[SplineMoveIdleAirHelper] NavManager instance is null.");
						}
						
						// StartMovement and StartMovementRandom both do nothing if splineMove is
						// already moving.
						if (noStartRandom)
						{
							StartMovement();
						}
						else
						{
							StartMovementRandom();
						}
					}
					break;
				
				case IdleState.Idle:
					previousState = currentState;
					currentState = IdleState.Idle;
					stateTimer = UnityEngine.Random.Range(_data.MinIdleStateTime, _data.MaxIdleStateTime);

					_animator.ResetTrigger(ClickAnim);

					if (previousState == IdleState.Click)
					{
						ResumeMovement();
					}
					else if (previousState == IdleState.Move)
					{
						StopMovement();

						_splineMove.moveToPath = true;
						// No looping, so the flight to the station path ends there instead of
						// bouncing back.
						_splineMove.loopType = splineMove.LoopType.none;

						if (NavManager.instance != null)
						{
							var pathManager = NavManager.instance.GetRandomStationPath();
							if (pathManager != null)
							{
								_splineMove.pathContainer = pathManager;

								// A perch still held after a failed Move lookup is released first.
								if (stationPoint != null)
								{
									stationPoint.Release();
								}
								// 获取组件StationPoint
								stationPoint = pathManager.GetComponent<StationPoint>();
								if (stationPoint != null)
								{
									stationPoint.Occupy();
								}
								else
								{
									// Without a StationPoint the creature falls back to Move;
									// currentState is already Idle, so that call loads and starts
									// an air path, and the StartMovement below only starts it if
									// it is not already moving.
									EnterState(IdleState.Move);
									Debug.LogError("[SplineMoveIdleAirHelper] StationPoint component not found in PathManager.");
								}
							}
							else
							{
								EnterState(IdleState.Move);
								Debug.Log("[SplineMoveIdleAirHelper] PathManager is null, switching to Move state.");
							}
						}
						else
						{
							// Without NavManager the path is unchanged and StartMovement runs on
							// whatever pathContainer is set.
							Debug.LogError("[SplineMoveIdleAirHelper] NavManager instance is null.");
						}

						StartMovement();
					}
					break;

				case IdleState.Click:
					// A second click while already in Click keeps the stored state; otherwise the
					// return would go to Click and loop.
					previousState = currentState == IdleState.Click ? previousState : currentState;
					currentState = IdleState.Click;
					stateTimer = UnityEngine.Random.Range(_data.minClickStopTime, _data.maxClickStopTime);

					_animator.SetTrigger(ClickAnim);
					// The lock stays until UpdateSpeed in Move sees speed above
					// AnimationSpeedThreshold.
					_animator.SetBool(MoveLock, true);
					
					PauseMovement();
					break;
			}
		}
		
		/// <summary>
		/// These three handlers forward splineMove events unchanged; nothing is raised when no
		/// listener is attached.
		/// </summary>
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
            if (_splineMove != null && !_splineMove.IsMoving())
            {
                _splineMove.StartMove();
            }
        }

        private void StartMovementRandom()
        {
	        if (_splineMove != null && !_splineMove.IsMoving())
            {
	            // The int overload excludes the maximum, so with 5 waypoints the start index is 0
	            // to 4.
	            _splineMove.startPoint = UnityEngine.Random.Range(0, _splineMove.pathContainer.waypoints.Length);
	            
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
