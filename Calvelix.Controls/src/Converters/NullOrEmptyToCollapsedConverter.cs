/*
 * Collapses an element when the bound value is null, a blank string, or an empty collection or
 * sequence, and shows it otherwise. Only one-way conversion is supported.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Calvelix.Controls.Converters
{
    public class NullOrEmptyToCollapsedConverter : IValueConverter
    {
        [Localizable(false)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!targetType.IsAssignableFrom(typeof(Visibility)))
                throw new ArgumentException($"{nameof(NullOrEmptyToCollapsedConverter)} targetType NOT 'Visibility', but {targetType}!");

            return IsEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static bool IsEmpty(object? value)
        {
            // String is matched before IEnumerable, so "  " counts as empty by whitespace rather
            // than by character count. ICollection answers through Count without enumerating.
            // Other sequences are enumerated up to their first item. Any other object, including
            // the number 0, gives Visible.
            return value switch
            {
                null                        => true,
                string str                  => string.IsNullOrWhiteSpace(str),
                ICollection coll            => coll.Count == 0,
                IEnumerable enumerable      => !enumerable.Cast<object>().Any(),
                _                           => false
            };
        }
    }
}
