using System;
using System.Collections;
using System.Collections.Generic;

namespace PRIVARA.Common.Helpers.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// One Random is shared by every call. System.Random must not be used from several threads
        /// at once.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary> Gets a random index value based on the array size. Throws exception if the list is empty or null. </summary>
        public static int GetRandomIndex<T>(this IList<T> list)
        {
            if (list == null || list.Count == 0)
            {
                throw new InvalidOperationException("List is null or empty.");
            }

            // The upper bound is exclusive, so the result lies in 0..Count-1.
            return _random.Next(0, list.Count);
        }

        /// <summary> Returns a instance of an object within the list using a random number. Throws exception if the list is empty or null. </summary>
        public static T GetRandom<T>(this IList<T> list)
        {
            return list[list.GetRandomIndex()];
        }

        /// <summary> Retrieves a valid random index except a particular value.
        /// Combine with an inline check to see if the return value isn't the current index for specific condition checking. </summary>
        public static int GetRandomIndexExcept<T>(this IList<T> list, int exceptValue)
        {
            if (list == null || list.Count == 0)
            {
                throw new InvalidOperationException("List is null or empty.");
            }

            // With one entry and exceptValue 0, the retry loop below could never finish. An
            // out-of-range exceptValue simply never matches.
            if (list.Count == 1 && exceptValue == 0)
            {
                throw new ArgumentException("ExceptValue index is 0 and there is only 1 entry within the list. There should be either more than 1 entry or the except value index cannot be 0.");
            }

            int index;

            // Retries until the pick differs. Expected tries are Count/(Count-1), e.g. 2 for a
            // two-item list.
            do
            {
                index = list.GetRandomIndex();
            } while (index == exceptValue);

            return index;
        }

        /// <summary> Uses the Fisher-Yates algorithm to shuffle a list. </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            // Shuffles in place; lists of 0 or 1 items stay as they are. k is drawn from 0..n-1
            // before n is decremented, so an element may stay put, which keeps every order equally
            // likely.
            int n = list.Count;

            while (n > 1)
            {
                int k = _random.Next(n);
                n--;

                T temp = list[k];
                list[k] = list[n];
                list[n] = temp;
            }
        }
    }
}
