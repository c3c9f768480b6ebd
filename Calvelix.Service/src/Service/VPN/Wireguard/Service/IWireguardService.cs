/*
 * Adds, starts, removes and queries the WireGuard service. Both add-and-start methods take the
 * same flags, which default to false. GetStatus, unlike the others, requires a cancellation token
 * and wraps its status in a FluentResults Result.
 */
using Calvelix.Service.VPN.Wireguard.Service.Native;
using Calvelix.Communication.Internal.Contracts;
using Calvelix.Communication.Internal.Contracts.Models;
using NLog;

namespace Calvelix.Service.VPN.Wireguard.Service;

public interface IWireguardService
{
    Task AddIfMissingAndStart(string configFile, bool isReconnecting = false, bool isPostQuantumSecureEnabled = false, CancellationToken cancellationToken = default);
    Task AddAndStart(string configFile, bool isReconnecting = false, bool isPostQuantumSecureEnabled = false, CancellationToken cancellationToken = default);
    Task Remove();
    Task StartServiceIfNotRunning(CancellationToken token = default);
    Task<FluentResults.Result<WireGuardStatus>> GetStatus(CancellationToken token);
}
