/*
 * Hands out the next IProtocolRecovery for a location and a network availability value, and
 * declares Reset to return to the start of that sequence.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery
{
    public interface IWireGuardRecoverySource
    {
        Task<IProtocolRecovery> GetNextRecoveryStrategy(
            Location location,
            NetworkAvailability networkAvailability,
            CancellationToken token = default);

        void Reset();
    }
}
