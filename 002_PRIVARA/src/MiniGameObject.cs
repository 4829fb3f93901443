using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameObject : MonoBehaviour
{
	public Action onThreatListChanged;

	/// <summary>
	/// Threat positions keyed by object; the dictionary exists from construction, so Threats and
	/// AddThreat can be used before Start.
	/// </summary>
	Dictionary<GameObject, Vector3> _threats = new Dictionary<GameObject, Vector3>();

	public ICollection<Vector3> Threats
	{
		get
		{
			return _threats.Values;
		}
	}
	
	public void AddThreat(GameObject obj, Vector3 point)
	{
		// Only a newly added object raises the change callback; updating a position or removing an
		// object does not.
		if (!_threats.ContainsKey(obj))
		{
			_threats.Add(obj, point);
			InformThreatListChanged();
		}
		else
		{
			_threats[obj] = point;
		}
	}

	public void RemoveThreat(GameObject obj)
	{
		_threats.Remove(obj);
	}

	private void InformThreatListChanged()
	{
		if (onThreatListChanged != null)
		{
			onThreatListChanged();
		}
	}
}
