/*
 * Event signature pairing the sender with ValidationEventArgs.
 */
namespace Newtonsoft.Json.Schema
{

	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
