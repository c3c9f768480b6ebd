/*
 * Reports the current Wi-Fi SSID and whether the network is secure, trusted or valid.
 */
namespace Calvelix.Domain.WiFi;

public interface IWiFiManager
{
    string GetWiFiSsid();
    bool IsCurrentWifiSecure();
    Task<bool> IsCurrentWifiTrusted();
    /// <summary>
    /// This overload checks trust against a list the caller supplies and runs synchronously; the
    /// parameterless overload is async.
    /// </summary>
    bool IsCurrentWifiTrusted(IEnumerable<string> trustedNetworks);
    bool IsCurrentWifiValid();
}
