/*
 * Listener that receives the updated VPN state retry count as an int.
 */
namespace Calvelix.Domain.VPN
{
    public interface IListenVpnStateRetryCountChange
    {
        void OnVpnStateRetryCountChanged(int count);
    }
}
