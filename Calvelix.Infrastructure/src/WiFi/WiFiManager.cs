/*
 * Answers questions about the Wi-Fi network the machine is on: its SSID, whether it is secured,
 * and whether its SSID is in the trusted-network list read from settings. Each question queries
 * IWifiConnection afresh, so two calls can see different networks.
 */
using NLog;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ManagedNativeWifi;
using Calvelix.Domain;
using Calvelix.Domain.Settings;
using Calvelix.Domain.WiFi;
using Calvelix.Infrastructure.Networking.Wifi;

namespace Calvelix.Infrastructure.WiFi;

public class WiFiManager : IWiFiManager
{
    private readonly IWifiConnection _wifiConnection;
    private readonly SettingsStorage _settingsStorage;

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public WiFiManager(IWifiConnection wifiConnection, SettingsStorage settingsStorage)
    {
        _wifiConnection = wifiConnection;
        _settingsStorage = settingsStorage;
    }

    public string GetWiFiSsid()
    {
        _logger.Info("Getting wifi ssid...");
        var availableNetworkPack = _wifiConnection.GetCurrent();

        // With no current network the SSID is an empty string, which IsCurrentWifiValid reports as
        // invalid.
        return availableNetworkPack is null
            ? string.Empty
            : availableNetworkPack.Ssid.ToString();
    }

    public async Task<bool> IsCurrentWifiTrusted()
    {
        var trustedNetworks = await _settingsStorage.GetTrustedNetworks();

        return IsCurrentWifiTrusted(trustedNetworks);
    }

    public bool IsCurrentWifiTrusted(IEnumerable<string> trustedNetworks)
    {
        var currentSsid = GetWiFiSsid();

        // The match is exact and case-sensitive through the default string comparer, so a list
        // holding "Home" does not trust "home". With no network the SSID is empty, and only an
        // empty entry in the list would match.
        return trustedNetworks.Contains(currentSsid);
    }

    public bool IsCurrentWifiValid()
    {
        return !string.IsNullOrEmpty(GetWiFiSsid());
    }

    public bool IsCurrentWifiSecure()
    {
        _logger.Info("Getting if wifi is secured...");
        var availableNetworkPack = _wifiConnection.GetCurrent();

        // Reports false when there is no current network, rather than failing.
        return availableNetworkPack is not null && availableNetworkPack.IsSecurityEnabled;
    }
}
