using System.Collections.Generic;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

public class MiniGameThreatPerception : MonoBehaviour
{
	#region Private Data
	[SerializeField]
	private List<string> _threatTags;

	private MiniGameObject _miniGameObject;
	#endregion

	#region Public Methods
	void Start()
	{
		// This can work attached to the parent object (instead of the child sphere) in that case.
		_miniGameObject = transform.parent != null ? transform.parent.GetComponent<MiniGameObject>() : null; //looks on the parent object
		if (_miniGameObject == null)
		{
			_miniGameObject = gameObject.GetComponent<MiniGameObject>();
		}
		else if (gameObject.GetComponent<MiniGameObject>()) //if true i.e. it has a component of type MiniGameObject
		{
			PRIVARADebug.Log(LogLevel.Warning, "MiniGameThreatPerception: Owner and parent both have a MiniGameObject script attached, please remove one appropriately");
		}
		if (_miniGameObject == null)
		{
			PRIVARADebug.Log(LogLevel.Error,"MiniGameThreatPerception: Owner or parent doesn't have a MiniGameObject script attached");
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (_miniGameObject != null && IsThreat(other.gameObject))
		{
			// The position is stored when the threat enters the trigger and is not refreshed while
			// it stays inside.
			_miniGameObject.AddThreat(other.gameObject, other.gameObject.transform.position);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (_miniGameObject != null && IsThreat(other.gameObject))
		{
			_miniGameObject.RemoveThreat(other.gameObject);
		}
	}
	#endregion
	
	#region Private Methods
	private bool IsThreat(GameObject go)
	{
		// Comparing tags that are not defined in the project makes Unity log an error.
		return _threatTags.Exists(x => go.CompareTag(x));
	} 
	#endregion
}
