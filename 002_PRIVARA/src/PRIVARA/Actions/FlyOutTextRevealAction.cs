/*
 * Tweens text reveals off screen with iTween as a PlayMaker state action, then snaps them back
 * into place. On entering, it fetches either whole text reveals or their child label widgets
 * through TextRevealManager, saves each object's local position, and starts one iTween MoveTo per
 * object. OnUpdate adds up frame time until the computed motion time plus a small margin has
 * passed, then writes the saved positions back and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PRIVARA.Actions
{
  [Tooltip("Fly out/in the previous/current textreveals. Will place the textreveal back to its original position once the target position has been reached ")]
  [ActionCategory("TextReveal")]
  public class FlyOutTextRevealAction : FsmStateAction
  {
    #region Constants
    /// <summary>
    /// Extra seconds waited past the computed motion end before positions are reset.
    /// </summary>
    private const float WAIT_OFFSET = 0.2f;
    #endregion

    #region Member declarations
    [Tooltip("The current/previous text reveal to move")]
    [RequiredField]
    public TemporalSelection TextReveal;
    [Tooltip("The shape of the easing curve applied to the animation.")]
    public iTween.EaseType easeType = iTween.EaseType.linear;
    [Tooltip("Moves the text reveal off the screen on the specified direction")]
    public OutOfScreenDirection Direction;
    /// <summary>
    /// GetMoveTo uses this offset whenever either component is non-zero; only (0, 0) falls back to
    /// Direction.
    /// </summary>
    [Tooltip("'Overrides 'Direction'. Only when value is not empty, and x and y are not set as 0")]
    public FsmVector2 MoveBy;
    [Tooltip("The time in seconds the animation will take to complete.")]
    public FsmFloat time;
    [Tooltip("The time in seconds the animation will wait before beginning.")]
    public FsmFloat delay;
    [Tooltip("The type of loop to apply once the animation has completed.")]
    public iTween.LoopType loopType;
    [Tooltip("When set to true, the text reveal will fly out word by word")]
    public FsmBool isMoveWordByWord;
    [Tooltip("When 'isMoveWordByWord' is set to true. This value represents the delay to wait between each word to begin moving")]
    public FsmFloat childMovementInterval;
    
    private TextRevealHelperData[] _retrievedTextReveal = null;//an array of textreveal that matches the selected variable name
    private UIWidget[] _children = null;//array of uilabels from the retrieved textreveals
    
    /// <summary>
    /// One saved local position per entry of _retrievedTextReveal or _children, in the same index
    /// order, which RestoreToOriginalPosition relies on.
    /// </summary>
    private List<Vector3> _originalPositions = null;
    
    /// <summary>
    /// _finishIn is set in OnEnter, and OnUpdate compares the accumulated _elapsedTime against it.
    /// </summary>
    private float _elapsedTime = 0f;
    private float _finishIn = 0f;
    #endregion

    #region Actions Events
    public override void OnEnter()
    {
      // When no matching objects are found, nothing is tweened and the action ends at once.
      if(!StartMovement())
      {
        Finish();
        return;
      }
      _elapsedTime = 0f;
      // Only word-by-word mode staggers start times, so only it adds the interval per word to the
      // total.
      float offset = isMoveWordByWord.Value? childMovementInterval.Value : 0f;
      int childrenCount = _originalPositions.Count;
      float offsetChild = childrenCount * offset;
      // Total motion time, counting the delays. For example, delay 0.5, time 1, interval 0.25 and
      // 4 words give 0.5 + 1 + 4 * 0.25 = 2.5 seconds, so the restore happens at 2.7 seconds.
      _finishIn = delay.Value + time.Value + offsetChild;
      
      if(_retrievedTextReveal == null && _children == null)
      {
        Finish();
        return;
      }
    }
    public override void OnExit()
    {
      if(_retrievedTextReveal == null && _children == null) return;

    }
    public override void OnUpdate()
    {
      _elapsedTime += Time.deltaTime;
      // The restore and Finish happen in the same frame, once the margin has also elapsed.
      if(_elapsedTime >= _finishIn + WAIT_OFFSET)
      {
        RestoreToOriginalPosition();
        Finish();
      }
    }
    #endregion

    #region Movement
    private bool StartMovement()
    {
      // One hashtable is shared by every MoveTo call, with position (and delay in word mode)
      // overwritten before each call.
      Hashtable defaultItweenMoveValue = GetBasicItweenSettings();
      Vector3 moveTo;
      if(!isMoveWordByWord.Value)
      {
        _retrievedTextReveal = TextRevealManager.Instance.GetTextReveals(TextReveal);
        if(_retrievedTextReveal == null || _retrievedTextReveal.Length <= 0) return false;
        
        _originalPositions = new List<Vector3>();
        
        int i = 0;
        foreach(TextRevealHelperData textReveal in _retrievedTextReveal)
        {
          _originalPositions.Add(textReveal.ParentObject.transform.localPosition);
          
          moveTo = GetMoveTo(textReveal.ParentObject.transform.localPosition);
          UpdateiTweenValue(defaultItweenMoveValue, "position", moveTo);
          
          iTween.MoveTo(textReveal.ParentObject, defaultItweenMoveValue);
          i++;
        }
      }
      else
      {
        // Clearing this array leaves only the child labels for RestoreToOriginalPosition in this
        // mode.
        _retrievedTextReveal = null;
        _children = TextRevealManager.Instance.GetTextRevealChildLabels(TextReveal, false);
        
        if(_children == null || _children.Length <= 0) return false;
      
        _originalPositions = new List<Vector3>();
        
                
        
        for(int i=0; i<_children.Length; i++)
        {
          UIWidget  child = _children[i];
          _originalPositions.Add(child.transform.localPosition);
          
          moveTo = GetMoveTo(child.transform.localPosition);
          UpdateiTweenValue(defaultItweenMoveValue, "position", moveTo);
          // Word i starts after delay + interval * (i + 1), so the last word starts at delay +
          // count * interval, which matches the offset added in OnEnter.
          UpdateiTweenValue(defaultItweenMoveValue, "delay", delay.Value + (childMovementInterval.Value * (i+1)));
          
          iTween.MoveTo(child.gameObject, defaultItweenMoveValue);
        }
      }
      
      return true;
    }
    private Vector3 GetMoveTo(Vector3 currentPosition)
    {
      // MoveBy wins over Direction; for example, MoveBy (100, 0) from (20, 5, 3) gives (120, 5,
      // 3). Otherwise the offset is a full screen width or height, added to the local position.
      if(MoveBy.Value.x != 0f || MoveBy.Value.y != 0f) return currentPosition + new Vector3( MoveBy.Value.x, MoveBy.Value.y, 0f);
      
      switch(Direction)
      {
        case OutOfScreenDirection.Down :
          return currentPosition + new Vector3( 0f, Screen.height*-1, 0f);
        case OutOfScreenDirection.Up :
          return currentPosition + new Vector3( 0f, Screen.height, 0f);
        case OutOfScreenDirection.Left :
          return currentPosition + new Vector3( Screen.width*-1, 0f, 0f);
        case OutOfScreenDirection.Right :
          return currentPosition + new Vector3( Screen.width, 0f, 0f);
        default :
          // A direction with no case here throws instead of falling back to some move.
          throw new System.NotImplementedException(string.Format("The Direction {0} has not been implemented", Direction));
      }
    }
    private void RestoreToOriginalPosition()
    {
      // The list stays null when StartMovement returned before collecting positions.
      if(_originalPositions == null) return;
      
      // The mode flag is read again here, so it must hold the same value as in OnEnter for the
      // right array to be paired with the saved positions.
      if(!isMoveWordByWord.Value)
      {
        for(int i=0; i<_retrievedTextReveal.Length; i++)
        {
          _retrievedTextReveal[i].ParentObject.transform.localPosition = _originalPositions[i];
        }
      }
      else
      {
        for(int i=0; i<_children.Length; i++)
        {
          _children[i].transform.localPosition = _originalPositions[i];
        }
      }
      Finish();
    }
    #endregion
    
    #region Utility
    /// <summary>
    /// Settings shared by every tween: local-space movement, no path orientation, and the
    /// configured ease, loop, time and base delay.
    /// </summary>
    private Hashtable GetBasicItweenSettings()
    {
      Hashtable defaultItween = new Hashtable();
      
      defaultItween.Add("easetype", easeType);
      defaultItween.Add("looptype", loopType);
      defaultItween.Add("islocal", true);
      defaultItween.Add("orienttopath", false);
      defaultItween.Add("time", time.Value);
      defaultItween.Add("delay", delay.Value);
      
      return defaultItween;
    }
    /// <summary>
    /// Replaces an existing key instead of calling Add, which would throw on a duplicate key when
    /// the same table is reused between MoveTo calls.
    /// </summary>
    private void UpdateiTweenValue<TValue>(Hashtable defaultItweenMoveValue, string key, TValue value)
    {
      if(defaultItweenMoveValue.ContainsKey(key))
      {
        defaultItweenMoveValue[key] = value;
      }
      else
      {
        defaultItweenMoveValue.Add(key, value);
      }
    }
    #endregion
  }
}
