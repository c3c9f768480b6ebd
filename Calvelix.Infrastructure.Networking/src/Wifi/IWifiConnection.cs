/*
 * Returns the current Wi-Fi network as a ManagedNativeWifi AvailableNetworkPack.
 */
namespace Calvelix.Infrastructure.Networking.Wifi
{
    public interface IWifiConnection
    {
        ManagedNativeWifi.AvailableNetworkPack GetCurrent();
    }
}
