/*
 * Relays location changes from the network profile manager and settings storage onto the event
 * aggregator as UI-thread messages. SubscribeToEvents attaches three handlers. Saved optimal
 * locations publish an OptimalLocationsChanged message. A change of optimal location type or
 * preferred location carries the new value into OptimalLocationTypeChanged or
 * PreferredLocationChanged.
 */
using Autofac;
using Calvelix.Domain.Network;
using Calvelix.Domain.Settings;
using Calvelix.Locations.Events;
using Caliburn.Micro;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Application.EventSubscriptions;

public class OptimalLocationEvents : EventBase
{
    private readonly INetworkProfileManager _networkProfileManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly SettingsStorage _settingsStorage;

    public OptimalLocationEvents(IComponentContext context, INetworkProfileManager networkProfileManager, IEventAggregator eventAggregator,
        SettingsStorage settingsStorage) : base(context)
    {
        this._networkProfileManager = networkProfileManager;
        _eventAggregator = eventAggregator;
        _settingsStorage = settingsStorage;
    }

    public override void SubscribeToEvents()
    {
        // The message carries no data, so the saved locations themselves are not part of it.
        _networkProfileManager.OptimalLocationsSaved += (_, _) =>
            _eventAggregator.PublishOnUIThreadAsync(new OptimalLocationsChanged());

        _settingsStorage.OptimalLocationTypeChanged += (_, optimalType) =>
            _eventAggregator.PublishOnUIThreadAsync(new OptimalLocationTypeChanged { OptimalType = optimalType });

        // The new preferred location is passed to the message constructor rather than set as a
        // property.
        _settingsStorage.PreferredLocationChanged += (_, optimalType) =>
            _eventAggregator.PublishOnUIThreadAsync(new PreferredLocationChanged(optimalType));
    }
}
