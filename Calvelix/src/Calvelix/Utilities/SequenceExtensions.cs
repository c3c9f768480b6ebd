using System;
using System.Collections.Generic;

namespace Calvelix.Utilities;

/// <summary>
/// Steps through an ordered list from a current item, and cuts strings to a maximum length.
/// </summary>
public static class SequenceExtensions
{
    /// <summary>
    /// The first item after current that matches (any item when no predicate is given); a current
    /// item that is null or not in the list starts the search at the beginning. Null when none follows.
    /// </summary>
    public static T? NextOf<T>(this IList<T> items, T? current, Func<T, bool>? predicate = null) where T : class
    {
        var start = current is null ? 0 : items.IndexOf(current) + 1;
        for (var i = start; i < items.Count; i++)
        {
            if (predicate is null || predicate(items[i]))
            {
                return items[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The item before current; null for the first item, or when current is null or not in the list.
    /// </summary>
    public static T? PreviousOf<T>(this IList<T> items, T? current) where T : class
    {
        var index = current is null ? -1 : items.IndexOf(current);
        return index > 0 ? items[index - 1] : null;
    }

    public static string Truncate(this string value, int maxLength) =>
        value is null || value.Length <= maxLength ? value : value.Substring(0, maxLength);
}
