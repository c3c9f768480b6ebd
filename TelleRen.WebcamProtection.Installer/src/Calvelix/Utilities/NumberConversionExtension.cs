/*
 * Conversions to int, with a nullable variant that rejects values outside zero to int.MaxValue.
 */
using System;

namespace Calvelix.Utilities
{
    public static class NumberConversionExtension
    {
        public static int? ToNullablePositiveInt(this long source)
        {
            // With this check Convert never overflows; 3000000000 exceeds 2147483647 and gives
            // null, as does -1.
            if (source < 0 || source > int.MaxValue)
            {
                return null;
            }

            return Convert.ToInt32(source);
        }

        public static int ToInt(this uint source)
        {
            return Convert.ToInt32(source);
        }

        public static int ToInt(this string source)
        {
            return Convert.ToInt32(source);
        }
    }
}
