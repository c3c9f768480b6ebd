/*
 * Turns exit-location state transitions into three header notifications: a timed multi-hop
 * recovered message, a static exit-location-down message and a static chosen-location-unavailable
 * message. Each handled transition publishes all three, with at most one marked active, so showing
 * one hides the other two. Transitions that match no case publish nothing. Each static message
 * carries a button that republishes the same type as inactive, which dismisses it.
 */
using Caliburn.Micro;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.Locations;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Types;

namespace Calvelix.Notifications.HomeNotifications.Notifiers;

public class ExitLocationStateChangeHeaderNotifier : IHandle<ExitLocationStateChanged>
{
    private readonly IEventAggregator _eventAggregator;

    public ExitLocationStateChangeHeaderNotifier(
        IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public Task HandleAsync(ExitLocationStateChanged message, CancellationToken cancellationToken)
    {
        switch (message.State)
        {
            // Recovery is shown only when reaching ConnectedToExit from ConnectingToExit or
            // NotConnected; other previous states fall through with nothing published.
            case MultiHopState.ConnectedToExit
                when message.PreviousState == MultiHopState.ConnectingToExit || message.PreviousState == MultiHopState.NotConnected:
                HandleHeaderNotification(isActive: true);
                break;
            // Checked before the Location case, so a MultiHopLocation always takes this branch.
            case MultiHopState.ConnectingToExit when message.Location is MultiHopLocation:
                HandleHeaderNotification(isMultiHopDisconnectedActive: true);
                break;
            case MultiHopState.ConnectingToExit when message.Location is Location:
                HandleHeaderNotification(isStaticServerDisconnectedActive: true);
                break;
            // Dropping to NotConnected from any other state reports the exit location as down.
            case MultiHopState.NotConnected when message.PreviousState != MultiHopState.NotConnected:
                HandleHeaderNotification(isMultiHopDisconnectedActive: true);
                break;
            // Staying NotConnected publishes all three as inactive, clearing any visible one.
            case MultiHopState.NotConnected when message.PreviousState == MultiHopState.NotConnected:
                HandleHeaderNotification();
                break;
        }

        // Returns synchronously; the publishes below are not awaited, so the handler completes
        // without waiting for delivery on the UI thread.
        return Task.CompletedTask;
    }

    private void HandleHeaderNotification(
        bool isActive = false,
        bool isMultiHopDisconnectedActive = false,
        bool isStaticServerDisconnectedActive = false)
    {
        _ = _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = isActive,
            NotificationType = NotificationType.MultiHopConnectionIsRecovered,
            NotificationDisplay = NotificationDisplay.Timeout,
        });

        _ = _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = isMultiHopDisconnectedActive,
            NotificationType = NotificationType.ExitLocationIsDown,
            NotificationDisplay = NotificationDisplay.Static,
            ButtonAction = () =>
            {
                _ = _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
                {
                    IsActive = false,
                    NotificationType = NotificationType.ExitLocationIsDown,
                    NotificationDisplay = NotificationDisplay.Static,
                });
            }
        });
        _ = _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = isStaticServerDisconnectedActive,
            NotificationType = NotificationType.ChosenLocationIsUnavailable,
            NotificationDisplay = NotificationDisplay.Static,
            ButtonAction = () =>
            {
                _ = _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
                {
                    IsActive = false,
                    NotificationType = NotificationType.ChosenLocationIsUnavailable,
                    NotificationDisplay = NotificationDisplay.Static,
                });
            }
        });
    }
}
