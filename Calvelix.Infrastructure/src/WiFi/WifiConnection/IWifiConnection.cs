/*
 * Contract that returns the current Wi-Fi network as a ManagedNativeWifi AvailableNetworkPack.
 */
using ManagedNativeWifi;

namespace Calvelix.Infrastructure.WiFi.WifiConnection
{
    public interface IWifiConnection
    {
        AvailableNetworkPack GetCurrent();
    }
}
