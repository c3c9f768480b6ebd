/*
 * Shows an element only when the bound reminder state equals the state given as the converter
 * parameter, so several elements can bind the same state and each appear for a single value.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Calvelix.Domain.Notifications;

namespace Calvelix.Application.Converters
{
    public class ReminderToConnectVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If either the value or the parameter is not a ReminderToConnectState, including
            // null, the element is collapsed.
            if (!(value is ReminderToConnectState currentState &&
                  parameter is ReminderToConnectState state))
            {
                return Visibility.Collapsed;
            }

            return currentState == state ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
