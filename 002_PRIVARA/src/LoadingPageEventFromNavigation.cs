using PRIVARA.Common.EventSystem.Events;

/// <summary>
/// Posted when a page is chosen to be loaded from the navigation (the table of contents).
/// </summary>
public class LoadingPageEventFromNavigation : BaseEvent
{
}
