/*
 * Four DateTime serialization modes, numbered 0 to 3 with Local first.
 */
namespace Newtonsoft.Json.Converters
{
	public enum JsonDateTimeSerializationMode
	{

		Local,

		Utc,

		Unspecified,

		RoundtripKind
	}
}
