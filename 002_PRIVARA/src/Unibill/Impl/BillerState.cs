/*
 * INITIALISING is 0; the other three states differ by error severity.
 */
namespace Unibill.Impl
{
	public enum BillerState
	{
		INITIALISING,
		INITIALISED,


		INITIALISED_WITH_ERROR,

		INITIALISED_WITH_CRITICAL_ERROR
	}
}
