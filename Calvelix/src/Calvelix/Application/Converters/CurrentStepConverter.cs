/*
 * Formats an int step and a non-blank string parameter as a progress label, for example value 2
 * with parameter "5" gives "2/5".
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Application.Resources;

namespace Calvelix.Application.Converters;

public class CurrentStepConverter : IValueConverter
{
	[LocalizableAttribute(false)]
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// The checks run in order: a non-int value, then a non-string parameter, then a blank
		// parameter each throw ArgumentException before any formatting.
		if (value is not int) throw new ArgumentException("CurrentStepConverter value type is not int.");
		if (parameter is not string paramString) throw new ArgumentException("CurrentStepConverter parameter type is not string.");
		if (string.IsNullOrWhiteSpace(paramString)) throw new ArgumentException("CurrentStepConverter parameter is null, empty or consists only of white-space characters.");
		return $"{value}/{paramString}";
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return new NotImplementedException();
	}
}
