/*
 * Value converter for bindings that hides an element when the bound bool is true and shows it when
 * the bool is false. Hidden keeps the element's layout space. It throws InvalidCastException when
 * the target type cannot take a Visibility, or when the value is not a bool, which includes null.
 */
namespace BrivaRia;

using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

public class BoolToVisibilityInvertedConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (!targetType.IsAssignableFrom(typeof(Visibility)))
        {
            throw new InvalidCastException($"{nameof(BoolToVisibilityInvertedConverter)} targetType NOT 'Visibility', but {targetType}!");
        }

        bool boolValue;
        if (value is bool b)
        {
            boolValue = b;
        }
        else
        {
            throw new InvalidCastException($"{nameof(BoolToVisibilityInvertedConverter)} got NOT a 'bool', but {value}!");
        }

        return boolValue ? Visibility.Hidden : Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
