/*
 * Payload-free event that PuzzleFinishedAction waits for before marking the puzzle complete.
 */
using PRIVARA.Common.EventSystem.Events;

public class PuzzleFinishedEvent : BaseEvent
{}
