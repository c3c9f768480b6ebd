/*
 * Extension helpers over lists and sequences: picking a random element, running async work with a
 * bounded number of concurrent workers, applying an action to each item, wrapping items in an
 * observable collection, and filtering with an async predicate. TryGetRandom checks for an empty
 * list before calling TakeRandom.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace Calvelix.Utilities
{
    public static class ListExtensions
    {
        public static T TakeRandom<T>(this IList<T> itemList)
        {
            var random = new Random();
            // Next(Count) yields an index from 0 to Count - 1, so with Count 3 the result is 0, 1
            // or 2.
            var index = random.Next(itemList.Count);

            return itemList[index];
        }

        /// <summary>
        /// False, with the default value, for an empty list.
        /// </summary>
        public static bool TryGetRandom<T>(this IList<T> itemList, out T item)
        {
            if (itemList.Count == 0)
            {
                item = default;
                return false;
            }

            item = itemList.TakeRandom();
            return true;
        }

        public static Task ForEachAsync<T>(this IEnumerable<T> source, int degreeOfParallelism, Func<T, Task> body)
        {
            async Task AwaitPartition(IEnumerator<T> partition)
            {
                using (partition)
                {
                    while (partition.MoveNext())
                    {
                        await body(partition.Current).ConfigureAwait(false);
                    }
                }
            }

            // The partitioner hands items to degreeOfParallelism partitions that each pull the
            // next item only after the previous body finishes, so with 4 partitions at most 4
            // bodies run at once, and the returned task completes when every partition is drained.
            return Task.WhenAll(
                Partitioner
                .Create(source)
                .GetPartitions(degreeOfParallelism)
                .Select(p => Task.Run(() => AwaitPartition(p))));
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }

        public static async Task<IEnumerable<T>> WhereAsync<T>(this IEnumerable<T> source, Func<T, Task<bool>> predicate)
        {
            // Every predicate starts before any is awaited, and WhenAll returns results in source
            // order, so kept items keep their original order.
            var results = await Task.WhenAll(
                source.Select(async s => (s, predicate: await predicate(s))));

            return results.Where(o => o.predicate).Select(o => o.s);
        }
    }
}
