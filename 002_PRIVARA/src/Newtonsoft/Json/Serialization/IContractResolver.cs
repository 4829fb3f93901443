/*
 * Maps a Type to its JsonContract, which describes how that type is handled.
 */
using System;
using Newtonsoft.Json.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using Newtonsoft.Json;
namespace Newtonsoft.Json.Serialization
{
	public interface IContractResolver
	{

		JsonContract ResolveContract(Type type);
	}
}
