/*
 * Adds a typed ToArray to the non-generic ICollection. The array is sized from Count and then
 * filled in enumeration order, with the foreach casting each element to TElement.
 */
using System.Collections;
using System.Collections.Generic;

namespace PRIVARA.Common.Helpers.Extensions
{
    /// <summary>
    /// https://stackoverflow.com/questions/5695606/is-there-an-icollection-equivalent-and-also-ienumerable-tot
    /// </summary>
    public static class CollectionExtensions
    {
        public static TElement[] ToArray<TElement>(this ICollection collection)
        {
            TElement[] array = new TElement[collection.Count];
            int index = 0;
            // An element that isn't a TElement makes this cast throw InvalidCastException.
            foreach (TElement element in collection)
            {
                array[index] = element;
                index++;
            }
            return array;
        }
    } 
}
