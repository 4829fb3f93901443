/*
 * Calls a method on the target with params arguments and returns TResult.
 */
using System.Linq.Expressions;
using System.Security.Permissions;
using System.Security;
namespace Newtonsoft.Json.Utilities
{
	internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
