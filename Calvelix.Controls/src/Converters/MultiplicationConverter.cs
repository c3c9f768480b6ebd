/*
 * Multiplies a numeric binding value by the converter parameter and returns the product truncated
 * to an int. An operand that is neither double nor int counts as 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Calvelix.Controls.Converters
{
    public class MultiplicationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object multiplier, CultureInfo culture)
        {
            try
            {
                // The cast truncates toward zero, so 2.5 times 3 gives 7.5 and returns 7. Any
                // exception returns 0.
                return (int)(ToDouble(value) * ToDouble(multiplier));
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static double ToDouble(object value)
        {
            // A string parameter such as "2" is neither double nor int, so it becomes 0.0 and the
            // product is 0.
            if (value is not (double or int))
                return 0.0;
            var convertedString = System.Convert.ToString(value, CultureInfo.InvariantCulture); // (double)123.45 is "123.45", not "123,45"
            return convertedString == null ? 0.0 : double.Parse(convertedString!, CultureInfo.InvariantCulture);
        }
    }
}
