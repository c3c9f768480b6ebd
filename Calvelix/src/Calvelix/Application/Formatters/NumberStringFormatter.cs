/*
 * Prints whole numbers with a space after every three digits and no decimals. Text input is parsed
 * with invariant culture, then passed to the long overload.
 */
using System.Globalization;

namespace Calvelix.Application.Formatters;

public static class NumberStringFormatter
{
    public static string Format(string value)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;

        var number = long.Parse(value, NumberStyles.Any, CultureInfo.InvariantCulture);
        return Format(number);
    }

    public static string Format(long value)
    {
        var format = new NumberFormatInfo
        {
            NumberGroupSeparator = " ",
            NumberDecimalDigits = 0,
            NumberGroupSizes = new[] { 3 }
        };
        // Example: 1234567 formats as "1 234 567".
        return value.ToString("n", format);
    }
}
