/*
 * Ignore is 0, so an unset value of this type means Ignore.
 */
namespace Newtonsoft.Json
{
	public enum MissingMemberHandling
	{

		Ignore,

		Error
	}
}
