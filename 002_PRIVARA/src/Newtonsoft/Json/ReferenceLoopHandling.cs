/*
 * Error is 0, so an unset value of this type means Error.
 */
namespace Newtonsoft.Json
{
	public enum ReferenceLoopHandling
	{
		Error,

		Ignore,

		Serialize
	}
}
