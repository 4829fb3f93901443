/*
 * XML element node that can attach an attribute and resolve a namespace prefix.
 */
using Newtonsoft.Json.Utilities;
namespace Newtonsoft.Json.Converters
{
	internal interface IXmlElement : IXmlNode
	{
		void SetAttributeNode(IXmlNode attribute);

		string GetPrefixOfNamespace(string namespaceURI);
	}
}
