/*
 * Converts a SolidColorBrush into a new, darker brush by scaling its red, green and blue channels
 * by a factor and keeping alpha unchanged. Only the forward direction works.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Calvelix.Controls.Converters
{
    public class DarkenSolidColorBrushConverter : IValueConverter
    {
        private const double DEFAULT_FACTOR = 0.8;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any target type that a Brush can be assigned to, such as Brush or object, passes
            // this check; all others throw.
            if (!targetType.IsAssignableFrom(typeof(Brush)))
                throw new ArgumentException($"{nameof(DarkenSolidColorBrushConverter)} targetType NOT not 'Brush', but {targetType}!");

            if (value is not SolidColorBrush inputBrush)
                throw new ArgumentException($"{nameof(DarkenSolidColorBrushConverter)} got NOT a 'SolidColorBrush', but {value}!");

            // The parameter must be a string, parsed with the invariant culture, so "0.5" works. A
            // boxed double or an unparsable string falls back to 0.8.
            if (parameter == null || !double.TryParse(parameter as string, NumberStyles.Float, CultureInfo.InvariantCulture, out double factor))
                factor = DEFAULT_FACTOR;

            // The byte cast truncates: with factor 0.8, a red of 255 becomes 204.
            return new SolidColorBrush(Color.FromArgb(
                inputBrush.Color.A,
                (byte)(inputBrush.Color.R * factor),
                (byte)(inputBrush.Color.G * factor),
                (byte)(inputBrush.Color.B * factor)
            ));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
