/*
 * LINQ-style helpers: SumTime adds up TimeSpans, and ToDictionary builds a dictionary by mapping
 * each item to a key and value pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Utilities
{
    public static class EnumerableExtensions
    {
        public static TimeSpan SumTime<T>(this IEnumerable<T> collection, Func<T, TimeSpan> timeSelector)
        {
            return collection.Select(timeSelector).SumTime();
        }

        public static TimeSpan SumTime(this IEnumerable<TimeSpan> collection)
        {
            // DefaultIfEmpty turns an empty sequence into one TimeSpan.Zero, so the sum is zero
            // instead of Aggregate throwing; [1s, 2s] sums to 3s.
            return collection.DefaultIfEmpty().Aggregate((next, total) => next + total);
        }

        public static Dictionary<TKey, TValue> ToDictionary<T, TKey, TValue>(
            this IEnumerable<T> list,
            Func<T, KeyValuePair<TKey, TValue>> map)
        {
            var dictionary = new Dictionary<TKey, TValue>();
            foreach (var item in list)
            {
                var mapped = map(item);
                // The indexer overwrites duplicates, so a repeated key keeps the last item's value
                // instead of throwing as LINQ's ToDictionary does.
                dictionary[mapped.Key] = mapped.Value;
            }

            return dictionary;
        }
    }
}
