/*
 * Tracks whether the antivirus subscription is expired and publishes activation or deactivation
 * events when that state flips. ServiceStarted records the initial state and announces activation
 * if the subscription is active; an expired subscription at startup publishes nothing.
 * Check-interval and expiration-date-changed events both re-validate. Each re-validation compares
 * the result against the remembered state, so repeated checks with the same outcome publish
 * nothing. Deactivation is reported as Expired when a date is stored and as Removed when none is.
 */
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Subscription.ProcessManagers;

public class AntivirusSubscriptionExpirationHandler :
    IHandle<AntivirusSubscriptionCheckIntervalPassed>,
    IHandle<ServiceStarted>,
    IHandle<AntivirusSubscriptionExpirationDateChanged>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IAntivirusSubscriptionExpirationInfoProvider _subscriptionExpirationInfoProvider;
    /// <summary>
    /// Last known expired state. It starts false, so before ServiceStarted has run, a first check
    /// that finds the subscription expired counts as a change and publishes deactivation.
    /// </summary>
    private bool _wasExpired;

    public AntivirusSubscriptionExpirationHandler(
        IEventAggregator eventAggregator,
        IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider)
    {
        _eventAggregator = eventAggregator;
        _subscriptionExpirationInfoProvider = subscriptionExpirationInfoProvider;

        // Registers for the three handled events as soon as the handler is built.
        eventAggregator.Subscribe(this);
    }

    public async Task HandleAsync(
        AntivirusSubscriptionCheckIntervalPassed message,
        CancellationToken cancellationToken)
    {
        await ValidateSubscription();
    }

    public async Task HandleAsync(AntivirusSubscriptionExpirationDateChanged message, CancellationToken cancellationToken)
    {
        await ValidateSubscription();
    }

    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        await Initialize();
    }

    private async Task Initialize()
    {
        var isExpired = await IsSubscriptionExpired();
        UpdateIsExpired(isExpired);

        if (isExpired)
        {
            return;
        }

        await NotifySubscriptionActivated();
    }

    private async Task ValidateSubscription()
    {
        var isExpired = await _subscriptionExpirationInfoProvider.IsExpired();

        var isChanged = UpdateIsExpired(isExpired);
        if (!isChanged)
        {
            return;
        }

        if (isExpired)
        {
            var expirationDate = await _subscriptionExpirationInfoProvider.GetExpirationDate();
            // The provider in this document treats a missing date as expired, so a null date here
            // means the subscription was removed rather than run out.
            if (expirationDate is { } date)
            {
                await NotifySubscriptionExpired(date);
            }
            else
            {
                await NotifySubscriptionRemoved();
            }

            return;
        }

        await NotifySubscriptionActivated();
    }

    /// <summary>
    /// Stores the new state and reports whether it differed. With _wasExpired false, passing true
    /// returns true; a second call with true then returns false.
    /// </summary>
    private bool UpdateIsExpired(bool value)
    {
        var isChanged = _wasExpired != value;
        _wasExpired = value;
        return isChanged;
    }

    private async Task NotifySubscriptionExpired(DateTime subscriptionExpiration)
    {
        await _eventAggregator.PublishAsync(new AntivirusSubscriptionDeactivated
        {
            DeactivationReason = SubscriptionDeactivationReason.Expired,
            SubscriptionExpiration = subscriptionExpiration
        });
    }

    private async Task NotifySubscriptionRemoved()
    {
        await _eventAggregator.PublishAsync(new AntivirusSubscriptionDeactivated
        {
            DeactivationReason = SubscriptionDeactivationReason.Removed
        });
    }

    private async Task NotifySubscriptionActivated()
    {
        var expirationDate = await _subscriptionExpirationInfoProvider.GetExpirationDate();

        // With no stored date, no activation event is published, even though the state was
        // recorded as not expired.
        if (expirationDate.HasValue)
        {
            await _eventAggregator.PublishAsync(new AntivirusSubscriptionActivated
            {
                ExpirationDate = expirationDate.Value
            });
        }
    }

    private async Task<bool> IsSubscriptionExpired()
    {
        return await _subscriptionExpirationInfoProvider.IsExpired();
    }
}
