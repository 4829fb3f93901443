/*
 * Event type that carries an int group field; AutoPlayTextRevealButton listens for it.
 */
using PRIVARA.Common.EventSystem.Events;

public class NextTextRevealClicked : BaseEvent
{
    public int TextRevealGroup;
}
