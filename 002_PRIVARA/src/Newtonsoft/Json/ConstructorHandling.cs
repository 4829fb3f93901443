/*
 * Two constructor choices: Default is 0, AllowNonPublicDefaultConstructor is 1.
 */
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;
namespace Newtonsoft.Json
{
	public enum ConstructorHandling
	{

		Default,

		AllowNonPublicDefaultConstructor
	}
}
