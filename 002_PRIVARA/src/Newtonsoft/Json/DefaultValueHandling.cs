/*
 * Flags enum where IgnoreAndPopulate (3) equals Ignore (1) combined with Populate (2), and Include
 * is 0.
 */
using System;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;
namespace Newtonsoft.Json
{
	[Flags]
	public enum DefaultValueHandling
	{

		Include = 0,

		Ignore = 1,

		Populate = 2,

		IgnoreAndPopulate = 3
	}
}
