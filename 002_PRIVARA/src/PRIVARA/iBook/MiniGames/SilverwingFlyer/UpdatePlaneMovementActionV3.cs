/*
 * Each frame, unless isPaused is true, reads either a tap/mouse position or the device gravity
 * vector, depending on the cached reader's control style. It turns that input into a world-space
 * target in front of the viewport camera, picks a bank animation from the direction to the target,
 * and eases the plane towards it. _positionToReach and _isInTargetPosition are the state shared by
 * these steps: the input readers set the target and clear the flag, and MoveTowardsDestination
 * sets the flag again on arrival. CheckShouldPlayIdle then swaps in the idle clip once the plane
 * is close to the target.
 */
namespace PRIVARA.iBook.MiniGames.SilverwingFlyer
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    /// <summary>
    ///  Moves the plane towards the position given by tap/mouse or gyro input
    ///  and plays the bank animation matching the direction of travel
    /// </summary>
    [HutongGames.PlayMaker.Tooltip("Based on its current position and input from tap/mouse or gyro, detects which animation the Silverwing Flyer should play and where it should go")]
    [HutongGames.PlayMaker.ActionCategory("SilverwingFlyer")]
    public class UpdatePlaneMovementActionV3 : FsmStateAction
    {
        /// <summary>
        /// Within 5 units of the target, speed scales with distance / 5; for example, 2.5 units
        /// away gives half of _movementSpeed, and beyond 5 units the factor is clamped to 1.
        /// </summary>
        private const float SPEED_EASEIN_DIVIDER = 5f; // Tells when we are close to destination and should start slowing down

        #region Public Inspector DEclaration 

        [HutongGames.PlayMaker.Tooltip("Viewport camera")]
        [HutongGames.PlayMaker.RequiredField]
        [ObjectType(typeof(Camera))]
        public FsmObject viewPortCamera;
        
        [HutongGames.PlayMaker.Tooltip("The Object to move that we need to move according to the user input")]
        [HutongGames.PlayMaker.RequiredField]
        public FsmGameObject plane;

        /// <summary>
        /// Used as the z of the screen point, so targets lie this many units in front of the
        /// camera; Reset sets it to 12.
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("Distance from camera to plane")]
        public FsmFloat planeCameraDistance;
        
        /// <summary>
        /// Receives the eased speed on each frame the plane moves.
        /// </summary>
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmFloat currentMovementSpeedVariable;
        
        /// <summary>
        /// When true, OnUpdate returns at once, with no input, movement or idle check.
        /// </summary>
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmBool isPaused;

        [ObjectType(typeof(Animation))]
        [HutongGames.PlayMaker.Tooltip("The game object that contains the animations")]
        [HutongGames.PlayMaker.RequiredField]
        public FsmObject animationComponent;

		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Name of bank left animation")]
		public FsmString bankLeftAnimation;

        [HutongGames.PlayMaker.RequiredField]
        [HutongGames.PlayMaker.Tooltip("Name of bank right animation")]
        public FsmString bankRightAnimation;

        [HutongGames.PlayMaker.Tooltip("Name of bank up left animation")]
        [HutongGames.PlayMaker.RequiredField]
        public FsmString bankUpLeftAnimation;

        [HutongGames.PlayMaker.RequiredField]
        [HutongGames.PlayMaker.Tooltip("Name of bank up right animation")]
        public FsmString bankUpRightAnimation;

        [HutongGames.PlayMaker.RequiredField]
        [HutongGames.PlayMaker.Tooltip("Name of bank down left animation")]
        public FsmString bankDownLeftAnimation;

        [HutongGames.PlayMaker.RequiredField]
        [HutongGames.PlayMaker.Tooltip("Name of bank down right animation")]
        public FsmString bankDownRightAnimation;


	    [HutongGames.PlayMaker.RequiredField]
        [HutongGames.PlayMaker.Tooltip("Name of bank down animation")]
        public FsmString bankDownAnimation;
        
        [HutongGames.PlayMaker.Tooltip("Name of bank up animation")]
        [HutongGames.PlayMaker.RequiredField]
        public FsmString bankUpAnimation;

		[HutongGames.PlayMaker.Tooltip("Name of idle animation")]
        [HutongGames.PlayMaker.RequiredField]
		public FsmString idleAnimation;
        
        #endregion      
        #region Private Instance Variables        

        /// <summary>
        /// Name of the clip last chosen. Empty means nothing to play, and comparing it with
        /// idleAnimation stops the idle clip from being restarted every frame.
        /// </summary>
        private string _animationToPlay;
        /// <summary>
        /// Last gravity vector accepted as input; any change smaller than 0.025 from it is ignored.
        /// </summary>
        private Vector3 _previousAccelLocation;
        private Vector3 _positionToReach;
        private bool _invertGyroVertical;
        private Reader currentReader;
        /// <summary>
        /// Starts true, so no movement happens until the first input sets a target.
        /// </summary>
        private bool _isInTargetPosition = true;
        /// <summary>
        /// Full speed in world units per second, used while the target is at least
        /// SPEED_EASEIN_DIVIDER away.
        /// </summary>
        private float _movementSpeed = 21f;
        /// <summary>
        /// Within this distance of the target, the idle animation is played.
        /// </summary>
        private float _minDistanceTravelForIdelAnim = 1.5f;
        /// <summary>
        /// Viewport-height offset added to tap positions, so the plane aims 0.1 of the screen
        /// height above the finger.
        /// </summary>
        private float _plainOffset = 0.1f;

        #endregion

        public override void OnEnter()
        {
            base.OnEnter();
            // Cached at state entry; OnUpdate reads the control style through this reference.
            currentReader = ReaderManager.CurrentReader;
            // Plays idle at once if the plane already sits within 1.5 units of the stored target.
            CheckShouldPlayIdle();
        }

        /// <summary>
        /// Clears the animation names and object references, which ErrorCheck then reports as
        /// missing, and restores the camera distance of 12.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _isInTargetPosition = true;
            bankLeftAnimation = null;
            bankRightAnimation = null;
            bankUpLeftAnimation = null;
            bankUpRightAnimation = null;
            bankDownLeftAnimation = null;
            bankDownRightAnimation = null;
            bankDownAnimation = null;
            bankUpAnimation = null;
            plane = null;
            viewPortCamera = null;
            planeCameraDistance = 12f;
            _animationToPlay = string.Empty;
            _positionToReach = Vector3.zero;
        }

        public override string ErrorCheck()
        {
            base.ErrorCheck();
            // Messages are gathered in one builder so every missing setting is reported together;
            // null is returned when none is found.
            System.Text.StringBuilder errors = new System.Text.StringBuilder();

            // One message covers all eight bank names; idleAnimation is not checked here.
            if (string.IsNullOrEmpty(bankLeftAnimation.Value)
                || string.IsNullOrEmpty(bankRightAnimation.Value)
                || string.IsNullOrEmpty(bankUpLeftAnimation.Value)
                || string.IsNullOrEmpty(bankUpRightAnimation.Value)
                || string.IsNullOrEmpty(bankDownLeftAnimation.Value)
                || string.IsNullOrEmpty(bankDownRightAnimation.Value)
                || string.IsNullOrEmpty(bankDownAnimation.Value)
                || string.IsNullOrEmpty(bankUpAnimation.Value))
            {
                errors.AppendLine("Animations are needed for plane animation!");
            }

            if (plane == null)
            {
                errors.AppendLine("We need the plane as a reference point to know which animation to play");
            }

            if (viewPortCamera == null)
            {
                errors.AppendLine("All plane movements are relative to this required camera");
            }

            string result = errors.ToString();
            return result.Length > 0 ? result : null;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (isPaused.Value)
            {
                return;
            }

            // The Touch style reads taps; any other style reads the gyro gravity vector.
            bool hasNewInput = currentReader.Settings.SilverWingFlyerControlStyle == ControlStyle.Touch
                ? GetTouchInput()
                : GetGyroAcceleratorInput();

            // The bank clip is chosen only when a new target arrives, so it reflects the direction
            // at the moment of input.
            if (hasNewInput)
            {
                SetAnimationToPlay();
                PlayAnimation();
            }

            if (!_isInTargetPosition)
            {
                MoveTowardsDestination();
            }

            // Runs after movement on every unpaused frame, so idle replaces the bank clip once the
            // plane comes within range.
            CheckShouldPlayIdle();
        }

        private bool GetTouchInput()
        {
            // No input while neither the left mouse button nor any touch is held; a held button or
            // finger yields a new target every frame.
            if (!Input.GetMouseButton(0) && Input.touchCount <= 0)
            {
                return false;
            }

            Vector3 screenPosition = Input.mousePosition;
            // The z value sets how far from the camera ViewportToWorldPoint places the target.
            screenPosition.z = planeCameraDistance.Value;
            Camera camera = viewPortCamera.Value as Camera;
            Vector3 viewportPosition = camera.ScreenToViewportPoint(screenPosition);

            // Taps on the bottom centre of the screen are ignored
            if (viewportPosition.x >= 0.45f && viewportPosition.x <= 0.55f && viewportPosition.y <= 0.1f)
            {
                // For example, a tap at viewport (0.5, 0.05) lies inside x 0.45–0.55 and y ≤ 0.1,
                // so it gives no target.
                return false;
            }

            viewportPosition.y += _plainOffset;
            // For example, a tap at viewport (0.9, 0.7) becomes (0.9, 0.8) after the offset, and
            // is clamped to (0.75, 0.75) before conversion.
            _positionToReach = camera.ViewportToWorldPoint(AdjsutViewPortBounds(viewportPosition));
            _isInTargetPosition = false;
            return true;
        }

        private bool GetGyroAcceleratorInput()
        {
            Vector3 screenPosition = Input.mousePosition;
            screenPosition.z = planeCameraDistance.Value;
            Camera camera = viewPortCamera.Value as Camera;
            Vector3 gravity = Input.gyro.gravity;

            // Filters jitter: _previousAccelLocation is updated only when a change passes this
            // test, so small drifts cannot add up into a new input.
            if (Vector3.Distance(gravity, _previousAccelLocation) < 0.025f)
            {
                return false;
            }

            // Only z survives from this conversion; x and y are overwritten from gravity.
            Vector3 viewportPosition = camera.ScreenToViewportPoint(screenPosition);
            // Sideways tilt maps to horizontal position: gravity.x of 0 gives the centre 0.5, and
            // 0.2 gives 0.7.
            viewportPosition.x = gravity.x + 0.5f;
            viewportPosition.y = GetAltitudePosition(gravity);
            _positionToReach = camera.ViewportToWorldPoint(AdjsutViewPortBounds(viewportPosition));
            _previousAccelLocation = gravity;
            _isInTargetPosition = false;
            return true;
        }

        /// <summary>
        /// Maps gravity's z to a viewport height over a tilt range 0.25 wide. For example, z = -0.8
        /// gives (-0.8 + 0.95) / 0.25 = 0.6; results outside 0.25–0.75 are clamped afterwards.
        /// </summary>
        private float GetAltitudePosition(Vector3 acceleratorPosition)
        {
            float maxTilt = 0.95f;
            float minTilt = 0.7f;

            if (_invertGyroVertical)
            {
                return (-acceleratorPosition.z - minTilt) / (maxTilt - minTilt);
            }

            return (acceleratorPosition.z + maxTilt) / (maxTilt - minTilt);
        }

        /// <summary>
        /// Keeps targets in the central half of the viewport on both axes and leaves z untouched.
        /// </summary>
        private Vector3 AdjsutViewPortBounds(Vector3 viewport)
        {
            viewport.x = Mathf.Clamp(viewport.x, 0.25f, 0.75f);
            viewport.y = Mathf.Clamp(viewport.y, 0.25f, 0.75f);
            return viewport;
        }

        private void MoveTowardsDestination()
        {
            Vector3 planePosition = plane.Value.transform.position;
            // For example, at 10 units the factor is 1 and speed is 21; at 1 unit the factor is
            // 0.2 and speed is 4.2.
            float easeIn = Mathf.Clamp(Vector3.Distance(_positionToReach, planePosition) / SPEED_EASEIN_DIVIDER, 0f, 1f);
            currentMovementSpeedVariable.Value = _movementSpeed * easeIn;

            // For example, at speed 21 and a 0.02 s frame, the plane moves 0.42 units.
            float step = _movementSpeed * easeIn * Time.deltaTime;
            plane.Value.transform.position = planePosition + (_positionToReach - planePosition).normalized * step;

            // Unity's Vector3 equality is approximate, and only a match sets the arrival flag.
            if (_positionToReach == plane.Value.transform.position)
            {
                _isInTargetPosition = true;
            }
        }

        private void CheckShouldPlayIdle()
        {
            // Measured against the stored target, so the idle clip is chosen once and is not
            // replayed while _animationToPlay already holds its name.
            float distance = Vector3.Distance(plane.Value.transform.position, _positionToReach);

            if (Mathf.Abs(distance) <= _minDistanceTravelForIdelAnim && _animationToPlay != idleAnimation.Value)
            {
                _animationToPlay = idleAnimation.Value;
                PlayAnimation();
            }
        }

        private void SetAnimationToPlay()
        {
            // Cutoffs at ±0.5 on x and y split directions into four straight and four diagonal
            // sectors; for example, (0.8, 0.2) banks right and (0.7, 0.7) banks up right.
            Vector3 direction = (_positionToReach - plane.Value.transform.position).normalized;

            if (direction.x > 0.5f && direction.y < 0.5f && direction.y > -0.5f)
            {
                _animationToPlay = bankRightAnimation.Value;
            }
            else if (direction.x < -0.5f && direction.y < 0.5f && direction.y > -0.5f)
            {
                _animationToPlay = bankLeftAnimation.Value;
            }
            else if (direction.y > 0.5f && direction.x < 0.5f && direction.x > -0.5f)
            {
                _animationToPlay = bankUpAnimation.Value;
            }
            else if (direction.y < -0.5f && direction.x < 0.5f && direction.x > -0.5f)
            {
                _animationToPlay = bankDownAnimation.Value;
            }
            else if (direction.x >= 0.5f && direction.y >= 0.5f)
            {
                _animationToPlay = bankUpRightAnimation.Value;
            }
            else if (direction.x <= -0.5f && direction.y >= 0.5f)
            {
                _animationToPlay = bankUpLeftAnimation.Value;
            }
            else if (direction.x >= 0.5f && direction.y <= -0.5f)
            {
                _animationToPlay = bankDownRightAnimation.Value;
            }
            else if (direction.x <= -0.5f && direction.y <= -0.5f)
            {
                _animationToPlay = bankDownLeftAnimation.Value;
            }
            else
            {
                // Reached when no sector matches, such as x and y both between -0.5 and 0.5; the
                // empty name makes PlayAnimation do nothing.
                _animationToPlay = string.Empty;
            }
        }

        private void PlayAnimation()
        {
            if (_animationToPlay != string.Empty)
            {
                Animation animation = animationComponent.Value as Animation;
                // Fades over 0.3 seconds, and PlayMode.StopAll stops every other clip on the
                // Animation component.
                animation.CrossFade(_animationToPlay, 0.3f, PlayMode.StopAll);
            }
        }
    }
}
