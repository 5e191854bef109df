using System;
using System.Collections.Generic;

namespace Telbebex.Hotel.Core.Helpers.EqualityComparers
{
    /// <summary>
    /// Sequence operators that .NET Framework lacks.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns the elements whose key has not been seen before, in their order; for each key the
        /// first element is kept.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (keySelector == null)
                throw new ArgumentNullException(nameof(keySelector));

            return DistinctByIterator(source, keySelector);
        }

        private static IEnumerable<TSource> DistinctByIterator<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                    yield return element;
            }
        }
    }
}
