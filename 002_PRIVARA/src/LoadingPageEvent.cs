using PRIVARA.Common.EventSystem.Events;

/// <summary>
/// Posted by SceneLoader when a page starts loading, with the name of the page's scene.
/// </summary>
public class LoadingPageEvent : BaseEvent
{
	public string SceneName;
}
