/*
 * Starts and stops status checking; only Start accepts a cancellation token.
 */
namespace Calvelix.Service.VPN.Wireguard;

public interface IWireguardStatusChecker
{
    Task Start(CancellationToken cancellationToken = default);
    Task Stop();
}
