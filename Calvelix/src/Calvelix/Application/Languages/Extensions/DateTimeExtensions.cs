/*
 * Formats a DateTime with the standard "f" pattern (long date plus short time) in the given
 * culture.
 */
using System;
using System.Globalization;

namespace Calvelix.Application.Languages.Extensions
{
    public static class DateTimeExtensions
    {
        public static string ToFullDateShortString(this DateTime time, CultureInfo culture)
        {
            return time.ToString("f", culture);
        }
    }
}
