namespace PRIVARA.Common.UnityUISystem.Core
{
	/// <summary>
	/// The nine points of a screen or of an object's bounds that UI is anchored or pivoted on.
	/// </summary>
	public enum Anchor2D
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}
}
