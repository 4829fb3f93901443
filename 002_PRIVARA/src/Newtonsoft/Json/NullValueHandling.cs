/*
 * Include is 0, so an unset value of this type means Include.
 */
namespace Newtonsoft.Json
{
	public enum NullValueHandling
	{

		Include,

		Ignore
	}
}
