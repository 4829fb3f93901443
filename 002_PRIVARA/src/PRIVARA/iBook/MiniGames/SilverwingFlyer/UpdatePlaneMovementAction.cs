/*
 * Turns a single tap or swipe into the Silverwing Flyer's next grid position and the banking
 * animation to play, then fires a success or failure event and finishes in the same frame. It
 * projects the plane into viewport space and derives an input point there: the tap itself, or a
 * point along the swipe angle placed just beyond the dead zone. An input within the dead zone
 * keeps the plane where it is and selects the deadzone animation. Otherwise PlaneMovementHelpers
 * supplies a grid of world points and the new indices, and the angle between the swipe or tap
 * direction and screen-up picks which bank output runs. Each output writes the grid indices, the
 * target position, and the animation name and speed back into FSM variables for later states to
 * read.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace PRIVARA.iBook.MiniGames.SilverwingFlyer {
  [Tooltip("Based on its current position, detects which animation the Silverwing Flyer should play and where it should go")]
  [ActionCategory("SilverwingFlyer")]
  public class UpdatePlaneMovementAction : FsmStateAction {
    [RequiredField]
    [Tooltip("Name of bank left animation")]
    public FsmString bankLeftAnimation;

    [RequiredField]
    [Tooltip("Bank left animation speed")]
    public FsmFloat bankLeftAnimationSpeed;

    [RequiredField]
    [Tooltip("Name of bank right animation")]
    public FsmString bankRightAnimation;

    [RequiredField]
    [Tooltip("Bank right animation speed")]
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

    [RequiredField]
    [Tooltip("Bank up right animation speed")]
    public FsmFloat bankUpRightAnimationSpeed;

    [RequiredField]
    [Tooltip("Name of bank down left animation")]
    public FsmString bankDownLeftAnimation;

    [RequiredField]
    [Tooltip("Bank down left animation speed")]
    public FsmFloat bankDownLeftAnimationSpeed;

    [RequiredField]
    [Tooltip("Name of bank down right animation")]
    public FsmString bankDownRightAnimation;

    [RequiredField]
    [Tooltip("Bank down right animation speed")]
    public FsmFloat bankDownRightAnimationSpeed;

    [RequiredField]
    [Tooltip("Name of bank down animation")]
    public FsmString bankDownAnimation;

    [RequiredField]
    [Tooltip("Bank down animation speed")]
    public FsmFloat bankDownAnimationSpeed;

    [RequiredField]
    [Tooltip("Name of bank up animation")]
    public FsmString bankUpAnimation;

    [RequiredField]
    [Tooltip("Bank up animation speed")]
    public FsmFloat bankUpAnimationSpeed;

    [RequiredField]
    [Tooltip("Name of bank deadzone animation")]
    public FsmString deadzoneAnimation;

    [RequiredField]
    [Tooltip("Deadzone animation speed")]
    public FsmFloat deadzoneAnimationSpeed;

    /// <summary>
    /// Read directly as a viewport point, where (0,0) is the bottom-left and (1,1) the top-right of
    /// the camera view; it is ignored while swipeDetected is true.
    /// </summary>
    [RequiredField]
    [UIHint(UIHint.Variable)]
    [Tooltip("Tap Input X and Y")]
    public FsmVector2 tapInput;

    /// <summary>
    /// When true, swipeAngle replaces tapInput as the source of the input point.
    /// </summary>
    [RequiredField]
    [UIHint(UIHint.Variable)]
    [Tooltip("Swipe Detected Flag")]
    public FsmBool swipeDetected;
    /// <summary>
    /// In degrees, measured clockwise from screen-up: 0 points up, 90 right, 180 down, because sine
    /// feeds X and cosine feeds Y.
    /// </summary>
    [RequiredField]
    [UIHint(UIHint.Variable)]
    [Tooltip("Swipe Angle")]
    public FsmFloat swipeAngle;

    [RequiredField]
    [Tooltip("The plane, used to determine what to do based on where we click")]
    public FsmGameObject plane;

    /// <summary>
    /// Compared in viewport units against the plane-to-input distance, and the bound is inclusive.
    /// </summary>
    [Tooltip("Distance from plane which is considered a non-click")]
    public FsmFloat deadZoneDistance;

    [RequiredField]
    [Tooltip("Viewport camera")]
    [ObjectType(typeof(Camera))]
    public FsmObject viewPortCamera;

    /// <summary>
    /// Passed to PlaneMovementHelpers.CalculateWorldPoints when it builds the grid of reachable
    /// world positions.
    /// </summary>
    [Tooltip("Distance from camera to plane")]
    public FsmFloat planeCameraDistance;

    [UIHint(UIHint.Variable)]
    [Tooltip("Which animation should be played")]
    public FsmString animationToPlay;
    [UIHint(UIHint.Variable)]
    [Tooltip("At what speed should the animation be played")]
    public FsmFloat animationToPlaySpeed;
    [UIHint(UIHint.Variable)]
    [Tooltip("Which position we should reach")]
    public FsmVector3 positionToReach;

    /// <summary>
    /// Read as the plane's current column and overwritten whenever a bank output runs, so
    /// successive entries into this state move step by step across the grid.
    /// </summary>
    [UIHint(UIHint.Variable)]
    [Tooltip("Used to store world position X-index: this action updates this value based on user input")]
    public FsmInt worldPositionXIndex;
    [UIHint(UIHint.Variable)]
    [Tooltip("Used to store world position Y-index: this action updates this value based on user input")]
    public FsmInt worldPositionYIndex;

    [Tooltip("Event fired when we have a successful click/tap")]
    public FsmEvent successEvent;
    [Tooltip("Event fired when we have a failed click/tap")]
    public FsmEvent failedEvent;

    /// <summary>
    /// Animation names start null and every speed starts at 1, so ErrorCheck flags the action until
    /// each name is filled in; the tap default is the centre of the viewport.
    /// </summary>
    public override void Reset() {
      base.Reset();

      bankLeftAnimation = null;
      bankRightAnimation = null;
      bankUpLeftAnimation = null;
      bankUpRightAnimation = null;
      bankDownLeftAnimation = null;
      bankDownRightAnimation = null;
      bankDownAnimation = null;
      bankUpAnimation = null;
      deadzoneAnimation = null;

      bankLeftAnimationSpeed = 1f;
      bankRightAnimationSpeed = 1f;
      bankUpLeftAnimationSpeed = 1f;
      bankUpRightAnimationSpeed = 1f;
      bankDownLeftAnimationSpeed = 1f;
      bankDownRightAnimationSpeed = 1f;
      bankDownAnimationSpeed = 1f;
      bankUpAnimationSpeed = 1f;
      deadzoneAnimationSpeed = 1f;

      tapInput = new Vector2(0.5f, 0.5f);
      swipeDetected = false;
      swipeAngle = 0f;

      plane = null;
      deadZoneDistance = 1f;
      viewPortCamera = null;
      planeCameraDistance = 12f;

      animationToPlay = string.Empty;
      animationToPlaySpeed = 1f;

      positionToReach = Vector3.zero;

      worldPositionXIndex = null;

      successEvent = null;
      failedEvent = null;
    }

    /// <summary>
    /// Returns the first problem found as a message shown by the PlayMaker editor, or null when the
    /// required animations, plane and camera are all set.
    /// </summary>
    public override string ErrorCheck() {
      base.ErrorCheck();

      if (string.IsNullOrEmpty(bankLeftAnimation.Value) ||
          string.IsNullOrEmpty(bankRightAnimation.Value) ||
          string.IsNullOrEmpty(bankUpLeftAnimation.Value) ||
          string.IsNullOrEmpty(bankUpRightAnimation.Value) ||
          string.IsNullOrEmpty(bankDownLeftAnimation.Value) ||
          string.IsNullOrEmpty(bankDownRightAnimation.Value) ||
          string.IsNullOrEmpty(bankDownAnimation.Value) ||
          string.IsNullOrEmpty(bankUpAnimation.Value) ||
          string.IsNullOrEmpty(deadzoneAnimation.Value)) {
              return "Animations are needed for plane animation!";
      }

      if (plane == null) {
        return "We need the plane as a reference point to know which animation to play";
      }

      if (viewPortCamera == null) {
        return "All plane movements are relative to this required camera";
      }

      return null;
    }

    /// <summary>
    /// Exactly one of the two events is raised per entry, and either may be left unset. Finish runs
    /// in every case, so the action never stays active across frames.
    /// </summary>
    public override void OnEnter() {
      base.OnEnter();

      if (DetermineNewPositionAndAnimation()) {
        if (successEvent != null) {
          Fsm.Event(successEvent);
        }
      } else {
        if (failedEvent != null) {
          Fsm.Event(failedEvent);
        }
      }

      Finish();
    }

    /// <summary>
    /// Returns true when it has written a target and animation, and false when the movement data
    /// has no component that the chosen angle band accepts; in that case no output variable is
    /// changed.
    /// </summary>
    private bool DetermineNewPositionAndAnimation() {
      Vector2 planeViewportPositionXY = DeterminePlaneViewportPosition();
      Vector2 inputViewportPositionXY = DetermineInputViewportPosition(planeViewportPositionXY);

      // Both points are in viewport space, so a distance of 0.1 means a tenth of the screen width
      // or height. Example: plane at (0.5, 0.4), tap at (0.55, 0.45) gives about 0.071, which a
      // dead zone of 0.1 treats as no move.
      float distance = Vector2.Distance(inputViewportPositionXY, planeViewportPositionXY);
      if (distance <= deadZoneDistance.Value) {
        OutputDeadzone();

        return true;
      }

      // The world-point grid is only built past the dead-zone test, so a dead-zone tap skips
      // CalculateWorldPoints entirely.
      Camera cameraAsCamera = viewPortCamera.Value as Camera;
      Vector3[,] worldPoints =
        PlaneMovementHelpers.CalculateWorldPoints(cameraAsCamera, planeCameraDistance.Value);

      Vector2 directionXY = inputViewportPositionXY - planeViewportPositionXY;

      PlaneMovementData planeMovementData;
      // The helper reads the current indices and the direction, and reports the new indices
      // together with separate vertical and horizontal movement components; the branches below
      // only choose which of these to apply.
      PlaneMovementHelpers.DetermineNewBankingAndPosition(
        directionXY, worldPositionXIndex.Value, worldPositionYIndex.Value, out planeMovementData
      );
    
      // Vector2.Angle is unsigned and lies between 0 and 180, so left and right give the same
      // angle; left versus right comes only from horizontalMovement. The bands below are tested in
      // ascending order: centre, upper diagonals, sides, lower diagonals, straight down.
      float angle = Vector2.Angle(directionXY, Vector2.up);
      // Near-vertical upward input only accepts an upward move; any horizontal component reported
      // by the helper is ignored here.
      if (angle < PlaneMovementHelpers.UP_THRESHOLD) { // Center
        if (planeMovementData.verticalMovement == PlaneVerticalMovement.Up) {
          OutputBankUp(worldPoints, planeMovementData.newYIndex);

          return true;
        }
      } else if (angle >= PlaneMovementHelpers.UP_THRESHOLD && angle < PlaneMovementHelpers.UP_SIDE_THRESHOLD) { // Up
        if (planeMovementData.verticalMovement == PlaneVerticalMovement.Up && 
            planeMovementData.horizontalMovement == PlaneHorizontalMovement.Right) { // Up Right
          OutputBankUpRight(worldPoints, planeMovementData.newXIndex, planeMovementData.newYIndex);

          return true;
        } else if (planeMovementData.verticalMovement == PlaneVerticalMovement.Up && 
            planeMovementData.horizontalMovement == PlaneHorizontalMovement.Left) { // Up Left
          OutputBankUpLeft(worldPoints, planeMovementData.newXIndex, planeMovementData.newYIndex);

          return true;
        } else if (planeMovementData.horizontalMovement == PlaneHorizontalMovement.Right) { // Right
          OutputBankRight(worldPoints, planeMovementData.newXIndex);

          return true;
        } else if (planeMovementData.horizontalMovement == PlaneHorizontalMovement.Left) { // Left
          OutputBankLeft(worldPoints, planeMovementData.newXIndex);

          return true;
        } else if (planeMovementData.verticalMovement == PlaneVerticalMovement.Up) { // Up
          OutputBankUp(worldPoints, planeMovementData.newYIndex);

          return true;
        }
      } else if (angle >= PlaneMovementHelpers.UP_SIDE_THRESHOLD && angle < PlaneMovementHelpers.DOWN_SIDE_THRESHOLD) { // Sides
        if (planeMovementData.horizontalMovement == PlaneHorizontalMovement.Right) { // Right
          OutputBankRight(worldPoints, planeMovementData.newXIndex);

          return true;
        }  else if (planeMovementData.horizontalMovement == PlaneHorizontalMovement.Left) { // Left
          OutputBankLeft(worldPoints, planeMovementData.newXIndex);

          return true;
        }
      } else if (angle >= PlaneMovementHelpers.DOWN_SIDE_THRESHOLD && angle < PlaneMovementHelpers.DOWN_THRESHOLD) { // Down
        if (planeMovementData.verticalMovement == PlaneVerticalMovement.Down && 
            planeMovementData.horizontalMovement == PlaneHorizontalMovement.Right) { // Down Right
          OutputBankDownRight(worldPoints, planeMovementData.newXIndex, planeMovementData.newYIndex);

          return true;
        } else if (planeMovementData.verticalMovement == PlaneVerticalMovement.Down && 
            planeMovementData.horizontalMovement == PlaneHorizontalMovement.Left) { // Down Left
          OutputBankDownLeft(worldPoints, planeMovementData.newXIndex, planeMovementData.newYIndex);

          return true;
        } else if (planeMovementData.horizontalMovement == PlaneHorizontalMovement.Right) { // Right
          OutputBankRight(worldPoints, planeMovementData.newXIndex);

          return true;
        } else if (planeMovementData.horizontalMovement == PlaneHorizontalMovement.Left) { // Left
          OutputBankLeft(worldPoints, planeMovementData.newXIndex);

          return true;
        } else if (planeMovementData.verticalMovement == PlaneVerticalMovement.Down) { // Down
          OutputBankDown(worldPoints, planeMovementData.newYIndex);

          return true;
        }
      } else {
        if (planeMovementData.verticalMovement == PlaneVerticalMovement.Down) { // Down
          OutputBankDown(worldPoints, planeMovementData.newYIndex);

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// A swipe has no screen position of its own, so one is made: a unit vector from the angle,
    /// scaled by deadZoneDistance + 1, is added to the plane's position. This guarantees a distance
    /// greater than the dead zone, so a swipe never lands in it. Example: dead zone 0.1, angle 90,
    /// plane at (0.5, 0.5) gives (1.6, 0.5), a distance of 1.1.
    /// </summary>
    private Vector2 DetermineInputViewportPosition(Vector2 planeViewportPositionXY) {
      Vector2 inputViewportPositionXY = Vector2.zero;
      if (swipeDetected.Value) {
        inputViewportPositionXY = planeViewportPositionXY + 
          new Vector2(Mathf.Sin(swipeAngle.Value * Mathf.Deg2Rad), Mathf.Cos(swipeAngle.Value * Mathf.Deg2Rad)) *
          (deadZoneDistance.Value + 1f);
      } else {
        inputViewportPositionXY = tapInput.Value;
      }

      return inputViewportPositionXY;
    }

    /// <summary>
    /// WorldToViewportPoint returns the camera depth in z, which is dropped because only the
    /// screen-plane direction and distance matter here.
    /// </summary>
    private Vector2 DeterminePlaneViewportPosition() {
      Vector3 planeWorldPosition = plane.Value.transform.position;
      Vector3 planeViewpointPosition3 = (viewPortCamera.Value as Camera).WorldToViewportPoint(planeWorldPosition);
      Vector2 planeViewportPositionXY = new Vector2(planeViewpointPosition3.x, planeViewpointPosition3.y);

      return planeViewportPositionXY;
    }

    /// <summary>
    /// Horizontal outputs keep the current Y index, so only the column changes.
    /// </summary>
    private void OutputBankLeft(Vector3[,] worldPositions, int newXIndex) {
      OutputBank(worldPositions, newXIndex, worldPositionYIndex.Value);
      animationToPlay.Value = bankLeftAnimation.Value;
      animationToPlaySpeed.Value = bankLeftAnimationSpeed.Value;
    }

    private void OutputBankRight(Vector3[,] worldPositions, int newXIndex) {
      OutputBank(worldPositions, newXIndex, worldPositionYIndex.Value);
      animationToPlay.Value = bankRightAnimation.Value;
      animationToPlaySpeed.Value = bankRightAnimationSpeed.Value;
    }

    /// <summary>
    /// Vertical outputs keep the current X index, so only the row changes.
    /// </summary>
    private void OutputBankDown(Vector3[,] worldPositions, int newYIndex) {
      OutputBank(worldPositions, worldPositionXIndex.Value, newYIndex);
      animationToPlay.Value = bankDownAnimation.Value;
      animationToPlaySpeed.Value = bankDownAnimationSpeed.Value;
    }

    private void OutputBankUp(Vector3[,] worldPositions, int newYIndex) {
      OutputBank(worldPositions, worldPositionXIndex.Value, newYIndex);
      animationToPlay.Value = bankUpAnimation.Value;
      animationToPlaySpeed.Value = bankUpAnimationSpeed.Value;
    }

    /// <summary>
    /// Diagonal outputs take both new indices from the helper.
    /// </summary>
    private void OutputBankUpLeft(Vector3[,] worldPositions, int newXIndex, int newYIndex) {
      OutputBank(worldPositions, newXIndex, newYIndex);
      animationToPlay.Value = bankUpLeftAnimation.Value;
      animationToPlaySpeed.Value = bankUpLeftAnimationSpeed.Value;
    }

    private void OutputBankUpRight(Vector3[,] worldPositions, int newXIndex, int newYIndex) {
      OutputBank(worldPositions, newXIndex, newYIndex);
      animationToPlay.Value = bankUpRightAnimation.Value;
      animationToPlaySpeed.Value = bankUpRightAnimationSpeed.Value;
    }

    private void OutputBankDownLeft(Vector3[,] worldPositions, int newXIndex, int newYIndex) {
      OutputBank(worldPositions, newXIndex, newYIndex);
      animationToPlay.Value = bankDownLeftAnimation.Value;
      animationToPlaySpeed.Value = bankDownLeftAnimationSpeed.Value;
    }

    private void OutputBankDownRight(Vector3[,] worldPositions, int newXIndex, int newYIndex) {
      OutputBank(worldPositions, newXIndex, newYIndex);
      animationToPlay.Value = bankDownRightAnimation.Value;
      animationToPlaySpeed.Value = bankDownRightAnimationSpeed.Value;
    }

    /// <summary>
    /// The indices are stored first and then read back to index the grid as [x, y]. They must lie
    /// within the bounds of the array from CalculateWorldPoints, or the lookup throws
    /// IndexOutOfRangeException after the index variables have already been overwritten.
    /// </summary>
    private void OutputBank(Vector3[,] worldPositions, int newXIndex, int newYIndex) {
      worldPositionXIndex.Value = newXIndex;
      worldPositionYIndex.Value = newYIndex;
      positionToReach.Value = worldPositions[worldPositionXIndex.Value, worldPositionYIndex.Value];
    }

    /// <summary>
    /// The grid indices are left alone, and the target is the plane's current world position, so a
    /// following move state has no distance to travel while the deadzone animation plays.
    /// </summary>
    private void OutputDeadzone() {
      animationToPlay.Value = deadzoneAnimation.Value;
      animationToPlaySpeed.Value = deadzoneAnimationSpeed.Value;
      positionToReach.Value = plane.Value.transform.position;
    }
  }
}
