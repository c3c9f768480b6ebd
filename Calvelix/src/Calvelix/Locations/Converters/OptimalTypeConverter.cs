/*
 * One-way WPF binding converter that maps the domain OptimalLocationType onto the design-system
 * OptimalType used by location items.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Controls.DesignSystem.LocationItems;
using Calvelix.Domain.Locations;

namespace Calvelix.Locations.Converters
{
    public class OptimalTypeConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Standard maps to OptimalType.Standard; None, Dedicated, undefined enum values,
            // null and input of any other type all produce Off.
            if(value is not OptimalLocationType type)
                return OptimalType.Off;

            return type switch
            {
                OptimalLocationType.None => OptimalType.Off,
                OptimalLocationType.Standard => OptimalType.Standard,
                OptimalLocationType.Dedicated => OptimalType.Off,
                _ => OptimalType.Off
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
