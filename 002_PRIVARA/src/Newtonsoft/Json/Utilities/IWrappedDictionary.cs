/*
 * Non-generic dictionary contract that also exposes the wrapped dictionary, typed as object, so
 * callers must cast it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedDictionary : ICollection, IEnumerable, IDictionary
	{

		object UnderlyingDictionary { get; }
	}
}
