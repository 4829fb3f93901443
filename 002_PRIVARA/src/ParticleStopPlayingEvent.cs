/*
 * Event naming the particle system that stopped playing.
 */
using UnityEngine;
using PRIVARA.Common.EventSystem.Events;

public class ParticleStopPlayingEvent : BaseEvent
{
	public ParticleSystem ParticleSystem { get; set; }
}
