using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Calvelix.Domain.Network;

namespace Calvelix.Infrastructure.Network
{
    /// <summary>
    /// Wraps one reusable system Ping. Calls on this single instance must not overlap, because Ping
    /// allows only one pending request at a time.
    /// </summary>
    public class Ping : IPing, IDisposable
    {
        private readonly global::System.Net.NetworkInformation.Ping _ping = new global::System.Net.NetworkInformation.Ping();

        public async Task<IPStatus> GetPingResultStatus(string address, int timeout)
        {
            PingReply reply = await _ping.SendPingAsync(address, timeout);
            
            // Timeouts and unreachable hosts come back as a status here, while a bad address
            // throws from SendPingAsync.
            return reply.Status;
        }

        public void Dispose()
        {
            _ping?.Dispose();
        }
    }
}
