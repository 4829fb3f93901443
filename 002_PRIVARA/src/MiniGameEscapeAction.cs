/*
 * Places an escape target away from the threats around the owning mini game object. On entry it
 * gets the owner's MiniGameObject, subscribes to its threat list callback, places the target and
 * writes a signed yaw toward it. Each newly added threat places the target again until OnExit
 * unsubscribes. Placement sums unit directions pointing away from threats, then tries random rays
 * near that heading and steers off any tagged collider that blocks them.
 */
using HutongGames.PlayMaker;
using System;
using PRIVARA.Common.UnityHelpers.Extensions;
using UnityEngine;

[ActionCategory("MiniGames")]
[Tooltip("Calculate an escape target position for threat positions. Returns random direction if no threat.")]
public class MiniGameEscapeAction : FsmStateAction
{
	[Tooltip("Escape distance")]
	[RequiredField]
	public FsmFloat escapeDistance;

	[RequiredField]
	[Tooltip("Result target object")]
	public FsmGameObject escapeTargetObject;

	[RequiredField]
	[Tooltip("Normalized angle to target")]
	public FsmFloat rotationAngleToTarget;

	[RequiredField]
	[Tooltip("Tags to avoid")]
	public FsmString[] avoidObjectsWithTags;

	MiniGameObject _miniGameObject;

	public override void OnEnter()
	{
		base.OnEnter();
		_miniGameObject = Owner.transform.EnsureComponentAttached<MiniGameObject>();
		_miniGameObject.onThreatListChanged += OnThreatListChanged;

		// The target is placed on entry and again by OnThreatListChanged when a threat appears.
		escapeTargetObject.Value.transform.position = GetEscapePos(escapeDistance.Value);

		// eulerAngles.y runs from 0 to 360 and is folded into -180 to 180, so 270 becomes -90,
		// giving the FSM a signed turn.
		var rot = Quaternion.FromToRotation(Owner.transform.forward, (escapeTargetObject.Value.transform.position - Owner.transform.position) / escapeDistance.Value);
		rotationAngleToTarget.Value = rot.eulerAngles.y;
		if(rotationAngleToTarget.Value > 180.0f)
		{
			rotationAngleToTarget.Value = -360.0f + rotationAngleToTarget.Value;
		}
	}
		
	public override void OnExit()
	{
		_miniGameObject.onThreatListChanged -= OnThreatListChanged;
		base.OnExit();
	}

	private Vector3 GetEscapePos(float distance)
	{
		var foundSafePosition = false;
		var threatVector = Vector3.zero;
		var escapeVector = Vector3.zero;
		var ownerPosition = Owner.transform.position;
		var finalSpot = ownerPosition;
		
		// If no threats, set random escape angle to -180 to 180 degrees rotation.
		var fleeAngle = 30.0f;
		if (_miniGameObject.Threats.Count == 0)
		{
			fleeAngle = 180.0f;
		}

		foreach (var threat in _miniGameObject.Threats)
		{
			var threatOffset = ownerPosition - threat;
			threatOffset.y = 0.0f;
			AccumulateThreat(threatOffset, ref escapeVector);
		}
		// With no threats, or with threats that cancel out, the sum is near zero and
		// NormalizeThreat turns it into forward rotated 90 degrees about up, which is +X; a
		// fleeAngle of 180 then spreads it over every heading.
		threatVector = escapeVector;
		NormalizeThreat(ref threatVector, Vector3.forward);

		var fallbackVector = threatVector;

		var tryCount = 0;
		// Up to 20 random headings within plus or minus fleeAngle are tried; after the 20th
		// failure the result lies one unit along the first heading, not the full escape distance.
		while(!foundSafePosition && tryCount++ < 20)
		{
			var rot = Quaternion.AngleAxis(UnityEngine.Random.Range(-fleeAngle, fleeAngle), Vector3.up);
			var directionToCheck = rot * threatVector;
			finalSpot = ownerPosition + (directionToCheck * distance);
			finalSpot.y = Owner.transform.position.y;
			var hitPoint = ownerPosition;

			foundSafePosition = IsEscapePosValid(ownerPosition, directionToCheck, distance, ref hitPoint);
			if (!foundSafePosition)
			{
				hitPoint.y = ownerPosition.y;
				if(tryCount < 20)
				{
					hitPoint.y = ownerPosition.y;
					// foundSafePosition is false here, so the raw sum gains one unit vector
					// pointing away from the blocking hit, and only its copy in threatVector is
					// normalized.
					AccumulateThreat(ownerPosition - hitPoint, ref escapeVector, foundSafePosition);
					threatVector = escapeVector;
					NormalizeThreat(ref threatVector , Vector3.forward);
				}
				else
				{
					finalSpot = ownerPosition + fallbackVector;
				}
			}
		}

		return finalSpot;
	}
	
	private void AccumulateThreat(Vector3 threatOffset, ref Vector3 threatAccum, bool normalizeAccumulatedThreat = false)
	{
		var threat = Vector3.forward;
		// Offsets shorter than 0.01 units fall back to forward, so a threat standing on the
		// owner's spot still adds a unit vector.
		if (threatOffset.sqrMagnitude > 0.0001f)
		{
			threat = Vector3.Normalize(threatOffset);
		}
		threatAccum +=  threat;

		if(normalizeAccumulatedThreat)
		{
			NormalizeThreat(ref threatAccum, threat);
		}
	}
	
	private void NormalizeThreat(ref Vector3 threatAccum, Vector3 fallbackVector)
	{
		if (threatAccum.sqrMagnitude > 0.0001f)
		{
			threatAccum.Normalize();
		}
		else
		{
			var fallbackThreat = Quaternion.AngleAxis(90.0f, Vector3.up) * fallbackVector;
			threatAccum += fallbackThreat;
			threatAccum.Normalize();
		}
	}

	private bool IsEscapePosValid(Vector3 origin, Vector3 direction, float distance, ref Vector3 hitPoint)
	{
		origin.y += 0.5f;
		var ray = new Ray(origin, direction);
		// Rays start half a unit above the owner; a hit on an avoid-tagged collider rejects the
		// heading and reports that hit's point.
		var hits = Physics.RaycastAll(ray, distance);

		foreach (var hit in hits)
		{
			// If we found an avoid tag, then return false
			if(Array.Exists(avoidObjectsWithTags, x => hit.collider.CompareTag(x.Value)))
			{
				hitPoint = hit.point;
				return false;
			}
		}
		return true;
	}

	private void OnThreatListChanged()
	{
		escapeTargetObject.Value.transform.position = GetEscapePos(escapeDistance.Value);
	}
}
