/*
 * Reports whether the bound value equals the converter parameter, and on the way back returns the
 * parameter only when the target reports true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Calvelix.Application.Converters;

internal class ComparisonConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return value?.Equals(parameter);
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return value is true ? parameter : Binding.DoNothing;
	}
}
