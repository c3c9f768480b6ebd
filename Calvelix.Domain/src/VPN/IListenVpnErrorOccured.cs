/*
 * Listener that receives VPN error details as VpnErrorOccuredEventArgs when an error occurs.
 */
namespace Calvelix.Domain.VPN
{
    public interface IListenVpnErrorOccured
    {
        void OnVpnErrorOccured(VpnErrorOccuredEventArgs args);
    }
}
