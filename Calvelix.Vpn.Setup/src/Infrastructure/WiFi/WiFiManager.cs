/*
 * Reports the SSID and security state of the current Wi-Fi connection and whether that SSID is on
 * a trusted list. Initialize loads the list from settings, and the trusted-networks-changed
 * handler later replaces it. Before Initialize the list is empty, so no network is trusted. Each
 * SSID or security query creates a new WLAN client and reads the first connected interface.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using NLog;
using SimpleWifi.Win32;
using SimpleWifi.Win32.Interop;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.WiFi;

namespace Calvelix.Infrastructure.WiFi
{
    public class WiFiManager : IWiFiManager, IListenTrustedNetworksChanged
    {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();
        private readonly SettingsStorage _settingsStorage;
        private List<string> _trustedNetworks = new List<string>();

        public WiFiManager(SettingsStorage settingsStorage)
        {
            _settingsStorage = settingsStorage;
        }

        public async Task Initialize()
        {
            _trustedNetworks = await _settingsStorage.GetTrustedNetworks();
        }

        public string GetWiFiSsid()
        {
            _log.Info("GetWiFiSsid");
            var connection = GetWifiConnectionAttributes();
            if (!connection.HasValue) return string.Empty;
            // The connection's profile name serves as the SSID.
            return connection.Value.profileName;
        }

        public bool IsCurrentWifiTrusted()
        {
            // The ?. together with == true makes a null list count as untrusted instead of
            // throwing.
            return _trustedNetworks?.Contains(GetWiFiSsid()) == true;
        }

        public bool IsCurrentWifiSecure()
        {
            _log.Info("IsCurrentWifiSecure");
            var connection = GetWifiConnectionAttributes();
            // Without a connected interface, the Wi-Fi is reported as not secure.
            if (connection.HasValue) return connection.Value.wlanSecurityAttributes.securityEnabled;
            return false;
        }

        private static WlanConnectionAttributes? GetWifiConnectionAttributes()
        {
            var client = new WlanClient();

            if (client.Interfaces != null)
                foreach (var iface in client.Interfaces)
                {
                    try
                    {
                        // Returns the first connected interface only; a Win32Exception on one
                        // interface is logged and the loop moves on to the next.
                        if (iface.InterfaceState == WlanInterfaceState.Connected) return iface.CurrentConnection;
                    }
                    catch (Win32Exception e)
                    {
                        _log.Warn(e, "Cannot get WifiName");
                    }
                }

            return null;
        }

        public void OnTrustedNetworksChanged(List<string> trustedNetworks)
        {
            // Keeps the caller's list by reference, so later changes to that list show up here as
            // well.
            _trustedNetworks = trustedNetworks;
        }
    }
}
