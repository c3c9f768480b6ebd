using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Locations.Enums;
using Calvelix.Locations.ViewModels;
using Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;

namespace Calvelix.Settings.ViewModels;

/// <summary>
/// Settings screen for the auto-connect location; it also hosts the trusted networks sub-screen and
/// follows location changes published as AutoConnectLocationChanged.
/// </summary>
public class AutoConnectSettingsViewModel : AppScreen, IWithHeader, IHandle<AutoConnectLocationChanged>
{
    private readonly IRestrictedModeState _restrictedModeState;
    private readonly IAppNavigator _appNavigator;
    private readonly ISettingsStorage _settingsStorage;
    private readonly LocationsBaseViewModel.Factory _locationsBaseFactory;
    private Location? _autoConnectLocation;

    public AutoConnectSettingsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ISettingsStorage settingsStorage,
        IRestrictedModeState restrictedModeState,
        IAppNavigator appNavigator,
        TrustedNetworksMainViewModel trustedNetworksViewModel,
        LocationsBaseViewModel.Factory locationsBaseFactory)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _restrictedModeState = restrictedModeState;
        _appNavigator = appNavigator;
        _locationsBaseFactory = locationsBaseFactory;
        HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation(SettingsTexts.AutoConnectSettingsScreen_Header_Text) };
        TrustedNetworksViewModel = trustedNetworksViewModel;
        // The trusted networks view model is activated together with this screen, so it shares
        // this screen's activation lifetime.
        TrustedNetworksViewModel.ActivateWith(this);
    }

    public Location? AutoConnectLocation
    {
        get => _autoConnectLocation;
        set => Set(ref _autoConnectLocation, value);
    }

    public TrustedNetworksMainViewModel TrustedNetworksViewModel { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Takes the new location from the event as it is, without the restricted-mode check applied in
    /// InitializeAsync.
    /// </summary>
    public Task HandleAsync(AutoConnectLocationChanged message, CancellationToken cancellationToken)
    {
        AutoConnectLocation = message.NewLocation;
        return Task.CompletedTask;
    }

    public async Task OpenLocationList()
    {
        // Opens the shared locations list in auto-connect selection mode; the choice comes back
        // through AutoConnectLocationChanged.
        await _appNavigator.OpenScreen(_locationsBaseFactory(LocationPurpose.AutoConnectSelection));
    }

    internal override async Task InitializeAsync()
    {
        // The stored location is only read once, on initialization; later changes arrive through
        // HandleAsync.
        var location = await _settingsStorage.GetAutoConnectLocation();

        // If the user has a private location but restricted mode on, we won't be able to connect, so we pretend as if the user has optimal selected
        // This won't happen with e.g. a non restricted mode to restricted one restart, because the setting is only changed on successful connect
        if (_restrictedModeState.IsRestricted && location.Type == LocationType.DedicatedIp)
        {
            AutoConnectLocation = new OptimalLocation();
        }
        else
        {
            // However with a server change (triggered by the user or by safeguard) while in restricted mode, a restart will be triggered, and the private
            // location will still remain set, so it will be displayed correctly at this restart
            AutoConnectLocation = location;
        }
    }
}
