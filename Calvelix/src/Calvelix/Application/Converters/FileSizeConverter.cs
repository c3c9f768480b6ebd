/*
 * Formats a long byte count as text with two decimals and a unit, going no higher than GB; any
 * value that is not a long shows as an empty string.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using Calvelix.Application.Constants;
using Calvelix.Utilities.Resources;
using System.Globalization;

namespace Calvelix.Application.Converters;

public class FileSizeConverter : IValueConverter
{
    static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB" };
    
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
    {
        if (value is not long fileSize)
        {
            return string.Empty;
        }

        return ConvertSize(fileSize);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
    
    private static string ConvertSize(long value)
    {
        // A negative size is formatted from its absolute value, with a leading minus sign added.
        if (value < 0) { return "-" + ConvertSize(-value); }

        int index = 0;
        double len = value;
        // The index < 1 term forces at least one division, so sizes under a kilobyte still show in
        // KB. With a divisor of 1024, 512 gives 0.50 KB and 3145728 gives 3.00 MB, and sizes
        // beyond GB stay in GB with a larger number.
        while (len >= Bytes.InKilobyte && index < SizeSuffixes.Length - 1 || index < 1)
        {
            len /= Bytes.InKilobyte;
            index++;
        }

        return string.Format(CultureInfo.InvariantCulture, $"{len:f2} {SizeSuffixes[index]}", Array.Empty<object>());
    }
}
