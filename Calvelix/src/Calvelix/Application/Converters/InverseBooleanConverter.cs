/*
 * Negates a bool for a bool target; the reverse direction throws NotImplementedException.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;

namespace Calvelix.Application.Converters;

public class InverseBooleanConverter : IValueConverter
{
	[LocalizableAttribute(false)]
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		// Both the target type and the value are checked, and a mismatch in either throws
		// ArgumentException, as does a null value.
		if (!targetType.IsAssignableFrom(typeof(bool)))
		{
			throw new ArgumentException($"{nameof(InverseBooleanConverter)} targetType NOT 'bool', but {targetType}!");
		}

		return value is bool boolValue ? !boolValue : throw new ArgumentException($"{nameof(InverseBooleanConverter)} got NOT a 'bool', but {value}!");
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		throw new System.NotImplementedException();
	}
}
