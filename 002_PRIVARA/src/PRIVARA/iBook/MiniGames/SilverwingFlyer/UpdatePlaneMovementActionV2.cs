/*
 * A PlayMaker state action that turns player input into a move of a plane across a grid of world
 * points in front of a camera, and picks the matching banking animation. Each frame, OnUpdate
 * calls DetermineNewPositionAndAnimation. That method reads the plane's viewport position, gets a
 * target viewport point from HandleInput, snaps it to grid indices with PlaneMovementHelpers and,
 * only when the cell changes, sorts the direction by its angle from straight up. One Output method
 * then writes the new indices, target world position, movement speed, animation name and animation
 * speed into FSM variables, after which the action fires successEvent and finishes. OnGUI draws
 * gyro toggles and sensitivity sliders whose private fields shape the gyro readings.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace PRIVARA.iBook.MiniGames.SilverwingFlyer
{
    [ActionCategory("SilverwingFlyer")]
    [Tooltip("Based on its current position and input from tap/mouse or gyro, detects which animation the Silverwing Flyer should play and where it should go")]
    public partial class UpdatePlaneMovementActionV2 : FsmStateAction
    {
        /// <summary>
        /// Each of the eight directions has a pair of fields: an animation name and a playback
        /// speed. The matching Output method copies the chosen pair into animationToPlay and
        /// animationToPlaySpeed.
        /// </summary>
        [Tooltip("Name of bank left animation")]
        [RequiredField]
        public FsmString bankLeftAnimation;

        [Tooltip("Bank left animation speed")]
        [RequiredField]
        public FsmFloat bankLeftAnimationSpeed;

        [RequiredField]
        [Tooltip("Name of bank right animation")]
        public FsmString bankRightAnimation;

        [Tooltip("Bank right animation speed")]
        [RequiredField]
        public FsmFloat bankRightAnimationSpeed;

        [RequiredField]
        [Tooltip("Name of bank up left animation")]
        public FsmString bankUpLeftAnimation;

        [RequiredField]
        [Tooltip("Bank up animation speed")]
        public FsmFloat bankUpLeftAnimationSpeed;

        [RequiredField]
        [Tooltip("Name of bank up right animation")]
        public FsmString bankUpRightAnimation;

        [Tooltip("Bank up right animation speed")]
        [RequiredField]
        public FsmFloat bankUpRightAnimationSpeed;

        [Tooltip("Name of bank down left animation")]
        [RequiredField]
        public FsmString bankDownLeftAnimation;

        [RequiredField]
        [Tooltip("Bank down left animation speed")]
        public FsmFloat bankDownLeftAnimationSpeed;

        [RequiredField]
        [Tooltip("Name of bank down right animation")]
        public FsmString bankDownRightAnimation;

        [Tooltip("Bank down right animation speed")]
        [RequiredField]
        public FsmFloat bankDownRightAnimationSpeed;

        [Tooltip("Name of bank down animation")]
        [RequiredField]
        public FsmString bankDownAnimation;

        [RequiredField]
        [Tooltip("Bank down animation speed")]
        public FsmFloat bankDownAnimationSpeed;

        [Tooltip("Name of bank up animation")]
        [RequiredField]
        public FsmString bankUpAnimation;

        [RequiredField]
        [Tooltip("Bank up animation speed")]
        public FsmFloat bankUpAnimationSpeed;

        /// <summary>
        /// Its transform position is projected into the camera viewport to give the start point of
        /// each move. It also sets the distance that movementSpeed is derived from.
        /// </summary>
        [RequiredField]
        [Tooltip("The plane, used to determine what to do based on where we click")]
        public FsmGameObject plane;

        [ObjectType(typeof(Camera))]
        [Tooltip("Viewport camera")]
        [RequiredField]
        public FsmObject viewPortCamera;

        /// <summary>
        /// Passed to PlaneMovementHelpers.CalculateWorldPoints when the grid of target positions is
        /// built; Reset sets it to 12.
        /// </summary>
        [Tooltip("Distance from camera to plane")]
        public FsmFloat planeCameraDistance;

        /// <summary>
        /// Output variables are written only when a move is produced, so they keep their last
        /// values on frames with no new cell.
        /// </summary>
        [Tooltip("Which animation should be played")]
        [UIHint(UIHint.Variable)]
        public FsmString animationToPlay;

        [Tooltip("At what speed should the animation be played")]
        [UIHint(UIHint.Variable)]
        public FsmFloat animationToPlaySpeed;

        [Tooltip("Which position we should reach")]
        [UIHint(UIHint.Variable)]
        public FsmVector3 positionToReach;

        [Tooltip("Speed at which we should reach destination")]
        [UIHint(UIHint.Variable)]
        public FsmFloat movementSpeed;

        /// <summary>
        /// Read as the plane's current grid cell and overwritten by OutputBank. Both values index
        /// the world point array, so they must stay within its bounds.
        /// </summary>
        [Tooltip("Used to store world position X-index: this action updates this value based on user input")]
        [UIHint(UIHint.Variable)]
        public FsmInt planeWorldPositionXIndex;

        [Tooltip("Used to store world position Y-index: this action updates this value based on user input")]
        [UIHint(UIHint.Variable)]
        public FsmInt planeWorldPositionYIndex;

        /// <summary>
        /// Fired just before Finish, once a new cell and animation have been chosen.
        /// </summary>
        [Tooltip("Event fired when we have a successful click/tap")]
        public FsmEvent successEvent;

        /// <summary>
        /// Set from the on-screen toggles. Inverting flips the sign of pitch, and swapping reads
        /// horizontal movement from the z rotation rate instead of y.
        /// </summary>
        private bool _invertGyroVertical;
        private bool _swapGyroHorizontal;

        /// <summary>
        /// Controls whether OnGUI shows the gyro options and where the toggle sits.
        /// </summary>
        private bool _isGyroEnabled = true;

        /// <summary>
        /// A rotation rate must exceed the minimum, in either sign, to count as input. A rate
        /// beyond the maximum doubles the step size, and the slider keeps the maximum at or above
        /// the minimum.
        /// </summary>
        private float _minGyroSensitivity = 0.5f;
        private float _maxGyroSensitivity = 1.5f;

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void Reset()
        {
            // Restores inspector defaults: no animation names, unit speeds, camera distance 12 and
            // cleared outputs. Plain values are assigned to the Fsm fields through their implicit
            // conversions.
            base.Reset();

            bankLeftAnimation = null;
            bankRightAnimation = null;
            bankUpLeftAnimation = null;
            bankUpRightAnimation = null;
            bankDownLeftAnimation = null;
            bankDownRightAnimation = null;
            bankDownAnimation = null;
            bankUpAnimation = null;

            bankLeftAnimationSpeed = 1.0f;
            bankRightAnimationSpeed = 1.0f;
            bankUpLeftAnimationSpeed = 1.0f;
            bankUpRightAnimationSpeed = 1.0f;
            bankDownLeftAnimationSpeed = 1.0f;
            bankDownRightAnimationSpeed = 1.0f;
            bankDownAnimationSpeed = 1.0f;
            bankUpAnimationSpeed = 1.0f;

            plane = null;
            viewPortCamera = null;
            planeCameraDistance = 12.0f;

            animationToPlay = string.Empty;
            animationToPlaySpeed = 1.0f;
            positionToReach = Vector3.zero;
            movementSpeed = 0.0f;
            planeWorldPositionXIndex = null;
            planeWorldPositionYIndex = null;
            successEvent = null;
        }

        public override string ErrorCheck()
        {
            base.ErrorCheck();

            // Collects every missing requirement so the editor can show them all at once. An empty
            // result is returned as null, which PlayMaker reads as no error.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

            if (string.IsNullOrEmpty(bankLeftAnimation.Value) ||
                string.IsNullOrEmpty(bankRightAnimation.Value) ||
                string.IsNullOrEmpty(bankUpLeftAnimation.Value) ||
                string.IsNullOrEmpty(bankUpRightAnimation.Value) ||
                string.IsNullOrEmpty(bankDownLeftAnimation.Value) ||
                string.IsNullOrEmpty(bankDownRightAnimation.Value) ||
                string.IsNullOrEmpty(bankDownAnimation.Value) ||
                string.IsNullOrEmpty(bankUpAnimation.Value))
            {
                stringBuilder.AppendLine("Animations are needed for plane animation!");
            }
            if (plane == null)
            {
                stringBuilder.AppendLine("We need the plane as a reference point to know which animation to play");
            }
            if (viewPortCamera == null)
            {
                stringBuilder.AppendLine("All plane movements are relative to this required camera");
            }

            string resultString = stringBuilder.ToString();
            return resultString.Length > 0 ? resultString : null;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // The action keeps running every frame until a move is produced. Then the event fires
            // and Finish stops further updates for this state.
            if (DetermineNewPositionAndAnimation())
            {
                if (successEvent != null)
                {
                    Fsm.Event(successEvent);
                }
                Finish();
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();

            // With gyro on, the toggle sits 140 pixels above the screen bottom, leaving room for
            // the five controls stacked 20 pixels apart below it. With gyro off, it drops to the
            // bottom row.
            _isGyroEnabled = GUI.Toggle(new Rect(0.0f, Screen.height - (_isGyroEnabled ? 140 : 20), 300.0f, 20.0f), _isGyroEnabled, string.Format("Gyro Controls: {0}", _isGyroEnabled ? "On" : "Off"));
            if (_isGyroEnabled)
            {
                _invertGyroVertical = GUI.Toggle(new Rect(40.0f, Screen.height - 120, 300.0f, 20.0f), _invertGyroVertical, "Invert Gyro Vertical (Pitch)");
                _swapGyroHorizontal = GUI.Toggle(new Rect(40.0f, Screen.height - 100, 300.0f, 20.0f), _swapGyroHorizontal, "Swap Gyro Horizontal (Yaw/Roll)");
                GUI.Label(new Rect(40.0f, Screen.height - 80, 300.0f, 20.0f), string.Format("Minimum sensitivity: [{0}-{1}]: {2}", 0.0f, 2.0f, _minGyroSensitivity));
                _minGyroSensitivity = GUI.HorizontalSlider(new Rect(40.0f, Screen.height - 60, 300.0f, 20.0f), _minGyroSensitivity, 0.0f, 2.0f);
                GUI.Label(new Rect(40.0f, Screen.height - 40, 300.0f, 20.0f), string.Format("Maximum sensitivity: [{0}-{1}]: {2}", _minGyroSensitivity, 2.0f, _maxGyroSensitivity));
                // Using _minGyroSensitivity as the slider's lower bound keeps the maximum at or
                // above the minimum, matching the range shown in the label above.
                _maxGyroSensitivity = GUI.HorizontalSlider(new Rect(40.0f, Screen.height - 20, 300.0f, 20.0f), _maxGyroSensitivity, _minGyroSensitivity, 2.0f);
            }
        }

        /// <summary>
        /// Returns true only when a new cell was chosen and all outputs were written for it.
        /// </summary>
        private bool DetermineNewPositionAndAnimation()
        {
            int newXIndex, newYIndex;
            // In viewport coordinates, (0,0) is the bottom-left and (1,1) the top-right of the
            // camera view.
            Vector2 currentPosition = DeterminePlaneViewportPosition();
            Vector2 nextPosition;

            // Determine position based on input (touch, mouse, gyro)
            if (!HandleInput(currentPosition, out nextPosition))
            {
                // With no usable input this frame, nothing is written and OnUpdate tries again
                // next frame.
                return false;
            }
            // Determine whether we got a different position based on input
            // Update local world point
            PlaneMovementHelpers.CalculateNearestWorldPointIndices(nextPosition, out newXIndex, out newYIndex);
            // Only a change of grid cell produces a move; input that snaps to the plane's current
            // cell is ignored.
            if (newXIndex != planeWorldPositionXIndex.Value || newYIndex != planeWorldPositionYIndex.Value)
            {                
                // Calculate world positions in the viewport camera
                Camera camera = viewPortCamera.Value as Camera;
                // The grid is rebuilt each time a cell change is found, so it reflects the
                // camera's current state and planeCameraDistance.
                Vector3[,] worldpoints = PlaneMovementHelpers.CalculateWorldPoints(camera, planeCameraDistance.Value);

                // This is the direction in viewport space from the plane to the input point. It
                // drives both the banking decision and the angle below.
                Vector2 direction = nextPosition - currentPosition;
                // Determine banking based on new direction, position and where we currently are
                PlaneMovementData planeData;
                PlaneMovementHelpers.DetermineNewBankingAndPosition(direction, planeWorldPositionXIndex.Value, planeWorldPositionYIndex.Value, out planeData);
                // Determine new animation and position based on this angle an the banking dictated by this angle                
                float angle = Vector2.Angle(direction, Vector2.up);
                // Vector2.Angle gives an unsigned angle of 0 to 180 degrees from up. For example,
                // (0, 0.3) gives 0, both (0.3, 0) and (-0.3, 0) give 90, and (0, -0.3) gives 180,
                // so left versus right comes only from planeData.horizontalMovement. The
                // thresholds split this range into bands checked in turn: up, up-diagonal,
                // sideways, down-diagonal, down.
                if (angle < PlaneMovementHelpers.UP_THRESHOLD)
                {
                    // Near-vertical upward input moves only vertically. If planeData reports no
                    // upward move, no branch returns and the method falls through to false.
                    if (planeData.verticalMovement == PlaneVerticalMovement.Up)
                    {
                        OutputBankUp(worldpoints, planeData.newYIndex);
                        return true;
                    }
                }
                else if (angle >= PlaneMovementHelpers.UP_THRESHOLD && angle < PlaneMovementHelpers.UP_SIDE_THRESHOLD)
                {
                    // In the upward diagonal band, a combined up-and-side move is preferred, then
                    // a purely sideways bank, then a purely upward one, depending on what
                    // planeData allows.
                    if (planeData.verticalMovement == PlaneVerticalMovement.Up && planeData.horizontalMovement == PlaneHorizontalMovement.Right)
                    {
                        OutputBankUpRight(worldpoints, planeData.newXIndex, planeData.newYIndex);
                        return true;
                    }
                    else if (planeData.verticalMovement == PlaneVerticalMovement.Up && planeData.horizontalMovement == PlaneHorizontalMovement.Left)
                    {
                        OutputBankUpLeft(worldpoints, planeData.newXIndex, planeData.newYIndex);
                        return true;
                    }
                    else if (planeData.horizontalMovement == PlaneHorizontalMovement.Right)
                    {
                        OutputBankRight(worldpoints, planeData.newXIndex);                        
                        return true;
                    }
                    else if (planeData.horizontalMovement == PlaneHorizontalMovement.Left)
                    {
                        OutputBankLeft(worldpoints, planeData.newXIndex);                        
                        return true;
                    }
                    else if (planeData.verticalMovement == PlaneVerticalMovement.Up)
                    {
                        OutputBankUp(worldpoints, planeData.newYIndex);                        
                        return true;
                    }
                }
                else if (angle >= PlaneMovementHelpers.UP_SIDE_THRESHOLD && angle < PlaneMovementHelpers.DOWN_SIDE_THRESHOLD)
                {
                    // In the sideways band, vertical movement is ignored and only the X index
                    // changes.
                    if (planeData.horizontalMovement == PlaneHorizontalMovement.Right)
                    {
                        OutputBankRight(worldpoints, planeData.newXIndex);                        
                        return true;
                    }
                    else if (planeData.horizontalMovement == PlaneHorizontalMovement.Left)
                    {
                        OutputBankLeft(worldpoints, planeData.newXIndex);                        
                        return true;
                    }
                }
                else if (angle >= PlaneMovementHelpers.DOWN_SIDE_THRESHOLD && angle < PlaneMovementHelpers.DOWN_THRESHOLD)
                {
                    // The downward diagonal band mirrors the upward one: a combined move first,
                    // then sideways, then straight down.
                    if (planeData.verticalMovement == PlaneVerticalMovement.Down && planeData.horizontalMovement == PlaneHorizontalMovement.Right)
                    {
                        OutputBankDownRight(worldpoints, planeData.newXIndex, planeData.newYIndex);
                        return true;
                    }
                    else if (planeData.verticalMovement == PlaneVerticalMovement.Down && planeData.horizontalMovement == PlaneHorizontalMovement.Left)
                    {
                        OutputBankDownLeft(worldpoints, planeData.newXIndex, planeData.newYIndex);
                        return true;
                    }                    
                    else if (planeData.horizontalMovement == PlaneHorizontalMovement.Right)
                    {
                        OutputBankRight(worldpoints, planeData.newXIndex);
                        return true;
                    }
                    else if (planeData.horizontalMovement == PlaneHorizontalMovement.Left)
                    {
                        OutputBankLeft(worldpoints, planeData.newXIndex);
                        return true;
                    }
                    else if (planeData.verticalMovement == PlaneVerticalMovement.Down)
                    {
                        OutputBankDown(worldpoints, planeData.newYIndex);
                        return true;
                    }
                }
                else if (planeData.verticalMovement == PlaneVerticalMovement.Down)
                {
                    // Angles from DOWN_THRESHOLD up to 180 degrees allow only a straight downward
                    // move.
                    OutputBankDown(worldpoints, planeData.newYIndex);
                    return true;
                }
            }

            // Reached when the input maps to the same cell, or when planeData allows no move that
            // fits the angle band. Stored indices and outputs stay as they were.
            return false;
        }

        private Vector2 DeterminePlaneViewportPosition()
        {
            Vector3 plainWorldPosition = plane.Value.transform.position;
            Camera camera = viewPortCamera.Value as Camera;

            // Transform to viewport position
            Vector3 viewPortPosition = camera.WorldToViewportPoint(plainWorldPosition);
            // The depth component is dropped, so only the 2D screen position is compared with the
            // input.
            Vector2 viewPort2DPosition = new Vector2(viewPortPosition.x, viewPortPosition.y);

            return viewPort2DPosition;
        }

        private bool IsGyroInput
        {            
            get
            {
                // True if pitch (x) or the chosen horizontal axis (y, or z when swapped) exceeds
                // the minimum sensitivity in either direction. These are the same dead-zone checks
                // ObtainRawGyroInput applies.
                return Input.gyro.rotationRateUnbiased.x > _minGyroSensitivity || Input.gyro.rotationRateUnbiased.x < -_minGyroSensitivity ||
                    (!_swapGyroHorizontal && (Input.gyro.rotationRateUnbiased.y > _minGyroSensitivity || Input.gyro.rotationRateUnbiased.y < -_minGyroSensitivity)) ||
                    (_swapGyroHorizontal && (Input.gyro.rotationRateUnbiased.z > _minGyroSensitivity || Input.gyro.rotationRateUnbiased.z < -_minGyroSensitivity));
            }
        }

        private bool IsMouseOrTapInput
        {
            get
            {
                // Counts any active touch, or the left mouse button on the frame it is pressed or
                // while it is held.
                return Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.GetMouseButton(0);
            }
        }

        /// <summary>
        /// Maps gyro rotation rates onto a 2D vector whose x is horizontal and whose y is vertical
        /// movement.
        /// </summary>
        private Vector2 ObtainRawGyroInput()
        {            
            // An axis below the minimum sensitivity stays at zero, forming a dead zone.
            Vector2 gyroInput = Vector2.zero;
            if (Input.gyro.rotationRateUnbiased.x > _minGyroSensitivity || Input.gyro.rotationRateUnbiased.x < -_minGyroSensitivity)
            {
                // The pitch rate feeds vertical movement and is negated unless inverted. A rate of
                // 1.0 gives -1.0 by default and 1.0 when inverted.
                gyroInput.y = _invertGyroVertical ? Input.gyro.rotationRateUnbiased.x : -Input.gyro.rotationRateUnbiased.x;
            }
            if (_swapGyroHorizontal)
            {
                if (Input.gyro.rotationRateUnbiased.z > _minGyroSensitivity || Input.gyro.rotationRateUnbiased.z < -_minGyroSensitivity)
                {
                    // When swapped, the z rate with its sign flipped drives horizontal movement;
                    // otherwise the y rate is used unchanged.
                    gyroInput.x = -Input.gyro.rotationRateUnbiased.z;
                }
            }
            else if (Input.gyro.rotationRateUnbiased.y > _minGyroSensitivity || Input.gyro.rotationRateUnbiased.y < -_minGyroSensitivity)
            {
                gyroInput.x = Input.gyro.rotationRateUnbiased.y;
            }

            return gyroInput;
        }

        private Vector2 ObtainActualGyroInput(Vector2 rawGyroInput)
        {
            // Reduces each axis to its sign as a step of 0.25, with zero staying zero. The step
            // doubles to 0.5 if that axis exceeded the maximum sensitivity: raw (1.0, -2.0) with
            // maximum 1.5 gives (0.25, -0.5).
            Vector2 gyroInput = Vector2.zero;
            if (rawGyroInput.x > 0.0f)
            {
                gyroInput.x = 0.25f;
            }
            else if (rawGyroInput.x < 0.0f)
            {
                gyroInput.x = -0.25f;
            }
            if (rawGyroInput.y > 0.0f)
            {
                gyroInput.y = 0.25f;
            }
            else if (rawGyroInput.y < 0.0f)
            {
                gyroInput.y = -0.25f;
            }

            float maxInput = 0.0f;
            maxInput = _maxGyroSensitivity;
            if (rawGyroInput.x > maxInput || rawGyroInput.x < -maxInput)
            {
                gyroInput.x *= 2.0f;
            }
            if (rawGyroInput.y > maxInput || rawGyroInput.y < -maxInput)
            {
                gyroInput.y *= 2.0f;
            }

            return gyroInput;
        }

        private void OutputBankLeft(Vector3[,] worldPositions, int newXIndex)
        {
            // A horizontal bank passes the current Y index, so the plane stays on its row.
            OutputBank(worldPositions, newXIndex, planeWorldPositionYIndex.Value);
            animationToPlay.Value = bankLeftAnimation.Value;
            animationToPlaySpeed.Value = bankLeftAnimationSpeed.Value;
        }
        
        private void OutputBankRight(Vector3[,] worldPositions, int newXIndex)
        {
            OutputBank(worldPositions, newXIndex, planeWorldPositionYIndex.Value);
            animationToPlay.Value = bankRightAnimation.Value;
            animationToPlaySpeed.Value = bankRightAnimationSpeed.Value;
        }

        private void OutputBankDown(Vector3[,] worldPositions, int newYIndex)
        {
            // A vertical bank passes the current X index, so the plane stays in its column.
            OutputBank(worldPositions, planeWorldPositionXIndex.Value, newYIndex);
            animationToPlay.Value = bankDownAnimation.Value;
            animationToPlaySpeed.Value = bankDownAnimationSpeed.Value;
        }

        private void OutputBankUp(Vector3[,] worldPositions, int newYIndex)
        {
            OutputBank(worldPositions, planeWorldPositionXIndex.Value, newYIndex);
            animationToPlay.Value = bankUpAnimation.Value;
            animationToPlaySpeed.Value = bankUpAnimationSpeed.Value;
        }

        private void OutputBankUpLeft(Vector3[,] worldPositions, int newXIndex, int newYIndex)
        {
            // Diagonal banks replace both indices at once.
            OutputBank(worldPositions, newXIndex, newYIndex);
            animationToPlay.Value = bankUpLeftAnimation.Value;
            animationToPlaySpeed.Value = bankUpLeftAnimationSpeed.Value;
        }

        private void OutputBankUpRight(Vector3[,] worldPositions, int newXIndex, int newYIndex)
        {
            OutputBank(worldPositions, newXIndex, newYIndex);
            animationToPlay.Value = bankUpRightAnimation.Value;
            animationToPlaySpeed.Value = bankUpRightAnimationSpeed.Value;
        }

        private void OutputBankDownLeft(Vector3[,] worldPositions, int newXIndex, int newYIndex)
        {
            OutputBank(worldPositions, newXIndex, newYIndex);
            animationToPlay.Value = bankDownLeftAnimation.Value;
            animationToPlaySpeed.Value = bankDownLeftAnimationSpeed.Value;
        }

        private void OutputBankDownRight(Vector3[,] worldPositions, int newXIndex, int newYIndex)
        {
            OutputBank(worldPositions, newXIndex, newYIndex);
            animationToPlay.Value = bankDownRightAnimation.Value;
            animationToPlaySpeed.Value = bankDownRightAnimationSpeed.Value;
        }        

        private void OutputBank(Vector3[,] worldPositions, int newXIndex, int newYIndex)
        {
            // The indices are stored first because the grid lookup below reads them back. This
            // also records the new cell as current for the next frame's comparison.
            planeWorldPositionXIndex.Value = newXIndex;
            planeWorldPositionYIndex.Value = newYIndex;            

            // The indices must lie within the array returned by CalculateWorldPoints, or this
            // access throws.
            positionToReach.Value = worldPositions[planeWorldPositionXIndex.Value, planeWorldPositionYIndex.Value];
            // Speed is twice the remaining distance, so a distance of 3 gives a speed of 6, and
            // longer jumps get proportionally faster speeds.
            movementSpeed.Value = 2.0f * (plane.Value.transform.position - positionToReach.Value).magnitude;
        }
    }
}
