/*
 * Returns the available Wi-Fi network whose profile name matches the first connected wireless
 * interface. The result is null when nothing is connected, no network has that profile, or a
 * native call throws; in the last case the exception is logged first.
 */
using System;
using System.Linq;
using ManagedNativeWifi;
using NLog;

namespace Calvelix.Infrastructure.WiFi.WifiConnection
{
    public class WifiConnection : IWifiConnection
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public AvailableNetworkPack GetCurrent()
        {
            try
            {
                var currentConnection = NativeWifi.EnumerateInterfaceConnections().FirstOrDefault(a => a.State == InterfaceState.Connected);
                if (currentConnection == null)
                {
                    return null;
                }

                // Only the first connected interface's profile is used, even when several
                // interfaces are connected.
                return NativeWifi.EnumerateAvailableNetworks().FirstOrDefault(a => a.ProfileName == currentConnection.ProfileName);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Something wrong happened while trying to get current wifi connection.");
            }
            return null;
        }
    }
}
