/*
 * Merges the StatusChanged events of every injected badge trigger into one stream. Whenever any
 * trigger changes, it publishes an AntivirusBadgeStatusChanged message on the UI thread that says
 * whether at least one trigger is active. The subscription is created in the constructor and lasts
 * until Dispose. Each notification recomputes the state from all triggers instead of using the one
 * that fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Common.Badge.Messages;
using TelleRen.Common.Badge.Triggers;
using Calvelix.Utilities.Reactive;

namespace TelleRen.Common.Badge;

public class AntivirusBadgeStatusManager : IDisposable
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IEnumerable<IBadgeTrigger> _badgeTriggers;
    private readonly IDisposable _eventsSubscription;

    public AntivirusBadgeStatusManager( IEventAggregator eventAggregator, IEnumerable<IBadgeTrigger> badgeTriggers )
    {
        _eventAggregator = eventAggregator;
        // The sequence is copied to an array so that the triggers subscribed to here are the same
        // instances GetBadgeStatus queries later, even if the injected sequence is lazy and would
        // yield new objects on a second enumeration.
        _badgeTriggers = badgeTriggers.ToArray();
        _eventsSubscription = SubscribeToBadgeTriggers();
    }

    private IDisposable SubscribeToBadgeTriggers()
    {
        // The stream starts empty, so with no triggers it never emits and no badge message is
        // published.
        IObservable<Unit> observable = Observable.Empty<Unit>();

        foreach ( var badgeTrigger in _badgeTriggers )
        {
            var statusChangedEvent = Observable.FromEvent( h => badgeTrigger.StatusChanged += h, h => badgeTrigger.StatusChanged -= h );
            observable = observable.Merge( statusChangedEvent );
        }

        return observable.SubscribeSafeAsync( OnTriggerStatusChanged );
    }

    private async Task OnTriggerStatusChanged( Unit arg )
    {
        var isVisible = GetBadgeStatus();
        await NotifyBadgeStatusChanged( isVisible );
    }

    private bool GetBadgeStatus()
    {
        return _badgeTriggers.Any( b => b.IsActive );
    }

    private async Task NotifyBadgeStatusChanged( bool isVisible )
    {
        await _eventAggregator.PublishOnUIThreadAsync( new AntivirusBadgeStatusChanged
        {
            IsActive = isVisible
        } );
    }

    public void Dispose()
    {
        _eventsSubscription?.Dispose();
    }
}
