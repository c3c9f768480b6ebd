/*
 * Converts a bool into a Visibility the opposite way round, so true hides the element and false
 * shows it; the conversion only works from source to target, as ConvertBack throws.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Calvelix.Application.Converters;

public class BoolToVisibilityInvertedConverter : IValueConverter
{
	[LocalizableAttribute(false)]
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		if (!targetType.IsAssignableFrom(typeof(Visibility)))
		{
			throw new InvalidCastException($"{nameof(BoolToVisibilityInvertedConverter)} targetType NOT 'Visibility', but {targetType}!");
		}

		// true maps to Collapsed, which also frees the element's layout space; a null or non-bool
		// value throws InvalidCastException.
		return value is bool boolValue ? boolValue ? Visibility.Collapsed : Visibility.Visible : throw new InvalidCastException($"{nameof(BoolToVisibilityInvertedConverter)} got NOT a 'bool', but {value}!");
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		throw new System.NotImplementedException();
	}
}
