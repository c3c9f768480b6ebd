/*
 * WPF binding converter that turns an antivirus icon type into an icon element to display, and
 * throws on any other value or target type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Calvelix.Controls.DesignSystem.Icons.InformationIcons;
using Calvelix.Controls.Misc.InfoIcons;
using Calvelix.Notifications.AntivirusNotifications;

namespace Calvelix.Application.Converters
{
    public class AntivirusTypeToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // IsAssignableFrom(typeof(object)) holds only for object itself, so binding this
            // converter to a typed property throws instead of returning an element.
            if (!targetType.IsAssignableFrom(typeof(object)))
            {
                throw new ApplicationException($"{nameof(AntivirusTypeToIconConverter)} " +
                                               $"targetType NOT not 'object', but {targetType}!");
            }

            if (!(value is AntivirusIconType))
            {
                throw new ApplicationException($"{nameof(AntivirusTypeToIconConverter)} " +
                                               $"got NOT a '{nameof(AntivirusIconType)}', but {value}!");
            }

            // None yields null so nothing is shown; an enum value not listed here is shown as its
            // name in a TextBlock.
            return value switch
            {
                AntivirusIconType.None => null,
                AntivirusIconType.Info => new Info(),
                AntivirusIconType.Alert => new Warning(),
                AntivirusIconType.Safe => new SuccessIcon(),
                _ => new TextBlock { Text = value.ToString() }
            };
        }

        /// <summary>
        /// One-way only: converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
