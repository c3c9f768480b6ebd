/*
 * Small integer helpers: a positive-or-fallback guard, packing of 1-based numbers into a 64-bit
 * mask, and OR-merging of masks.
 */
using System;
using System.Linq;

namespace Calvelix.Utilities.Extensions;

public static class IntExtensions
{
    public static int GreaterThanZeroOrFallback(
        this int value,
        int fallback
    )
    {
        // Zero and negative values both take the fallback.
        return value <= 0 ? fallback : value;
    }
    
    public static ulong ToBitwiseFlag(
        this int[] values
        )
    {
        ulong bitwiseFlag = 0;

        if (values == null)
            return bitwiseFlag;

        // The range check runs before any bit is set, so a bad value throws without producing a
        // partial mask; a null array gives 0.
        if (values.Any(x => x < 1 || x > 64))
        {
            throw new ArgumentException("The values should be in 1-64 range to be converted to 64-bit bitwise flag");
        }
        
        foreach (var protocol in values)
        {
            // Value n sets bit n-1, so {1, 3, 64} gives 0x8000000000000005, and a duplicate sets
            // the same bit again.
            bitwiseFlag |= 1UL << (protocol - 1);
        }

        return bitwiseFlag;
    }
    
    public static ulong AggregateBitwiseFlags(
        this ulong[] values
    )
    {
        // An empty array yields 0.
        return values.Aggregate(0UL, (current, flag) => current | flag);
    }
}
