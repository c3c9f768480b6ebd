/*
 * Parameterless listener for VPN network changes, called without any arguments.
 */
namespace Calvelix.Domain.Network
{
    public interface IListenVpnNetworkChanged
    {
        void OnVpnNetworkChanged();
    }
}
