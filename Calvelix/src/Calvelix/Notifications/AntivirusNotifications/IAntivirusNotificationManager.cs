/*
 * Declares notification display calls: a plain show, auto-closing with the default or a given
 * interval, and a blocked-website notice that takes a URL.
 */
namespace Calvelix.Notifications.AntivirusNotifications;

public interface IAntivirusNotificationManager
{
    Task Show(NotificationModel notificationModel);

    Task ShowWithAutoClose(NotificationModel notificationModel);

    Task ShowWithAutoClose(NotificationModel notificationModel, TimeSpan closeInterval);

    Task ShowWebsiteBlocked(string url);
}
