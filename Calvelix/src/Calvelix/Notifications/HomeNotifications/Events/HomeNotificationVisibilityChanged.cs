/*
 * Event carrying whether any home notifications are present to display.
 */
namespace Calvelix.Notifications.HomeNotifications.Events;

public sealed class HomeNotificationVisibilityChanged
{
    public HomeNotificationVisibilityChanged(bool anyNotifications)
    {
        AnyNotifications = anyNotifications;
    }

    public bool AnyNotifications { get; }
}
