/*
 * Parameterless delegate signature that returns a single object.
 */
using System.Security.Cryptography;
using System.Linq.Expressions;
namespace Newtonsoft.Json.Utilities
{
	public delegate object D1();
}
