/*
 * Passes a bool through unchanged, or negated when the Inverse property is set.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Calvelix.Application.Converters;

public class InvertBoolConverter : IValueConverter
{
	public bool Inverse { get; set; }

	public object Convert(object value, Type targetType, object parameter, CultureInfo? culture)
	{
		// This cast throws on a null or non-bool value.
		var result = (bool) value;
		
		if(Inverse)
		{
			result = !result;
		}
		
		return result;
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo? culture)
	{
		if(!((bool) value))
		{
			return null;
		}
		
		return !Inverse;
	}
}
