/*
 * Declares a callback that receives whether the VPN currently has network.
 */
namespace Calvelix.Domain.Network
{
    public interface IListenVpnHasNetworkChanged
    {
        void OnVpnHasNetworkChanged(bool hasNetwork);
    }
}
