/*
 * Provides time-span helpers that replace a zero or negative duration with a fallback. They also
 * convert total seconds to int or uint, clamping at each type's bounds instead of overflowing.
 */
using System;

namespace Calvelix.Utilities.Extensions;

public static class TimeSpanExtensions
{
    public static TimeSpan GreaterThanZeroOrFallback(this TimeSpan value, TimeSpan fallback)
    {
        return value <= TimeSpan.Zero ? fallback : value;
    }
    
    public static int ToSafeIntSeconds(this TimeSpan timeSpan)
    {
        // Fractions truncate toward zero: 90.7 s gives 90 and -1.5 s gives -1, while 3e9 s clamps
        // to int.MaxValue.
        return timeSpan.TotalSeconds switch
        {
            > int.MaxValue => int.MaxValue,
            < int.MinValue => int.MinValue,
            _ => (int)timeSpan.TotalSeconds
        };
    }

    public static uint ToSafeUintSeconds(this TimeSpan timeSpan)
    {
        // Any negative value, even -0.5 s, gives 0, and 5e9 s clamps to uint.MaxValue.
        return timeSpan.TotalSeconds switch
        {
            > uint.MaxValue => uint.MaxValue,
            < 0 => 0,
            _ => (uint)timeSpan.TotalSeconds
        };
    }
}
