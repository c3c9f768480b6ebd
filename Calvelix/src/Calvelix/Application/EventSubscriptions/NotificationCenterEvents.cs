/*
 * Forwards notification-list changes from the notification center service to the event aggregator,
 * wrapping each list in an InAppNotificationsChanged message published on the UI thread. Nothing
 * is forwarded until SubscribeToEvents attaches the handler.
 */
using Caliburn.Micro;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.NotificationCenter.Events;

namespace Calvelix.Application.EventSubscriptions;

public class NotificationCenterEvents
{
    private readonly IEventAggregator _eventAggregator;
    private readonly INotificationCenterService _service;

    public NotificationCenterEvents(IEventAggregator eventAggregator, INotificationCenterService service)
    {
        _eventAggregator = eventAggregator;
        _service = service;
    }

    public void SubscribeToEvents()
    {
        _service.NotificationsChanged += async (_, inAppNotifications) =>
        {
            await _eventAggregator.PublishOnUIThreadAsync(new InAppNotificationsChanged(inAppNotifications));
        };
    }
}
