/*
 * OptOut is 0, so an unset value of this type means OptOut.
 */
namespace Newtonsoft.Json
{
	public enum MemberSerialization
	{

		OptOut,

		OptIn
	}
}
