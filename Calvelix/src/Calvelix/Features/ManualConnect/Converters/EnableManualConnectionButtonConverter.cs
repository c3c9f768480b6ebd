/*
 * WPF value converter that decides whether a manual-connection step button is enabled. The bound
 * value is the current step and the converter parameter is the button's index. Both must be boxed
 * ints; a XAML string parameter such as "2" throws ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Calvelix.Features.ManualConnect.Converters
{
    [Localizable(false)]
    public class EnableManualConnectionButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int currentStep))
            {
                throw new ArgumentException($"{nameof(EnableManualConnectionButtonConverter)} got NOT a 'integer', but {value}!");
            }

            if (!(parameter is int buttonIndex))
            {
                throw new ArgumentException($"{nameof(EnableManualConnectionButtonConverter)} got NOT a 'integer', but {parameter}!");
            }

            // Only buttons for earlier steps are enabled. For current step 3, indexes 0 to 2 give
            // true and 3 gives false. Step 0 enables none.
            var previousIndex = currentStep - 1;
            return buttonIndex <= previousIndex;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
