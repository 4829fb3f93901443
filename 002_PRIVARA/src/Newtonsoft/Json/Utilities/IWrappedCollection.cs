/*
 * Non-generic list contract that also exposes the wrapped collection, typed as object, so callers
 * must cast it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedCollection : ICollection, IEnumerable, IList
	{

		object UnderlyingCollection { get; }
	}
}
