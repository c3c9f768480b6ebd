/*
 * Picks the illustration shown for a product that is not available, creating a new icon control on
 * each conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Common.ProductAvailability.Models;
using Calvelix.Controls.DesignSystem.Illustrations.GeneralIcons;
using Calvelix.Controls.DesignSystem.Illustrations.ProductIcons;

namespace Calvelix.Common.ProductAvailability.Converters
{
    public class ProductNotAvailableIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                // Stop shares its branch with default, so null or any unknown value also yields
                // the Stop icon, and only WindowsApp gets the other one.
                case ProductNotAvailableIconType.Stop:
                default:
                    return new Stop();
                case ProductNotAvailableIconType.WindowsApp:
                    return new WindowsApp();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
