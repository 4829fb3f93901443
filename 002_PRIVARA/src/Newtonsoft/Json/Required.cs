/*
 * Three levels numbered 0 to 2: Default, AllowNull, then Always.
 */
using Newtonsoft.Json.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
namespace Newtonsoft.Json
{
	public enum Required
	{

		Default,

		AllowNull,

		Always
	}
}
