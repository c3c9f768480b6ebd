/*
 * RemoveAll deletes every entry for which the predicate on key and value returns true.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Utilities
{
    public static class DictionaryExtensions
    {
        public static void RemoveAll<K, V>(this IDictionary<K, V> dict, System.Func<K, V, bool> match)
        {
            // Matching keys are copied to an array first, because removing from a Dictionary while
            // enumerating it throws.
            foreach (var key in (from pair in dict where match(pair.Key, pair.Value) select pair.Key).ToArray())
            {
                dict.Remove(key);
            }
        }
    }
}
