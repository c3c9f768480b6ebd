/*
 * Formats a bound TimeSpan, or null, as short time-ago text; any other value passes through
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Application.Formatters;

namespace Calvelix.Application.Converters
{
    public class TimeAgoFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is forwarded as an empty TimeSpan?, leaving its text to the formatter.
            if (value == null || value is TimeSpan)
            {
                return TimeFormatting.FormatTimeAgoShort((TimeSpan?)value);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
