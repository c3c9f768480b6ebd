/*
 * Exposes anycast validity plus asynchronous lookup of the anycast server endpoint and public key.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Wireguard;

public interface IWireguardAnycast
{
    bool IsAnycastValid { get; }

    Task<string> TryGetAnycastServerEndpoint();

    Task<string> GetAnycastPublicKey();
}
