/*
 * Picks one of two styles from a bound value. True gives NewStyle. False, null or any non-boolean
 * value gives OldStyle.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Calvelix.Controls.Converters
{
    public class OldNewDesignStyleConverter : IValueConverter
    {
        public Style NewStyle { get; set; }
        public Style OldStyle { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
            {
                return b == false ? OldStyle : NewStyle;
            }

            return OldStyle;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only, so any binding that writes back through this converter
            // throws here.
            throw new NotSupportedException();
        }
    }
}
