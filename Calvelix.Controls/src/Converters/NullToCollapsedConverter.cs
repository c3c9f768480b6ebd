/*
 * Shows an element when the bound value is non-null and collapses it when null. Empty strings and
 * empty collections stay Visible. Target types that cannot hold a Visibility throw.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Calvelix.Controls.Converters
{
    public class NullToCollapsedConverter : IValueConverter
    {
        [Localizable(false)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!targetType.IsAssignableFrom(typeof(Visibility)))
                throw new ArgumentException($"{nameof(NullToCollapsedConverter)} targetType NOT 'Visibility', but {targetType}!");

            // Only a true null collapses; "" or an empty list counts as present.
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
