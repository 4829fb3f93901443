/*
 * Id choice for schemas without one: none, the type name, or the assembly-qualified name.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Utilities;
using System.Xml.XPath;
namespace Newtonsoft.Json.Schema
{
	public enum UndefinedSchemaIdHandling
	{

		None,

		UseTypeName,

		UseAssemblyQualifiedName
	}
}
