/*
 * Callback contract that receives an integer retry count and returns void.
 */
namespace Calvelix.Domain.VPN
{
    public interface IListenVpnStateRetryCountChange
    {
        void OnVpnStateRetryCountChanged(int count);
    }
}
