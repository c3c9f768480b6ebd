/*
 * Turns an operator string into a delegate that compares two values with the given comparer.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Utilities.Parsing
{
    public static class StringToComparisonOperation
    {
        public static Func<T, T, bool> Convert<T>(string equalityOperator, IComparer<T> comparer)
        {
            switch (equalityOperator)
            {
                case "<": return (left, right) => comparer.Compare(left, right) < 0;
                case "<=": return (left, right) => comparer.Compare(left, right) <= 0;
                case ">": return (left, right) => comparer.Compare(left, right) > 0;
                case ">=": return (left, right) => comparer.Compare(left, right) >= 0;
                // The empty string means equality; "==", "=", null or any other string reaches the
                // default and throws. For example, "<=" with Comparer<int>.Default gives true for
                // (3, 5).
                case "": return (left, right) => comparer.Compare(left, right) == 0;
                default: throw new ArgumentException("Missing comparison operation");
            }
        }
    }
}
