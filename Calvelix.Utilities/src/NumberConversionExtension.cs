/*
 * Converts longs, uints and strings to int, returning null when a long is out of range.
 */
using System;
using System.Globalization;

namespace Calvelix.Utilities;

public static class NumberConversionExtension
{
    public static int? ToNullablePositiveInt(this long source) {
        // Zero counts as positive and gives 0, and this check keeps Convert.ToInt32 from
        // overflowing.
        if(source < 0 || source > int.MaxValue) {
            return null;
        }
        
        return Convert.ToInt32(source);
    }

    public static int ToInt(this uint source) {
        // Values above int.MaxValue throw OverflowException.
        return Convert.ToInt32(source, CultureInfo.InvariantCulture);
    }

    public static int ToInt(this string source) {
        return Convert.ToInt32(source, CultureInfo.InvariantCulture);
    }
    
}
