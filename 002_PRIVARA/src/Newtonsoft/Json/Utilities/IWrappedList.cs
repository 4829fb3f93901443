/*
 * Non-generic list contract that also exposes the wrapped list, typed as object; it has the same
 * shape as IWrappedCollection apart from the property name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Security;
namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedList : ICollection, IEnumerable, IList
	{
		object UnderlyingList { get; }
	}
}
