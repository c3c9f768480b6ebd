using Caliburn.Micro;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;

namespace Calvelix.Common.Notifications.HeaderNotifications;

/// <summary>
/// Shows and hides a header banner by publishing HeaderNotificationChanged, as
/// HeaderNotificationManager does for its own banners.
/// </summary>
public class HeaderNotificationNotifier : IHeaderNotificationNotifier
{
    private readonly IEventAggregator _eventAggregator;

    public HeaderNotificationNotifier(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public Task Show(NotificationType notificationType,
        NotificationDisplay notificationDisplay = NotificationDisplay.Static,
        Action? notificationAction = null,
        string customMessage = "")
    {
        // Show and Hide publish the same message type; subscribers tell them apart by IsActive.
        return _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = true,
            NotificationType = notificationType,
            NotificationDisplay = notificationDisplay,
            ButtonAction = notificationAction,
            CustomMessage = customMessage,
        });
    }

    /// <summary>
    /// The banner to hide is named only by its type; no action or custom message is sent, and the
    /// display is reset to Static.
    /// </summary>
    public Task Hide(NotificationType notificationType)
    {
        return _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = false,
            NotificationType = notificationType,
            NotificationDisplay = NotificationDisplay.Static,
        });
    }
}
