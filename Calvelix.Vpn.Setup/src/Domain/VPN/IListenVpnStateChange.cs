/*
 * Callback contract that receives VpnStateChangedEventArgs and returns nothing.
 */
namespace Calvelix.Domain.VPN
{
    public interface IListenVpnStateChange
    {
        void OnVpnStateChange(VpnStateChangedEventArgs args);
    }
}
