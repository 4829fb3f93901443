/*
 * Parameterless callback signature for a completed logout.
 */
namespace PRIVARA.iBook.Client.Networking
{
	public delegate void LoggedOutEvent();
}
