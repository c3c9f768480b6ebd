/*
 * Extends IVpnConnection with a Location-only Connect overload and asynchronous KeyPair
 * generation.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Domain.VPN
{
    public interface IWireguardConnection : IVpnConnection
    {
        Task Connect(Location location);

        Task<KeyPair> GenerateKeyPair();
    }
}
