/*
 * Declares WireGuard recovery: cancel recovery, retry key recovery, and run a caller's recovery
 * delegate for one connection given network availability.
 */
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Recovery;

public interface IWireguardSelfHeal
{
    void CancelRecovery();
    Task TryRecoverKeys(CancellationToken token = default);
    Task RecoverConnectionIfNeeded(Func<Task> recoverFunc, Guid connectionId, NetworkAvailability networkAvailability, CancellationToken cancellationToken = default);
}
