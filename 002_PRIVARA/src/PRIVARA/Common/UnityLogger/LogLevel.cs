/*
 * Byte-sized levels from Exception (1) to Debug (5); 0 has no member.
 */
using System;

namespace PRIVARA.Common.UnityLogger
{
	public enum LogLevel : byte
	{
		Exception = 1,
		Error = 2,
		Warning = 3,
		Info = 4,
		Debug = 5
	}
}
