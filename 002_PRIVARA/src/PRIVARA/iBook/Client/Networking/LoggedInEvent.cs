/*
 * Parameterless callback signature for a completed login.
 */
namespace PRIVARA.iBook.Client.Networking
{
	public delegate void LoggedInEvent();
}
