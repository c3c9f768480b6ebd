using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.WiFi;
using Calvelix.Settings.VpnSettings.AutoConnect.Models;

namespace Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;

/// <summary>
/// The trusted networks, where auto-connect does not connect, with the current Wi-Fi network
/// first; a network is trusted or no longer trusted by toggling it.
/// </summary>
public class TrustedNetworksListViewModel : AppScreen, IHandle<TrustedNetworksChanged>
{
    private readonly SettingsStorage _settingsStorage;
    private readonly IWiFiManager _wiFiManager;

    public TrustedNetworksListViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        SettingsStorage settingsStorage, IWiFiManager wiFiManager)
        : base(eventAggregator, analyticsController)
    {
        _settingsStorage = settingsStorage;
        _wiFiManager = wiFiManager;
    }

    public BindableCollection<NetworkUiModel> Networks { get; } = new();

    /// <summary>
    /// Only storage is changed here. Networks is rebuilt later, when a TrustedNetworksChanged
    /// message reaches HandleAsync, not by this call.
    /// </summary>
    public async Task ToggleTrust(NetworkUiModel network)
    {
        if (network.IsTrusted)
        {
            await _settingsStorage.RemoveFromTrustedNetworks(network.NetworkSsid);
        }
        else
        {
            await _settingsStorage.AddToTrustedNetworks(network.NetworkSsid);
        }
    }

    public Task HandleAsync(TrustedNetworksChanged message, CancellationToken cancellationToken)
    {
        UpdateNetworks(message.NewTrustedNetworks);
        return Task.CompletedTask;
    }

    internal override async Task InitializeAsync()
    {
        UpdateNetworks(await _settingsStorage.GetTrustedNetworks());
    }

    /// <summary>
    /// A current SSID that is not null or empty is always the first row, even when it is not
    /// trusted. Trusted entries equal to it are skipped so it appears once. For example, current
    /// "B" with trusted [A, B] gives B (trusted, current), then A.
    /// </summary>
    private void UpdateNetworks(IEnumerable<string> trustedNetworks)
    {
        // Materialized once because the list is read twice, by Contains and then by Where.
        var trusted = trustedNetworks.ToList();
        var current = _wiFiManager.GetWiFiSsid();
        var networks = new List<NetworkUiModel>();

        if (!string.IsNullOrEmpty(current))
        {
            networks.Add(new NetworkUiModel { NetworkSsid = current, IsTrusted = trusted.Contains(current), IsCurrent = true });
        }

        // Duplicate SSIDs in the stored list are not merged, so each copy becomes its own row.
        networks.AddRange(trusted.Where(ssid => ssid != current)
            .Select(ssid => new NetworkUiModel { NetworkSsid = ssid, IsTrusted = true, IsCurrent = false }));

        // Every update replaces all the rows, so NetworkUiModel instances are never reused between
        // updates.
        Networks.Clear();
        Networks.AddRange(networks);
    }
}
