/*
 * Turns an operator string into a two-argument predicate built on the given comparer.
 */
namespace Calvelix.Utilities.Parsing;

public static class StringToComparisonOperation
{
    /// <summary>
    /// Each predicate reads with the second argument on the left: for "&gt;", (1, 2) gives true
    /// because Compare(1, 2) &lt; 0. The empty string means equality, and any other text, including
    /// "=", throws.
    /// </summary>
    public static Func<T, T, bool> Convert<T>(string equalityOperator, IComparer<T> comparer) =>
        equalityOperator switch
        {
            ">" => (value, compareToValue) => comparer.Compare(value, compareToValue) < 0,
            ">=" => (value, compareToValue) => comparer.Compare(value, compareToValue) <= 0,
            "<" => (value, compareToValue) => comparer.Compare(value, compareToValue) > 0,
            "<=" => (value, compareToValue) => comparer.Compare(value, compareToValue) >= 0,
            "" => (value, compareToValue) => comparer.Compare(value, compareToValue) == 0,
            _ => throw new ArgumentException("Failed to convert equality operator to function.")
        };
}
