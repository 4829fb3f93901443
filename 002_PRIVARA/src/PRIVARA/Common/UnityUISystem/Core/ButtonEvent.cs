/*
 * Six pointer events numbered 0 to 5, with OnClick first.
 */
namespace PRIVARA.Common.UnityUISystem.Core
{
	public enum ButtonEvent
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick
	}
}
