/*
 * Reads a member's value from a given target object or writes one to it, with the target passed on
 * each call.
 */
using Newtonsoft.Json.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using Newtonsoft.Json;
namespace Newtonsoft.Json.Serialization
{
	public interface IValueProvider
	{

		void SetValue(object target, object value);

		object GetValue(object target);
	}
}
