/*
 * Extends IVpnConnection with a Connect overload that takes only a Location.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;

namespace Calvelix.Domain.VPN
{
    public interface IWireguardConnection : IVpnConnection
    {
        Task Connect(Location location);
    }
}
