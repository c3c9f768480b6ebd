/*
 * Lets a XAML binding turn a plain Action into a command by wrapping it in a RelayCommand that
 * ignores its parameter; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Application.Commands;

namespace Calvelix.Application.Converters;

public class ActionToCommandConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any value that is not an Action, including null, yields null, so the binding gets no
        // command.
        if (value is not Action action)
        {
            return null;
        }

        return new RelayCommand(_ => action());
    }

    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
