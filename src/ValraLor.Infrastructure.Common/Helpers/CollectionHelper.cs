/*
 * Extension helpers over sequences: an emptiness test that avoids a full enumeration, an AddRange
 * that accepts null items, ForEach over any IEnumerable<T>, and a key-based Distinct that keeps
 * first occurrences. The argument checks run at the call, while Distinct's filtering is deferred
 * to a separate iterator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValraLor.Infrastructure.Common.Helpers
{
    public static class CollectionHelper
    {
        /// <summary>
        /// True when the sequence (a string, an array, a dictionary ...) is null or has no element.
        /// </summary>
        public static bool IsNullOrEmpty(this IEnumerable collection)
        {
            if (collection == null)
            {
                return true;
            }

            // An ICollection, such as an array, a list or a dictionary, answers from Count without
            // enumerating.
            var asCollection = collection as ICollection;
            if (asCollection != null)
            {
                return asCollection.Count == 0;
            }

            // A string is not an ICollection, so its length is checked here before falling back to
            // enumeration.
            var asString = collection as string;
            if (asString != null)
            {
                return asString.Length == 0;
            }

            // Any other sequence is asked for at most one element, and its enumerator is disposed
            // even when MoveNext throws.
            var enumerator = collection.GetEnumerator();
            try
            {
                return !enumerator.MoveNext();
            }
            finally
            {
                var disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // A null items adds nothing, whereas a null collection throws.
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// The items whose key is seen for the first time, in their original order.
        /// </summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (keySelector == null)
            {
                throw new ArgumentNullException("keySelector");
            }

            // The separate iterator makes null arguments throw at the call, because code in an
            // iterator method would run only at the first enumeration.
            return DistinctIterator(items, keySelector);
        }

        private static IEnumerable<T> DistinctIterator<T, TKey>(IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in items)
            {
                // HashSet.Add returns false for a key already seen, using default equality; for
                // keys 1, 2, 1, 3 the first, second and fourth items are yielded.
                if (seen.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }
    }
}
