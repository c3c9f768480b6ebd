/*
 * Finds the Wi-Fi network the machine is currently connected to through the ManagedNativeWifi
 * wrapper, and returns its available-network entry or null.
 */
using System;
using System.Linq;
using ManagedNativeWifi;
using NLog;

namespace Calvelix.Infrastructure.Networking.Wifi;

public class WifiConnection : IWifiConnection
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    public AvailableNetworkPack? GetCurrent()
    {
        try
        {
            // Takes the first connected interface; if several adapters are connected, the rest are
            // ignored.
            var currentConnection = NativeWifi.EnumerateInterfaceConnections()
                .FirstOrDefault(c => c.State == InterfaceState.Connected);
            // Matched by profile name, so a connection with no matching entry in the
            // available-network list also yields null.
            return currentConnection == null ? 
                null : 
                NativeWifi.EnumerateAvailableNetworks().FirstOrDefault(n => n.ProfileName == currentConnection.ProfileName);
        }
        catch (Exception e)
        {
            // Errors are logged and swallowed, so callers get null just as when nothing is
            // connected.
            _logger.Error(e, "Something wrong happened while trying to get current wifi connection.");
        }
        return null;
    }
}
