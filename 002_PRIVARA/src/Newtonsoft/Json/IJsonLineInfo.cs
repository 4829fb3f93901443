/*
 * HasLineInfo reports whether LineNumber and LinePosition hold usable positions.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Utilities;
namespace Newtonsoft.Json
{
	public interface IJsonLineInfo
	{

		int LineNumber { get; }

		int LinePosition { get; }

		bool HasLineInfo();
	}
}
