/*
 * Three UI component kinds: Button (0), Sprite (1) and Label (2).
 */
namespace PRIVARA.Common.UnityUISystem.Core
{
	public enum UIComponentType
	{
		Button,
		Sprite,
		Label
	}
}
