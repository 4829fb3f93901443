/*
 * Flags enum where All (3) equals Objects (1) combined with Arrays (2), and None is 0.
 */
using System;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System.Runtime.Serialization.Formatters;
namespace Newtonsoft.Json
{
	[Flags]
	public enum PreserveReferencesHandling
	{

		None = 0,

		Objects = 1,

		Arrays = 2,

		All = 3
	}
}
