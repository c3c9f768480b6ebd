/*
 * Callback contract that receives VpnErrorOccuredEventArgs and returns void.
 */
namespace Calvelix.Domain.VPN
{
    public interface IListenVpnErrorOccured
    {
        void OnVpnErrorOccured(VpnErrorOccuredEventArgs args);
    }
}
