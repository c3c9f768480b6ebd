/*
 * One-way binding converter that returns false when the bound value equals a boxed int 0 and true
 * otherwise; ConvertBack throws NotImplementedException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;

namespace Calvelix.Controls.Converters
{
    public class ZeroToInvertedBoolConverter : IValueConverter
    {
        [SuppressMessage("Refactoring", "UXAI001:Use correct error type with proper message", Justification = "")]
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // The target must accept a bool, such as bool or object; any other target throws
            // ArgumentException.
            if (!targetType.IsAssignableFrom(typeof(bool)))
            {
                throw new ArgumentException($"{nameof(ZeroToInvertedBoolConverter)} targetType NOT 'bool', but {targetType}!");
            }

            // Equals compares against a boxed Int32, so 0 gives false, but 3, null, 0L or 0.0 give
            // true.
            return !Equals(value, 0);
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
