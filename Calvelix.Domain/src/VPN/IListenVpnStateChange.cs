/*
 * Listener that receives VPN state changes as VpnStateChangedEventArgs.
 */
namespace Calvelix.Domain.VPN
{
    public interface IListenVpnStateChange
    {
        void OnVpnStateChange(VpnStateChangedEventArgs args);
    }
}
