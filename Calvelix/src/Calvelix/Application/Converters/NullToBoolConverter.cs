/*
 * Turns any binding value into a bool that is true when the value is non-null; it converts one way
 * only.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Calvelix.Application.Converters;

public class NullToBoolConverter : IValueConverter
{
    [Localizable(false)]
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value != null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A bool cannot be turned back into the original object, so reverse conversion is refused.
        throw new NotSupportedException();
    }
}
