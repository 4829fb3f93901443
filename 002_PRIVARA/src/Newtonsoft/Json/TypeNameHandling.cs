/*
 * Flags enum where All is 3, which is Objects|Arrays and so excludes Auto (4).
 */
using System;
namespace Newtonsoft.Json
{
	[Flags]
	public enum TypeNameHandling
	{

		None = 0,

		Objects = 1,

		Arrays = 2,

		Auto = 4,

		All = 3
	}
}
