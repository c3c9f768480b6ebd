/*
 * Waits for the WireGuard network adapter, can be cancelled, and reports the outcome as a Result.
 */
using FluentResults;

namespace Calvelix.Service.VPN.Wireguard;

public interface IWireguardConnectionDetector
{
    Task<Result> WaitForNetworkAdapter(CancellationToken cancellationToken = default);
}
