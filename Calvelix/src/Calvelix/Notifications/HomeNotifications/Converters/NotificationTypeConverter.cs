/*
 * Maps a notification severity to the in-app display style: a Warning severity becomes a red dot
 * and every other value, including null, becomes a plain in-app notification.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Controls.DesignSystem.Notifications;
using Calvelix.Notifications.HomeNotifications.Types;

namespace Calvelix.Notifications.HomeNotifications.Converters;

public class NotificationTypeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Matching on the boxed enum means a non-NotificationSeverity value also yields InApp
        // rather than failing.
        return value is NotificationSeverity.Warning ? InAppNotificationType.RedDot : InAppNotificationType.InApp;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The binding is one-way only.
        throw new NotSupportedException();
    }
}
