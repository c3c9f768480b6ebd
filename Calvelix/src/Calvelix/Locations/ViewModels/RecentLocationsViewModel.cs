/*
 * Shows the recent locations list and lets the user connect to one of its entries or clear it. The
 * list is null until the first RecentLocationsChanged message, and each message replaces it whole.
 * Clearing goes to settings storage and does not touch Locations directly. IsInverted comes from
 * the constructor and can be changed later, which raises a change notification.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using JetBrains.Annotations;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;

namespace Calvelix.Locations.ViewModels;

[UsedImplicitly]
public class RecentLocationsViewModel : AppScreen, IHandle<RecentLocationsChanged>
{
    private readonly VpnService _vpn;
    private readonly SettingsStorage _settingsStorage;
    private IReadOnlyList<Location> _locations;
    private bool _isInverted;

    public RecentLocationsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        VpnService vpn,
        SettingsStorage settingsStorage,
        bool isInverted = false) : base(eventAggregator, analyticsController)
    {
        _vpn = vpn;
        _settingsStorage = settingsStorage;
        IsInverted = isInverted;

        // The toolkit command passes the clicked Location to Connect and, by default, cannot run
        // again while a connect is still pending.
        ConnectCommand = new AsyncRelayCommand<Location>(Connect);
    }

    public AsyncRelayCommand<Location> ConnectCommand { get; }

    public bool IsInverted
    {
        get => _isInverted;
        set => Set(ref _isInverted, value);
    }

    public IReadOnlyList<Location> Locations
    {
        get => _locations;
        private set => Set(ref _locations, value);
    }

    public Task HandleAsync(RecentLocationsChanged message, CancellationToken cancellationToken)
    {
        Locations = message.Locations;
        return Task.CompletedTask;
    }

    public async Task ClearRecentLocations() => await _settingsStorage.ClearRecentLocations();

    private async Task Connect(Location location)
    {
        // Tags the attempt as coming from the recent list.
        await _vpn.TryConnect(location, ConnectionChangeIntent.RecentLocation, ConnectionReason.Regular);
    }
}
