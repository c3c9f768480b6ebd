using System;

namespace Calvelix.Update.Internals.Utility
{
    internal static class StringExtensions
    {
        /// <summary>
        /// The comparison is ordinal and culture-independent, and null equals only null.
        /// </summary>
        public static bool EqualsIgnoringCase(this string value, string other) =>
            string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }
}
