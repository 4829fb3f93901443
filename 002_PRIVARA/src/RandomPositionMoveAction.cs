using UnityEngine;
using System.Collections;

/// <summary>
/// 
/// This actions moves the selected object around the start position
/// Random weight will be between (-width, width) on the x axis.
/// Random height will be between (-height, height) on the y axis.
/// 
/// This idea is to have random floating by moving the obect in a cicular displacement from its starting position.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("PRIVARA - Transform")]
[HutongGames.PlayMaker.Tooltip("Move the selected object between the specified values")]
public class RandomPositionMoveAction : HutongGames.PlayMaker.FsmStateAction {
	
    /// <summary>
    /// Hashtable key that iTween reads as the target position.
    /// </summary>
    private const string TWEEN_POS_NAME = "position";
    public iTween.EaseType easeType = iTween.EaseType.easeOutExpo;
    public float movementDuration = 1.0f;
    public HutongGames.PlayMaker.FsmGameObject objectToMove;
    public Vector2 offset;
    public float width;
    public float height;

    /// <summary>
    /// Start values are taken lazily on the first update, because OnEnter is not overridden here.
    /// </summary>
    private bool _areInitialValuesSet = false;
    private Vector3 _startPosition;
    private float _elapsedTime;
    private Hashtable _hash;

    public override void OnUpdate()
    {
        if (!_areInitialValuesSet)
        {
            SetInitValues();
            _areInitialValuesSet = true;
        }

        // A new target is picked only after each movement duration ends, so each tween can
        // complete before the next starts.
        if (_elapsedTime > movementDuration)
        {
            _elapsedTime = 0.0f;
            // The key is absent only on the first pick; after that the stored target is replaced.
            if (!_hash.ContainsKey(TWEEN_POS_NAME))
            {
                _hash.Add(TWEEN_POS_NAME, GetRandomPos());
            }
            else
            {
                _hash[TWEEN_POS_NAME] = GetRandomPos();
            }
            iTween.MoveTo(objectToMove.Value.transform.gameObject, _hash);
        }

        _elapsedTime += Time.deltaTime;
    }

    public void SetInitValues()
    {
        // Random targets are centred on this first position, so the object does not drift over
        // time.
        _startPosition = objectToMove.Value.transform.position;
        _hash = new Hashtable();
        _hash.Add("easetype", easeType);
        _hash.Add("islocal", false);
        // Tween length matches the retarget interval, so every move lasts the whole period.
        _hash.Add("time", movementDuration);
    }

    private Vector3 GetRandomPos()
    {
        // Each axis is uniform around the start. With x 2 and width 0.5, x falls in 1.5..2.5
        // before offset is added.
        float randPosX = UnityEngine.Random.Range(_startPosition.x - width, _startPosition.x + width);
        float randPosY = UnityEngine.Random.Range(_startPosition.y - height, _startPosition.y + height);
        // z follows the object's current z, so only x and y float.
        return new Vector3(offset.x + randPosX, offset.y + randPosY, objectToMove.Value.transform.position.z);
    }


}
