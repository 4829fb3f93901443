using UnityEngine;

/// <summary>
/// Helper script to set the pivot of an object without having to modify its
/// transform.
/// Do NOT set the pivot while this script is attached; detach it first.
/// This script only works for objects with a parent (i.e. the transform
/// positions more than just child elements).
/// </summary>
[ExecuteInEditMode]
public class SetPivotOfObject : MonoBehaviour {
	/// <summary>
	/// Captures the first position seen, so the first Update never moves the children.
	/// </summary>
	bool isSetPosition = false;
	Vector3 previousPosition;
	
	// Update is called once per frame
	void Update () {		
		
		// Store our initial position
		if (!isSetPosition)
		{
			previousPosition = gameObject.transform.localPosition;
			isSetPosition = true;
		}
		
		// In edit mode, moving this object moves its children back by the same amount, so they
		// keep their places and only the pivot moves.
		bool posChange = previousPosition != gameObject.transform.localPosition;
		
		// To change the pivot without changing the parent's position,
		// adjust the child object's position.
		if (posChange)
		{
			// For example, moving from (0,0,0) to (10,0,0) gives an offset of (-10,0,0), which is
			// added to every direct child.
			Vector3 offset = previousPosition - gameObject.transform.localPosition;
			foreach (Transform t in gameObject.transform)
			{
				t.localPosition += offset;
			}
			
			previousPosition = gameObject.transform.localPosition;
		}
	}
	
	void OnDrawGizmos() 
	{
		// Show current pivot
		Gizmos.color = Color.red;
        // Draws at localPosition in world space, so the sphere is only in the right place when the
        // parent sits at the origin with no scale.
        Gizmos.DrawWireSphere(transform.localPosition, 15);
	}
}
