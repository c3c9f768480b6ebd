/*
 * Contract for looking up a host entry for an address and for flushing DNS.
 */
using System.Net;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Networking.DnsService
{
    public interface IDnsService
    {
        Task<IPHostEntry> GetHostEntryAsync(string address);
        Task FlushDns();
    }
}
