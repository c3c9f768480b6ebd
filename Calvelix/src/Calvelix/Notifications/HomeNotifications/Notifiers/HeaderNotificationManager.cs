/*
 * Maps application events (update needed, startup, restricted mode or blocked ports, server
 * incidents and subscription checks) to static header notifications published on the UI thread.
 * Each handler passes a computed active flag, so the same call both shows and hides a
 * notification. Update, subscription and trial notifications get a button that publishes a message
 * opening the update modal or the order page.
 */
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Subscriptions.Events;
using Calvelix.Domain.Updates.Events;
using Calvelix.Notifications.HomeNotifications.Events;
using Calvelix.Notifications.HomeNotifications.Messages;
using Calvelix.Notifications.HomeNotifications.Types;
using Calvelix.Application.ServerIncident.Events;
using Calvelix.Payment.Messages;

namespace Calvelix.Notifications.HomeNotifications.Notifiers;

public class HeaderNotificationManager : IHandle<ApplicationUpdateNeeded>,
    IHandle<AppStarting>,
    IHandle<SubscriptionChecked>,
    IHandle<IsRestrictedOrAreAllPortsBlockedChanged>,
    IHandle<ServerIncidentStatusChanged>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IRestrictedModeState _restrictedModeState;

    public HeaderNotificationManager(
        IRestrictedModeState restrictedModeState,
        IEventAggregator eventAggregator)
    {
        _restrictedModeState = restrictedModeState;
        _eventAggregator = eventAggregator;
    }

    public async Task HandleAsync(ApplicationUpdateNeeded message, CancellationToken cancellationToken)
    {
        await PublishHeaderNotification(
            true,
            NotificationType.UpdateNeeded
        );
    }

    /// <summary>
    /// At startup the restriction banner is active when restricted mode is on or all default VPN
    /// ports are blocked; otherwise it is published inactive.
    /// </summary>
    public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
    {
        await PublishHeaderNotification(
            _restrictedModeState.IsRestricted || _restrictedModeState.AreAllDefaultVpnPortsBlocked,
            NotificationType.RestrictionModeOn
        );
    }

    public async Task HandleAsync(IsRestrictedOrAreAllPortsBlockedChanged message, CancellationToken cancellationToken)
    {
        await PublishHeaderNotification(
            message.IsRestrictedOrAreAllPortsBlocked,
            NotificationType.RestrictionModeOn
        );
    }

    /// <summary>
    /// The incident banner is always hidden first, then reshown with the new text; a null or empty
    /// status message leaves it hidden.
    /// </summary>
    public async Task HandleAsync(ServerIncidentStatusChanged message, CancellationToken cancellationToken)
    {
        await PublishHeaderNotification(false, NotificationType.ServerIncident);
        if (!string.IsNullOrEmpty(message.StatusMessage))
        {
            await PublishHeaderNotification(true, NotificationType.ServerIncident, customMessage: message.StatusMessage);
        }
    }

    /// <summary>
    /// Present and expired shows SubscriptionExpired and hides TrialExpired; absent shows
    /// TrialExpired and hides SubscriptionExpired; present and not expired hides both.
    /// </summary>
    public async Task HandleAsync(SubscriptionChecked message, CancellationToken cancellationToken)
    {
        var subscription = message.Subscription;

        await PublishHeaderNotification(
            subscription.HasValue && subscription.Value.IsExpired,
            NotificationType.SubscriptionExpired
        );

        await PublishHeaderNotification(
            !subscription.HasValue,
            NotificationType.TrialExpired
        );
    }

    /// <summary>
    /// Callers here rely on the defaults: Static display and an empty custom message unless the
    /// incident text is passed.
    /// </summary>
    private async Task PublishHeaderNotification(
        bool isActive,
        NotificationType notificationType,
        NotificationDisplay notificationDisplay = NotificationDisplay.Static,
        string customMessage = ""
    )
    {
        await _eventAggregator.PublishOnUIThreadAsync(new HeaderNotificationChanged
        {
            IsActive = isActive,
            NotificationType = notificationType,
            NotificationDisplay = notificationDisplay,
            ButtonAction = MapNotificationButtonAction(notificationType),
            CustomMessage = customMessage,
        });
    }

    /// <summary>
    /// Types other than trial, subscription and update get no button action. The async lambdas
    /// become an Action, so invoking the button does not wait for the publish to finish.
    /// </summary>
    private Action? MapNotificationButtonAction(NotificationType notificationType)
    {
        return notificationType switch
        {
            NotificationType.TrialExpired or NotificationType.SubscriptionExpired => async () => await ShowSignUp(),
            NotificationType.UpdateNeeded => async () => await ShowAppUpdate(),
            _ => null
        };
    }

    private async Task ShowAppUpdate()
    {
        await _eventAggregator.PublishOnUIThreadAsync(new ShowUpdateModalMessage());
    }

    private async Task ShowSignUp()
    {
        await _eventAggregator.PublishOnUIThreadAsync(new ShowOrderPageMessage(false));
    }
}
