/*
 * Compares the bound value with the converter parameter through object.Equals and gives the result
 * as a bool or a Visibility, chosen by the target type. ConvertBack returns the parameter when the
 * target reports true or Visible, so one source property can be set from several controls, each
 * carrying its own parameter.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Calvelix.Application.Converters;

public class EqualsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
    {
        // bool is tested first, so a target typed as object, to which both bool and Visibility are
        // assignable, receives a bool.
        if (targetType.IsAssignableFrom(typeof(bool)))
        {
            return object.Equals(value, parameter);
        }
        else
        {
            if (targetType.IsAssignableFrom(typeof(Visibility)))
            {
                return object.Equals(value, parameter) ? Visibility.Visible : Visibility.Collapsed;
            }

            throw new ArgumentException($"{nameof(EqualsConverter)} targetType NOT 'bool' and NOT 'Visibility', but {targetType}!");
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
    {
        if (value is bool boolValue)
        {
            // Binding.DoNothing leaves the source unchanged when a control is deselected, so the
            // value set by another control is not overwritten.
            if (boolValue == false)
            {
                return Binding.DoNothing;
            }
            
            return parameter;
        }
        else if (value is Visibility visibilityValue)
        {
            if (visibilityValue != Visibility.Visible)
            {
                return Binding.DoNothing;
            }
            
            return parameter;
        }
        else
        {
            throw new ArgumentException($"{nameof(EqualsConverter)}.ConvertBack() got NOT 'bool' and NOT 'Visibility', but {value}!");
        }
    }
}
