/*
 * Two asynchronous key checks, one general and one for self-heal, each reporting a
 * CheckKeysResult.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.Wireguard.Models;

namespace Calvelix.Infrastructure.Wireguard;

public interface IWireguardKeys
{
    Task<CheckKeysResult> CheckKeys();

    Task<CheckKeysResult> CheckKeysForSelfHeal();
}
