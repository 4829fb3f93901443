/*
 * None (0) writes compact JSON and Indented (1) adds indentation.
 */
namespace Newtonsoft.Json
{
	public enum Formatting
	{

		None,

		Indented
	}
}
