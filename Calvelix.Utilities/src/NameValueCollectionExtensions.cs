/*
 * Reads named values from a NameValueCollection and parses them into numbers, booleans, enums and
 * durations. Numeric parsing uses the invariant culture, so "1.5" reads the same on every machine.
 * A missing key makes Get return null, and each parse then throws.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;

namespace Calvelix.Utilities;

public static class NameValueCollectionExtensions
{
    public static double GetDouble(this NameValueCollection collection, string name)
    {
        return Double.Parse(collection.Get(name), CultureInfo.InvariantCulture);
    }

    public static long GetLong(this NameValueCollection collection, string name)
    {
        return long.Parse(collection.Get(name), CultureInfo.InvariantCulture);
    }

    public static uint GetUInt(this NameValueCollection collection, string name)
    {
        return uint.Parse(collection.Get(name), CultureInfo.InvariantCulture);
    }

    public static bool GetBool(this NameValueCollection collection, string name)
    {
        return bool.Parse(collection.Get(name));
    }

    public static T GetEnum<T>(this NameValueCollection collection, string name)
    {
        // Enum.Parse is case-sensitive here and also accepts numeric strings such as "2".
        return (T)Enum.Parse(typeof(T), collection.Get(name));
    }

    public static TimeSpan GetTimeSpanFromMilliseconds(this NameValueCollection collection, string name)
    {
        // The stored value is taken as milliseconds, so "1500" gives a TimeSpan of 1.5 seconds.
        return TimeSpan.FromMilliseconds(collection.GetDouble(name));
    }
}
