/*
 * Exposes an anycast validity flag, a cancellable endpoint lookup and a public key lookup.
 */
namespace Calvelix.Service.Features.VpnConnection.Wireguard.Anycast
{
    public interface IWireguardAnycast
    {
        bool IsAnycastValid { get; }

        Task<string> TryGetAnycastServerEndpoint(CancellationToken token = default);

        Task<string> GetAnycastPublicKey();
    }
}
