/*
 * Returns the active DNS servers asynchronously, as System.Net IPAddress values.
 */
using System.Net;

namespace Calvelix.Service.Features.VpnConnection.Providers
{
    public interface IDnsServerProvider
    {
        Task<IPAddress[]> GetActiveDnsServers();
    }
}
