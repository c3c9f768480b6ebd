/*
 * Applies a function to a nullable struct's value, while a null input stays null.
 */
using System;

namespace Calvelix.Utilities;

public static class NullableExtensions
{
    public static TNew? Map<T, TNew>(this T? nullable, Func<T, TNew> map) where T : struct where TNew : struct {
        return nullable.HasValue ? map(nullable.Value) : null;
    }
}
