/*
 * One-way WPF binding converter that formats a positive long latency as milliseconds text, so 42
 * becomes "42 ms".
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Calvelix.Locations.Converters
{
    [Localizable(false)]
    public class LocationLatencyToTextConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Values that are not a long, including null, and zero or negative latencies all yield
            // null, so the binding shows no text.
            if(value is not long latency || latency <= 0)
                return null;

            return $"{latency} ms";
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
