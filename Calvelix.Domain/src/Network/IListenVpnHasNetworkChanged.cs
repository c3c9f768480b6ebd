/*
 * Listener that receives a bool telling whether the VPN has network.
 */
namespace Calvelix.Domain.Network
{
    public interface IListenVpnHasNetworkChanged
    {
        void OnVpnHasNetworkChanged(bool hasNetwork);
    }
}
