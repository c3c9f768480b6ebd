/*
 * WPF value converter that marks a tab as selected. The bound value is the current step and the
 * converter parameter is the tab's index. Both must be boxed ints, otherwise ArgumentException is
 * thrown.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Calvelix.Features.ManualConnect.Converters
{
    [Localizable(false)]
    public class ManualConnectionSelectedTabConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int currentStep))
            {
                throw new ArgumentException($"{nameof(ManualConnectionSelectedTabConverter)} got NOT a 'integer', but {value}!");
            }

            if (!(parameter is int buttonIndex))
            {
                throw new ArgumentException($"{nameof(ManualConnectionSelectedTabConverter)} got NOT a 'integer', but {parameter}!");
            }

            // Exact match only: step 2 selects index 2 alone, unlike the enable converter's
            // earlier-steps rule.
            return buttonIndex == currentStep;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
