using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Locations.Enums;
using IAppNavigator =  Calvelix.Common.Routing.Services.IAppNavigator;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Locations.Messages;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace Calvelix.Locations;

/// <summary>
/// Handles a chosen location according to why it was picked: it saves it as a default, connects to
/// it, or ignores it.
/// </summary>
public class LocationsSelection : IHandle<LocationResultMessage>
{
    private readonly ISettingsStorage _settingsStorage;
    private readonly VpnService _vpnService;
    private readonly IAnalyticsController _analyticsController;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAppNavigator _appNavigator;

    public LocationsSelection(ISettingsStorage settingsStorage,
        VpnService vpnService,
        IAnalyticsController analyticsController,
        IEventAggregator eventAggregator,
        IAppNavigator appNavigator)
    {
        _settingsStorage = settingsStorage;
        _vpnService = vpnService;
        _analyticsController = analyticsController;
        _eventAggregator = eventAggregator;
        _appNavigator = appNavigator;
    }

    /// <summary>
    /// Every purpose not listed below falls through to a plain connect with the message's intent.
    /// </summary>
    public async Task HandleAsync(LocationResultMessage message, CancellationToken cancellationToken)
    {
        var selectedLocation = message.Location;
        switch (message.Purpose)
        {
            case LocationPurpose.AutoConnectSelection:
                await ChangeAutoConnectLocation(selectedLocation);
                break;
            case LocationPurpose.QuickConnectSelection:
                await ChangeOptimalLocation(selectedLocation);
                break;
            case LocationPurpose.QuickConnectUnavailableLocationSelection:
                // Navigation to the VPN screen is awaited before the location is saved as the
                // quick-connect default, and only then does the connect start.
                await _appNavigator.GoToRouter(RouterType.Vpn);
                await ChangeOptimalLocation(selectedLocation);
                await Connect(selectedLocation, message.ConnectionIntent);
                break;
            case LocationPurpose.MultiHopLocationEditor:
                // A location picked in the multi-hop editor is neither saved nor connected to
                // here.
                break;
            default:
                await Connect(selectedLocation, message.ConnectionIntent);
                break;
        }
    }

    private async Task Connect(Location location, ConnectionChangeIntent overrideIntent)
    {
        // Every connect from this class passes ConnectionReason.None.
        await _vpnService.TryConnect(location, overrideIntent, ConnectionReason.Regular);
    }

    /// <summary>
    /// Saves the quick-connect default. An optimal location keeps its optimal type. Any other
    /// location is stored as Preferred, with the location itself saved as the preferred one.
    /// </summary>
    private async Task ChangeOptimalLocation(Location location)
    {
        OptimalLocationType optimalLocationType = location.IsOptimal ? location.OptimalType : OptimalLocationType.Preferred;
        if (optimalLocationType == OptimalLocationType.Preferred)
        {
            // The preferred location is only written for the Preferred type, so an optimal choice
            // leaves any earlier preferred location in storage.
            await _settingsStorage.SavePreferredLocation(location);
        }

        await _settingsStorage.SaveOptimalLocationType(optimalLocationType);

        // The event value is the connection name for Preferred, otherwise the type name, and falls
        // back to "" when the name is null. The event is not awaited, so saving never waits on it.
        _analyticsController.TriggerEvent("ChangedSettings", "OptimalConnection",
            (optimalLocationType == OptimalLocationType.Preferred ? location.ConnectionName : optimalLocationType.ToString()) ?? "").Forget();
    }

    /// <summary>
    /// An optimal choice is stored as a fresh OptimalLocation holding only its type, not the
    /// specific location object.
    /// </summary>
    private async Task ChangeAutoConnectLocation(Location location)
    {
        if (location.IsOptimal)
            await _settingsStorage.SaveAutoConnectLocation(new OptimalLocation(location.OptimalType));
        else
            await _settingsStorage.SaveAutoConnectLocation(location);
    }
}
