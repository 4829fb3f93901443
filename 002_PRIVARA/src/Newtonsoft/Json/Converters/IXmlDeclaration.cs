/*
 * XML declaration node: Version is read-only, while Encoding and Standalone are settable.
 */
using Newtonsoft.Json.Utilities;
namespace Newtonsoft.Json.Converters
{
	internal interface IXmlDeclaration : IXmlNode
	{

		string Version { get; }

		string Encoding { get; set; }

		string Standalone { get; set; }
	}
}
