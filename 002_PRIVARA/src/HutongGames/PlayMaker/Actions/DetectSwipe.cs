/*
 * Detects a single-pointer swipe inside a PlayMaker state. Every update polls the first touch and
 * then mouse button 0, and both feed the same start, move and stop handlers, which share the
 * in-progress flag, start time and start position. A press starts a swipe, and a release or any
 * move after the timeout ends it. Distance, speed and angle are then measured from the start
 * point, and only a swipe faster than the threshold writes the outputs and sends the event.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Detects the event a swipe by keeping track of the
    /// tap duration and distance
    /// </summary>
    [ActionCategory(ActionCategory.Device)]
    [Tooltip("Detects if a swipe was made.")]
    public class DetectSwipe : FsmStateAction
    {
        private const int MOUSE_BUTTON = 0;
        private const float DEFAULT_MIN_SWIPE_SPEED_THRESHOLD = 500f;
        private const float DEFAULT_SWIPE_TIMEOUT = 0.5f;
        private const float DEFAULT_MAX_SWIPE_TIMEOUT = 1f;
        private const float DEFAULT_MIN_SWIPE_TIMEOUT = 0.01f;

        [Tooltip("Minimum speed value to be considered a swipe")]
        public FsmFloat minSwipeSpeedThreshold;
        [Tooltip("How long before a swipe timesout")]
        [HasFloatSlider(DEFAULT_MIN_SWIPE_TIMEOUT, DEFAULT_MAX_SWIPE_TIMEOUT)]
        public FsmFloat swipeTimeout;

        [UIHint(UIHint.Variable)]
        [Tooltip("Linear swipe angle detected.")]
        public FsmFloat swipeAngle;
        
        [UIHint(UIHint.Variable)]
        [Tooltip("Linear distance from initial tap to final untap.")]
        public FsmFloat swipeDistance;

        [UIHint(UIHint.Variable)]
        [Tooltip("Linear swipe speed from initial tap to final untap.")]
        public FsmFloat swipeSpeed;

        [UIHint(UIHint.Variable)]
        [Tooltip("Utility boolean to use for conditions in subsequent actions.")]
        public FsmBool swipeDetected;
        
        [Tooltip("Event to send when a swipe was detected.")]
        public FsmEvent swipeDetectedEvent;

        /// <summary>
        /// Set on press and cleared by the first stop, so a later release or timeout for that same
        /// press is ignored.
        /// </summary>
        private bool _swipeInProgress;
        private float _startSwipeTime;
        private Vector2 _startSwipePosition = Vector2.zero;

        public override void Reset()
        {
            base.Reset();
            minSwipeSpeedThreshold = DEFAULT_MIN_SWIPE_SPEED_THRESHOLD;
            swipeTimeout = DEFAULT_SWIPE_TIMEOUT;
        }

        public override void OnEnter () 
        {
            base.OnEnter();

            // Outputs are cleared on each entry but the private tracking fields are not;
            // swipeDetected becomes true again only when a swipe passes the speed test.
            swipeDistance.Value = 0f;
            swipeSpeed.Value = 0f;
            swipeAngle.Value = 0f;
            swipeDetected.Value = false;
        }

        public override void OnUpdate () 
        {
            base.OnUpdate();

            HandleTouch();
            HandleMouse();
        }

        private void HandleMouse()
        {
            if (Input.GetMouseButtonDown(MOUSE_BUTTON)) // On Mouse down
            {
                HandleStartSwipe(Input.mousePosition);
            }
            
            if (Input.GetMouseButton(MOUSE_BUTTON)) // On Mouse move
            {
                HandleMoveSwipe(Input.mousePosition);
            }
            
            if (Input.GetMouseButtonUp(MOUSE_BUTTON)) // On Mouse up
            {
                HandleStopSwipe(Input.mousePosition);
            }
        }

        private void HandleTouch()
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch counts; Stationary and Canceled phases hit the default case
                // and leave the swipe open.
                var touch = Input.touches[0];
                
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        HandleStartSwipe(touch.position);
                        break;

                    case TouchPhase.Moved:
                        HandleMoveSwipe(touch.position);
                        break;

                    case TouchPhase.Ended:
                        HandleStopSwipe(touch.position);
                        break;

                    default:
                        break;
                }
            }
        }

        private void HandleStartSwipe(Vector2 startSwipePosition)
        {
            _swipeInProgress = true;
            _startSwipeTime = Time.time;
            _startSwipePosition = startSwipePosition;
        }

        private void HandleMoveSwipe(Vector2 moveSwipePosition)
        {
            // Example: a press at 2.0 s with a 0.5 s timeout ends at the first move after 2.5 s
            // and is measured at that move's position, so a slow drag is cut off there.
            if (_swipeInProgress && (_startSwipeTime + swipeTimeout.Value) < Time.time)
            {
                HandleStopSwipe(moveSwipePosition);
            }
        }

        private void HandleStopSwipe(Vector2 stopSwipePosition)
        {
            if (_swipeInProgress)
            {
                _swipeInProgress = false;

                var swipeDeltaTime = Time.time - _startSwipeTime;
                var swipeVector = stopSwipePosition - _startSwipePosition;
                var swipeDistance = swipeVector.magnitude;
                // Screen pixels per second: 300 px in 0.2 s gives 1500, above the default 500, so
                // it counts; 50 px in 0.2 s gives 250 and is dropped.
                var swipeSpeed = swipeDistance / swipeDeltaTime;
                var rawSwipeAngle = Vector2.Angle(swipeVector, Vector2.up);
                // Clockwise from screen up: a rightward swipe gives 90, down gives 180, left gives
                // 360 - 90 = 270, and straight up has x = 0 so it gives 360 rather than 0.
                var swipeAngle = (swipeVector.x > 0) ? rawSwipeAngle : 360f - rawSwipeAngle;
                
                // A slower swipe still ends here but writes no outputs and sends no event.
                if (swipeSpeed > minSwipeSpeedThreshold.Value)
                {
                    this.swipeDistance.Value = swipeDistance;
                    this.swipeSpeed.Value = swipeSpeed;
                    this.swipeAngle.Value = swipeAngle;
                    this.swipeDetected.Value = true;
                    
                    Fsm.Event(swipeDetectedEvent);
                }
            }
        }
    }
}
