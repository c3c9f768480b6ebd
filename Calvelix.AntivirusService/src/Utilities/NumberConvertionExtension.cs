/*
 * Narrows a long to int only when it lies in 0..int.MaxValue, otherwise null.
 */
using System;

namespace Calvelix.Utilities
{
    public static class NumberConvertionExtension
    {
        public static int? ToNullablePositiveInt(this long source) =>
            source >= 0 && source <= int.MaxValue ? Convert.ToInt32(source) : null;
    }
}
