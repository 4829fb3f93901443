/*
 * Event naming a particle system that is playing and whether it loops.
 */
using UnityEngine;
using PRIVARA.Common.EventSystem.Events;

public class ParticlePlayingEvent : BaseEvent
{
	public ParticleSystem ParticleSystem { get; set; }

	public bool IsLooping { get; set; }
}
