/*
 * A separate type from UnityEngine.FontStyle, so files importing both must qualify the name.
 */
namespace PRIVARA.Common.UnityUISystem.Core
{
	public enum FontStyle
	{
		None,
		Uncolored,
		Colored
	}
}
