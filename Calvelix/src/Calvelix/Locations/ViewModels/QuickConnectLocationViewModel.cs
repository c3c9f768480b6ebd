/*
 * Tracks which location the quick-connect control shows, following the selected optimal type. For
 * Fastest or Nearest it asks the optimal-location manager; for Preferred it uses the stored or
 * broadcast preferred location. Every path ends in UpdateLocationData, which clears Location when
 * the candidate is missing or unresolved and otherwise also sets the exit and transit codes. Each
 * handler acts only for the type it concerns, so a Preferred selection ignores
 * OptimalLocationsChanged and a Fastest selection ignores PreferredLocationChanged.
 * ChangeQuickConnectLocation is the user entry point that navigates toward the location picker.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Locations.Enums;
using Calvelix.Locations.Events;
using Calvelix.Routing.Models;
using static Calvelix.Locations.ViewModels.LocationsBaseViewModel;

namespace Calvelix.Locations.ViewModels;

public class QuickConnectLocationViewModel : AppScreen,
    IHandle<LanguageChanged>,
    IHandle<OptimalLocationTypeChanged>,
    IHandle<PreferredLocationChanged>,
    IHandle<OptimalLocationsChanged>
{
    private readonly Factory _locationsBaseFactory;
    private readonly IOptimalLocationManager _optimalManager;
    private readonly SettingsStorage _settingsStorage;
    private readonly IAppNavigator _appNavigator;
    private readonly IVpnHubConnector _vpnHubConnector;
    /// <summary>
    /// Holds the enum's default value until the first OptimalLocationTypeChanged message sets it.
    /// </summary>
    private OptimalLocationType _locationType;
    private Location _location;
    private string _exitLocationCode;
    private string _transitLocationCode;

    public QuickConnectLocationViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOptimalLocationManager optimalManager,
        IAppNavigator appNavigator,
        IVpnHubConnector vpnHubConnector,
        SettingsStorage settingsStorage,
        Factory locationsBaseFactory) : base(eventAggregator, analyticsController)
    {
        _optimalManager = optimalManager;
        _settingsStorage = settingsStorage;
        _appNavigator = appNavigator;
        _vpnHubConnector = vpnHubConnector;
        _locationsBaseFactory = locationsBaseFactory;
    }

    public OptimalLocationType LocationType
    {
        get => _locationType;
        set => Set(ref _locationType, value);
    }

    public Location Location
    {
        get => _location;
        set => Set(ref _location, value);
    }

    public string ExitLocationCode
    {
        get => _exitLocationCode;
        set => Set(ref _exitLocationCode, value);
    }

    public string TransitLocationCode
    {
        get => _transitLocationCode;
        set => Set(ref _transitLocationCode, value);
    }

    public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
    {
        // Re-raises notifications so bindings re-read localized text for the current location and
        // type.
        NotifyOfPropertyChange(nameof(Location));
        NotifyOfPropertyChange(nameof(LocationType));
        return Task.CompletedTask;
    }

    public async Task HandleAsync(OptimalLocationsChanged message, CancellationToken cancellationToken)
    {
        if (LocationType is OptimalLocationType.Fastest or OptimalLocationType.Nearest)
        {
            UpdateLocationData(await _optimalManager.GetPrefetchedOrUnresolvedOptimal(LocationType));
        }
    }

    public async Task HandleAsync(OptimalLocationTypeChanged message, CancellationToken cancellationToken)
    {
        // The type is stored before fetching, so the other handlers already filter on the new type
        // while the await is pending.
        LocationType = message.OptimalType;

        switch (LocationType)
        {
            case OptimalLocationType.Fastest:
            case OptimalLocationType.Nearest:
                UpdateLocationData(await _optimalManager.GetPrefetchedOrUnresolvedOptimal(LocationType));
                break;
            case OptimalLocationType.Preferred:
                var location = await _settingsStorage.GetPreferredLocation();
                // With no stored preferred location this passes null, which clears Location.
                UpdateLocationData(location.HasValue ? location.Value : null);
                break;
        }
    }

    public Task HandleAsync(PreferredLocationChanged message, CancellationToken cancellationToken)
    {
        if (LocationType is OptimalLocationType.Preferred)
        {
            UpdateLocationData(message.Location);
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Brings the app window to the front first, then picks the navigation by the current VPN
    /// connection state.
    /// </summary>
    public async Task ChangeQuickConnectLocation()
    {
        AppSingleInstance.FireBringToFront();
        if (_vpnHubConnector.IsConnected())
        {
            // When connected, opens the list in QuickConnectSelection mode inside the VPN router;
            // when not connected, it only routes to the VPN screen.
            var locationsBaseViewModel = _locationsBaseFactory(LocationPurpose.QuickConnectSelection, null);
            await _appNavigator.OpenScreen(RouterType.Vpn, locationsBaseViewModel);
        }
        else
        {
            await _appNavigator.GoToRouter(RouterType.Vpn);
        }
    }

    // We don't show Optimal Location names in Quick Connect, so their exit code and Names have to be calculated
    private void UpdateLocationData(Location location)
    {
        // Only Location is cleared here; ExitLocationCode and TransitLocationCode keep their
        // previous values.
        if (location is null || !location.IsResolved)
        {
            Location = null;
            return;
        }

        Location = location;
        ExitLocationCode = location.Code;
        // Example: a transit location with IsOptimal true yields its OptimalCode rather than its
        // Code, and no transit location yields null.
        TransitLocationCode = location.TransitLocation.HasValue ? GetTransitLocationCode(location.TransitLocation.Value) : null;
    }

    private static string GetTransitLocationCode(MultiHopLocation transitLocation)
    {
        if (!transitLocation.IsOptimal)
        {
            return transitLocation.Code;
        }

        return transitLocation.OptimalCode;
    }
}
