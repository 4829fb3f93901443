/*
 * Internal contract exposing a metadata class Type through a single read-only MetadataClassType
 * property.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;
using Newtonsoft.Json.Utilities;
using Newtonsoft.Json;
namespace Newtonsoft.Json.Serialization
{
	internal interface IMetadataTypeAttribute
	{
		Type MetadataClassType { get; }
	}
}
