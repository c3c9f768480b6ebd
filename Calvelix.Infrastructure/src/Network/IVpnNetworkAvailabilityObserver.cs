/*
 * Exposes an event that carries a NetworkChecked payload for VPN network availability checks.
 */
using Calvelix.Infrastructure.Network.Events;

namespace Calvelix.Infrastructure.Network
{
    public interface IVpnNetworkAvailabilityObserver
    {
        event EventHandler<NetworkChecked> OnNetworkCheck;
    }
}
