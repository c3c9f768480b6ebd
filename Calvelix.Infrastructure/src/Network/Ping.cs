using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Calvelix.Domain.Network;

namespace Calvelix.Infrastructure.Network
{
    /// <summary>
    /// Each call uses its own system Ping, so calls may overlap.
    /// </summary>
    public class Ping : IPing
    {
        public async Task<IPStatus> GetPingResultStatus(string address, int timeout)
        {
            using var ping = new global::System.Net.NetworkInformation.Ping();
            PingReply reply = await ping.SendPingAsync(address, timeout);
            
            // Timeouts and unreachable hosts come back as a status here, while a bad address
            // throws from SendPingAsync.
            return reply.Status;
        }
    }
}
