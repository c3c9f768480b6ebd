/*
 * Implements the domain IDns interface by passing the address straight to
 * System.Net.Dns.GetHostEntryAsync.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.DnsService
{
    public class Dns : Domain.DnsService.IDns
    {
        public async Task<IPHostEntry?> GetHostEntryAsync(string address)
        {
            return await System.Net.Dns.GetHostEntryAsync(address);
        }
    }
}
