/*
 * Event signature pairing the sender with PropertyChangingEventArgs.
 */
namespace Newtonsoft.Json.ObservableSupport
{

	public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
