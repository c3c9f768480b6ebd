/*
 * Adds a lazy DistinctBy that keeps the first item for each key, in source order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.Domain.Common.Extensions
{
	public static class LinqExtensions
	{
		public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			var seenKeys = new HashSet<TKey>();
			// HashSet.Add returns false for a repeated key, so keys 1,2,1 yield the first two
			// items. Each enumeration starts with a new set.
			foreach (var item in source.Where(element => seenKeys.Add(keySelector(element))))
			{
				yield return item;
			}
		}
	}
}
