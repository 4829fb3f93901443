/*
 * Counts back-and-forth tickle swipes from the mouse or a single touch and fires an FSM event once
 * the count reaches a target. Each update reads touch input, then mouse input. A press resets the
 * count and the swipe origin, movement goes to CheckSwipe, and a release clears both the count and
 * the speed output. CheckSwipe also writes a 0 to 1 speed from the time between counted swipes.
 * The event is sent on every update while the count stays at or above the target.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

namespace PRIVARA.iBook.MiniGames.GigglePigs
{
	[ActionCategory("MiniGames")]
	[Tooltip("Count the player tickle swipes and send the given event when the target count is reached.")]
	public class MiniGameDetectTickleAction : FsmStateAction
	{
		private const int MOUSE_BUTTON = 0;

		#region Properties
		[Tooltip("Minimum distance in pixels to be considered a succesful swipe.")]
		[RequiredField]
		public FsmFloat minSwipeDistanceThreshold;

		[RequiredField]
		[Tooltip("Target swipe count for a successful tickle.")]
		public FsmInt targetSwipeCount;

		[Tooltip("Reference minimum time between swipes.")]
		[RequiredField]
		public FsmFloat swipeSpeedMinTime;

		[Tooltip("Reference maximum time between swipes.")]
		[RequiredField]
		public FsmFloat swipeSpeedMaxTime;

		[RequiredField]
		[Tooltip("Normalized swipe speed variable to be set.")]
		public FsmFloat swipeSpeedOutputVariable;

		[Tooltip("Detected Swipe Count.")]
		public FsmInt swipeCount;

		[RequiredField]
		[Tooltip("Event to send when a tickle was detected.")]
		public FsmEvent tickleDetectedEvent;
		#endregion

		#region Private Fields
		int _swipeCount;
		float _minSwipeDistanceThresholdSqr;
		float _startSwipeTime;
		float _swipeTimeRange;
		Vector2 _startInputPosition = Vector2.zero;
		Vector2 _lastInputPosition = Vector2.zero;
		#endregion

		#region Public Methods
		public override void OnEnter()
		{
			base.OnEnter();

			_swipeCount = 0;
			// The threshold is squared once so it can be compared with squared pixel distances
			// without taking square roots.
			_minSwipeDistanceThresholdSqr = minSwipeDistanceThreshold.Value * minSwipeDistanceThreshold.Value;

			// Swipe timing starts at entry and then restarts at each counted swipe, not at each
			// press.
			_startSwipeTime = Time.time;
			_swipeTimeRange = swipeSpeedMaxTime.Value - swipeSpeedMinTime.Value;
			// A range of zero or below, for example a min of 0.5 and a max of 0.2, is logged and
			// replaced by 0.1 and 0.5, which are written back to the FSM variables.
			if(_swipeTimeRange <= 0.0001f)
			{
				PRIVARADebug.Log(LogLevel.Error, "MiniGameDetectTickleAction : Invalid swipe time range");
				swipeSpeedMinTime.Value = 0.1f;
				swipeSpeedMaxTime.Value = 0.5f;
				_swipeTimeRange = swipeSpeedMaxTime.Value - swipeSpeedMinTime.Value;
			}

			swipeSpeedOutputVariable.Value = 0.0f;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			HandleTouch();
			HandleMouse();

			if (swipeCount != null)
			{
				swipeCount.Value = _swipeCount;
			}

			if (_swipeCount >= targetSwipeCount.Value)
			{
				Fsm.Event(tickleDetectedEvent);
			}
		}

		public override void OnExit()
		{
			swipeSpeedOutputVariable.Value = 0.0f;
		}
		#endregion

		#region Input Helpers
		private void HandleMouse()
		{
			if (Input.GetMouseButtonDown(MOUSE_BUTTON))
			{
				HandleStartInput(Input.mousePosition);
			}

			if (Input.GetMouseButton(MOUSE_BUTTON) ||
				Input.GetMouseButtonUp(MOUSE_BUTTON))
			{
				CheckSwipe(Input.mousePosition);
			}

			if (Input.GetMouseButtonUp(MOUSE_BUTTON))
			{
				swipeSpeedOutputVariable.Value = 0.0f;
				_swipeCount = 0;
			}
		}

		private void HandleTouch()
		{
			// Only a single finger counts; frames with two or more touches are ignored.
			if (Input.touchCount == 1)
			{
				var touch = Input.touches[0];

				switch (touch.phase)
				{
				case TouchPhase.Began:
					HandleStartInput(touch.position);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					CheckSwipe(touch.position);
					swipeSpeedOutputVariable.Value = 0.0f;
					_swipeCount = 0;
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					CheckSwipe(touch.position);
					break;
				default:
					break;
				}
			}
		}
		
		private void HandleStartInput(Vector2 startInputPosition)
		{
			_swipeCount = 0;
			_startInputPosition = startInputPosition;
			_lastInputPosition = startInputPosition;
		}

		private void CheckSwipe(Vector2 inputPosition)
		{
			var lastSqrDistFromInputStart = (_lastInputPosition - _startInputPosition).sqrMagnitude;
			var currentSqrDistFromInputStart = (inputPosition - _startInputPosition).sqrMagnitude;
			var currentTime = Time.time;
			var currentSwipeTimeRange = currentTime - _startSwipeTime;

			// A swipe counts when the previous point was beyond the threshold from the swipe start
			// and the new point is closer to it, meaning the motion has turned back.
			if(lastSqrDistFromInputStart > _minSwipeDistanceThresholdSqr &&
			   currentSqrDistFromInputStart < lastSqrDistFromInputStart)
			{
				++_swipeCount;
				// With a min of 0.1 and a max of 0.5, a swipe 0.2 seconds after the last one gives
				// 1 - 0.1 / 0.4 = 0.75, while 0.5 seconds or more gives 0.
				currentSwipeTimeRange = Mathf.Clamp(currentSwipeTimeRange, swipeSpeedMinTime.Value, swipeSpeedMaxTime.Value);

				// Swipe Time gets closer to zero, swipe speed gets closer to one
				var normalizedSwipeSpeed = 1.0f - (currentSwipeTimeRange - swipeSpeedMinTime.Value) / _swipeTimeRange;

				swipeSpeedOutputVariable.Value = normalizedSwipeSpeed;
				_startSwipeTime = currentTime;

				// Start a new swipe.
				_startInputPosition = _lastInputPosition;
			}
			else if(currentSwipeTimeRange > swipeSpeedMaxTime.Value)
			{
				// When no swipe has counted for longer than the maximum time, the speed output
				// falls back to zero.
				swipeSpeedOutputVariable.Value = 0.0f;
			}

			_lastInputPosition = inputPosition;
		}
		#endregion
	}
}
