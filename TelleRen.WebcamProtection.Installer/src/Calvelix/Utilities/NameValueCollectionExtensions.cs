using System;
using System.Collections.Specialized;

namespace Calvelix.Utilities
{
    /// <summary>
    /// Contains helper methods for <c>NameValueCollection</c>.
    /// </summary>
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// Gets a <c>Double</c> value.
        /// </summary>
        /// <param name="collection">A collection.</param>
        /// <param name="name">Name of a value being requested.</param>
        /// <returns>Double that was returned.</returns>
        public static double GetDouble(this NameValueCollection collection, string name)
        {
            // Get returns null for a missing name and comma-joins repeated values; either usually
            // makes Parse throw.
            string value = collection.Get(name);
            // Parsing follows the current culture, so "1.5" may fail or be misread where comma is
            // the decimal separator.
            return double.Parse(value);
        }

        /// <summary>
        /// Gets a <c>Int64</c> value.
        /// </summary>
        /// <param name="collection">A collection.</param>
        /// <param name="name">Name of a value being requested.</param>
        /// <returns>Int64 that was returned.</returns>
        public static long GetLong(this NameValueCollection collection, string name)
        {
            string value = collection.Get(name);
            return long.Parse(value);
        }

        /// <summary>
        /// Gets a <c>UInt32</c> value.
        /// </summary>
        /// <param name="collection">A collection.</param>
        /// <param name="name">Name of a value being requested.</param>
        /// <returns>UInt32 that was returned.</returns>
        public static uint GetUInt(this NameValueCollection collection, string name)
        {
            string value = collection.Get(name);
            // Negative text or values above 4294967295 throw OverflowException.
            return uint.Parse(value);
        }

        /// <summary>
        /// Gets a <c>Boolean</c> value.
        /// </summary>
        /// <param name="collection">A collection.</param>
        /// <param name="name">Name of a value being requested.</param>
        /// <returns>Boolean value that was returned.</returns>
        public static bool GetBool(this NameValueCollection collection, string name)
        {
            string value = collection.Get(name);
            // Only "true" or "false" are accepted, in any case; "1" or "yes" throw
            // FormatException.
            return bool.Parse(value);
        }

        public static T GetEnum<T>(this NameValueCollection collection, string name)
        {
            var value = collection.Get(name);
            // Names match case-sensitively, and a numeric string is accepted even without a
            // matching member. A non-enum T throws ArgumentException.
            return (T)Enum.Parse(typeof(T), value);
        }

        public static TimeSpan GetTimeSpanFromMilliseconds(this NameValueCollection collection, string name)
        {
            // The stored number is milliseconds, so "1500" gives 1.5 seconds.
            var doubleValue = GetDouble(collection, name);
            return TimeSpan.FromMilliseconds(doubleValue);
        }
    }
}
